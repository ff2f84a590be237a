// Not a Unity type: the engine's frame loop, object registry and lifecycle, driven by the start program and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>
        /// Each frame advances game time by this fixed step times timeScale, and real time by the
        /// step alone. Unity measures how long each frame really took, so its deltaTime varies from
        /// frame to frame.
        /// </summary>
        public const float FrameTime = 1f / 30f;

        /// <summary>Set when Application.Quit went through (OnApplicationQuit sent and not cancelled).</summary>
        public static bool QuitRequested;
        /// <summary>Application.Quit was called this frame; OnApplicationQuit goes out at its end.</summary>
        public static bool QuitPending { get { return quitPending; } }
        /// <summary>Exceptions thrown by game code called from the loop (Unity logs them and goes on; so does this).</summary>
        public static List<Exception> Errors = new List<Exception>();

        static List<GameObject> objects = new List<GameObject>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<KeyValuePair<Object, double>> pendingDestroys = new List<KeyValuePair<Object, double>>();
        static List<KeyValuePair<AsyncOperation, KeyValuePair<string, bool>>> pendingLoads = new List<KeyValuePair<AsyncOperation, KeyValuePair<string, bool>>>();
        static Dictionary<string, int> levelIndex = new Dictionary<string, int>();
        static bool inEndOfFrame;
        internal static bool quitPending, quitCancelled;

        // ---------------------------------------------------------------- driving

        /// <summary>Runs one frame: input, Start, Update, coroutines, LateUpdate, end-of-frame waits, level loads, destroys, quit.</summary>
        public static void Frame()
        {
            Time.frames++;
            Time.delta = FrameTime * Time.timeScale;
            Time.now += Time.delta;
            Time.realNow += FrameTime;
            Input.NextFrame();

            foreach (MonoBehaviour b in LiveBehaviours())
                if (!b.started && IsRunning(b))
                {
                    b.started = true;
                    IEnumerator e = Call(b, "Start", null) as IEnumerator;
                    if (e != null) StartCoroutine(b, e);
                }
            // Only Start, Update, LateUpdate and coroutine steps run in a frame here. Unity's loop
            // also calls FixedUpdate and OnGUI, which scripts never receive from this loop.
            foreach (MonoBehaviour b in LiveBehaviours())
                if (b.started && IsRunning(b)) Call(b, "Update", null);

            foreach (Coroutine co in coroutines.ToArray())
                if (!co.finished && !(co.wait is WaitForEndOfFrame) && Ready(co)) Step(co);

            foreach (MonoBehaviour b in LiveBehaviours())
                if (b.started && IsRunning(b)) Call(b, "LateUpdate", null);

            inEndOfFrame = true;
            foreach (Coroutine co in coroutines.ToArray())
                if (!co.finished && co.wait is WaitForEndOfFrame && co.readyFrame <= Time.frames) Step(co);
            inEndOfFrame = false;
            coroutines.RemoveAll(c => c.finished);

            DoLevelLoads();

            foreach (KeyValuePair<Object, double> d in pendingDestroys.ToArray())
                if (d.Value <= Time.now + 1e-6)
                {
                    pendingDestroys.Remove(d);
                    DestroyNow(d.Key);
                }

            if (quitPending)
            {
                quitPending = false;
                quitCancelled = false;
                Broadcast("OnApplicationQuit", null);
                if (!quitCancelled) QuitRequested = true;
            }
        }

        /// <summary>Runs frames until at least that much game time (at timeScale 1) has passed.</summary>
        public static void Run(float seconds)
        {
            int n = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
            for (int i = 0; i < n && !QuitRequested; i++) Frame();
        }

        /// <summary>Clears every object, coroutine, input, time and setting (for tests).</summary>
        public static void Reset()
        {
            objects.Clear();
            coroutines.Clear();
            pendingDestroys.Clear();
            pendingLoads.Clear();
            levelIndex.Clear();
            Errors.Clear();
            QuitRequested = false;
            quitPending = false;
            quitCancelled = false;
            inEndOfFrame = false;
            Time.Reset();
            Input.Reset();
            PlayerPrefs.values.Clear();
            Resources.cache.Clear();
        }

        /// <summary>Presses a key: GetKeyDown and GetKey are true in the next frame, GetKeyUp the frame after.</summary>
        public static void PressKey(KeyCode key) { Input.pressed.Add(key); }
        /// <summary>Presses a mouse button the same way (GetMouseButtonDown next frame, GetMouseButtonUp the frame after).</summary>
        public static void PressMouse(int button) { Input.mousePressed.Add(button); }

        /// <summary>Clicks an object: OnMouseDown to its scripts when it has an enabled collider, as the engine sends
        /// on the press, then the OnClick message as NGUI's camera does, no receiver required.</summary>
        public static void Click(GameObject go)
        {
            foreach (Collider c in go.GetComponents<Collider>())
                if (c.enabled) { Send(go, "OnMouseDown", null); break; }
            go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>Every live GameObject that is active in the hierarchy, in creation order.</summary>
        public static List<GameObject> ActiveObjects()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in objects)
                if (!go.destroyed && go.activeInHierarchy) list.Add(go);
            return list;
        }

        /// <summary>The object's path from its root, "a/b/c".</summary>
        public static string PathOf(GameObject go)
        {
            string path = go.name;
            for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.gameObject.name + "/" + path;
            return path;
        }

        // ---------------------------------------------------------------- objects

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static Component NewComponent(Type type, GameObject go)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c._gameObject = go;
            return c;
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent: " + type + " is not a component class");
                return null;
            }
            // as the engine does, the components a class requires are added (and awoken) first
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (req.m_Type0 != null && go.GetComponent(req.m_Type0) == null) AddComponent(go, req.m_Type0);
            Component c = NewComponent(type, go);
            go.components.Add(c);
            if (go.activeInHierarchy)
            {
                Awake(c);
                if (c is Behaviour && ((Behaviour)c)._enabled && !c.destroyed) Call(c, "OnEnable", null);
            }
            return c;
        }

        static void Awake(Component c)
        {
            if (c.awoken) return;
            c.awoken = true;
            Call(c, "Awake", null);
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go._activeSelf == value) return;
            bool before = go.activeInHierarchy;
            go._activeSelf = value;
            if (before != go.activeInHierarchy) ActiveChanged(go, !before);
        }

        // go (already flagged) went active or inactive in the hierarchy: run Awake/OnEnable or OnDisable down the tree
        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c.destroyed) continue;
                if (nowActive)
                {
                    Awake(c);
                    if (c is Behaviour && ((Behaviour)c)._enabled && !c.destroyed && go.activeInHierarchy) Call(c, "OnEnable", null);
                }
                else
                {
                    if (c is Behaviour && ((Behaviour)c)._enabled) Call(c, "OnDisable", null);
                    if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject._activeSelf && !child.gameObject.destroyed) ActiveChanged(child.gameObject, nowActive);
        }

        internal static void SetEnabled(Behaviour b, bool value)
        {
            if (b._enabled == value) return;
            b._enabled = value;
            if (b._gameObject == null || !b._gameObject.activeInHierarchy || b.destroyed) return;
            Call(b, value ? "OnEnable" : "OnDisable", null);
        }

        internal static void KeepOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component) go = ((Component)target).gameObject;
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            pendingDestroys.Add(new KeyValuePair<Object, double>(obj, Time.now + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            GameObject go = obj as GameObject;
            Component c = obj as Component;
            if (go != null)
            {
                bool active = go.activeInHierarchy;
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component comp in go.components.ToArray()) DestroyComponent(comp, active);
                go.destroyed = true;
                go.transform.SetParentRaw(null);
                objects.Remove(go);
            }
            else if (c != null)
            {
                if (c is Transform) { Debug.LogError("Destroying the Transform of " + c.name + " is not allowed"); return; }
                DestroyComponent(c, c.gameObject != null && c.gameObject.activeInHierarchy);
                if (c.gameObject != null) c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c.destroyed) return;
            if (active && c is Behaviour && ((Behaviour)c)._enabled) Call(c, "OnDisable", null);
            if (c.awoken) Call(c, "OnDestroy", null);
            if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c);
            c.destroyed = true;
        }

        internal static IEnumerable<Object> FindAll(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.components)
                    if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
            }
            return found;
        }

        internal static GameObject FindGameObject(string name)
        {
            if (name.IndexOf('/') >= 0)
            {
                string path = name.TrimStart('/');
                int cut = path.IndexOf('/');
                string first = cut < 0 ? path : path.Substring(0, cut);
                foreach (GameObject go in objects.ToArray())
                {
                    if (go.destroyed || go.transform.parent != null || go.name != first || !go.activeInHierarchy) continue;
                    if (cut < 0) return go;
                    Transform t = go.transform.Find(path.Substring(cut + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            foreach (GameObject go in objects)
                if (!go.destroyed && go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        static List<MonoBehaviour> LiveBehaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is MonoBehaviour) list.Add((MonoBehaviour)c);
            return list;
        }

        static bool IsRunning(MonoBehaviour b)
        {
            return !b.destroyed && b._enabled && b._gameObject != null && b._gameObject.activeInHierarchy;
        }

        // ---------------------------------------------------------------- messages

        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        static MethodInfo FindMethod(Type type, string name)
        {
            (Type, string) key = (type, name);
            MethodInfo m;
            if (methods.TryGetValue(key, out m)) return m;
            for (Type t = type; t != null && t != typeof(Object) && m == null; t = t.BaseType)
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsGenericMethodDefinition) { m = mi; break; }
            methods[key] = m;
            return m;
        }

        // calls the method of that name if the component has one; returns what it returned
        static object Call(Component c, string name, object arg)
        {
            MethodInfo m = FindMethod(c.GetType(), name);
            if (m == null) return null;
            return Invoke(c, m, arg);
        }

        static object Invoke(Component c, MethodInfo m, object arg)
        {
            ParameterInfo[] ps = m.GetParameters();
            object[] args = null;
            if (ps.Length == 1)
            {
                object a = arg;
                if (a == null && ps[0].ParameterType.IsValueType) a = Activator.CreateInstance(ps[0].ParameterType);
                args = new object[] { a };
            }
            try { return m.Invoke(c, args); }
            catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
            catch (ArgumentException e) { Report(e); }
            return null;
        }

        static void Report(Exception e)
        {
            Errors.Add(e);
            Console.WriteLine("Exception: " + e);
        }

        internal static bool Send(GameObject go, string name, object arg)
        {
            if (!go.activeInHierarchy) return false;
            bool any = false;
            foreach (Component c in go.components.ToArray())
            {
                if (c.destroyed) continue;
                MethodInfo m = FindMethod(c.GetType(), name);
                if (m == null) continue;
                any = true;
                Invoke(c, m, arg);
            }
            return any;
        }

        static void Broadcast(string name, object arg)
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed) Send(go, name, arg);
        }

        // ---------------------------------------------------------------- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (owner._gameObject == null || !owner._gameObject.activeInHierarchy || owner.destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(owner, routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutine(Coroutine co)
        {
            if (co != null) co.finished = true;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines)
                if (co.owner == owner) co.finished = true;
        }

        static bool Ready(Coroutine co)
        {
            if (co.readyFrame > Time.frames) return false;
            object w = co.wait;
            if (w is WaitForSeconds) return Time.now + 1e-4 >= co.resumeTime;
            if (w is Coroutine) return ((Coroutine)w).finished;
            if (w is AsyncOperation) return ((AsyncOperation)w).done;
            return true;
        }

        // runs the coroutine on to its next yield
        static void Step(Coroutine co)
        {
            while (true)
            {
                if (co.finished) return;
                MonoBehaviour owner = co.owner;
                if (owner.destroyed || owner._gameObject == null || !owner._gameObject.activeInHierarchy) { co.finished = true; return; }
                bool more;
                try { more = co.routine.MoveNext(); }
                catch (Exception e) { Report(e); more = false; }
                if (!more) { Finish(co); return; }
                object w = co.routine.Current;
                co.wait = w;
                co.readyFrame = Time.frames + 1;
                if (w is WaitForSeconds) co.resumeTime = Time.now + ((WaitForSeconds)w).seconds;
                else if (w is WaitForEndOfFrame) co.readyFrame = inEndOfFrame ? Time.frames + 1 : Time.frames;
                else if (w is IEnumerator)
                {
                    Coroutine inner = StartCoroutine(owner, (IEnumerator)w);
                    co.wait = inner;
                    if (inner == null || inner.finished) continue;
                    co.readyFrame = 0;
                }
                else if (w is Coroutine)
                {
                    if (((Coroutine)w).finished) continue;
                    co.readyFrame = 0;
                }
                return;
            }
        }

        static void Finish(Coroutine co)
        {
            co.finished = true;
            foreach (Coroutine waiter in coroutines.ToArray())
                if (!waiter.finished && waiter.wait == co) Step(waiter);
        }

        // ---------------------------------------------------------------- levels and quitting

        internal static AsyncOperation LoadLevel(string name, bool additive)
        {
            AsyncOperation op = new AsyncOperation();
            pendingLoads.Add(new KeyValuePair<AsyncOperation, KeyValuePair<string, bool>>(op, new KeyValuePair<string, bool>(name, additive)));
            return op;
        }

        // loads the requested (empty) scenes: the old scene's objects go unless additive or kept
        static void DoLevelLoads()
        {
            foreach (var load in pendingLoads.ToArray())
            {
                pendingLoads.Remove(load);
                string name = load.Value.Key;
                if (!load.Value.Value)
                    foreach (GameObject go in objects.ToArray())
                        if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
                int level;
                // Levels are numbered in the order their names are first loaded, starting at 0:
                // the first name loaded gets 0 and the next new name gets 1. Unity instead passes
                // OnLevelWasLoaded the level's index in the build settings.
                if (!levelIndex.TryGetValue(name, out level)) { level = levelIndex.Count; levelIndex[name] = level; }
                load.Key.done = true;
                Broadcast("OnLevelWasLoaded", level);
            }
        }

        // ---------------------------------------------------------------- types

        static Dictionary<string, Type> types = new Dictionary<string, Type>();

        /// <summary>The class of that name (or full name) in the loaded assemblies, or null.</summary>
        public static Type FindType(string className)
        {
            Type found;
            if (types.TryGetValue(className, out found) && found != null) return found;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] ts;
                try { ts = a.GetTypes(); }
                catch (ReflectionTypeLoadException e) { ts = e.Types; }
                foreach (Type t in ts)
                    if (t != null && (t.FullName == className || t.Name == className) && !t.IsGenericTypeDefinition) { found = t; break; }
                if (found != null) break;
            }
            types[className] = found;
            return found;
        }

        // ---------------------------------------------------------------- placeholders and copies

        internal static bool CanMakeBlank(Type type)
        {
            return typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && type != typeof(Transform)
                && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
        }

        internal static GameObject MakeBlankChild(GameObject parent, string name)
        {
            GameObject go = new GameObject(name, !parent.isAsset);
            go.placeholder = true;
            go.layer = parent.layer;
            go.transform.SetParentRaw(parent.transform);
            return go;
        }

        internal static Object Clone(Object original)
        {
            return Cloner.Clone(original);
        }

        internal static void ActivateCopy(GameObject root)
        {
            if (root.activeInHierarchy) ActiveChanged(root, true);
        }
    }
}
