// Stands in for the Unity engine's UnityEngine.GameObject (a scene object holding components).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal Transform _transform;
        internal bool _activeSelf = true;
        internal bool isAsset;        // a loaded prefab original: not in the scene, only copied
        internal bool placeholder;    // blank stand-in art: children looked up by name are made on demand
        internal bool keepOnLoad;

        public GameObject(string name) : this(name, true) { }

        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(string name, bool inScene)
        {
            _name = name;
            _transform = (Transform)EngineLoop.NewComponent(typeof(Transform), this);
            components.Add(_transform);
            if (inScene) EngineLoop.Register(this); else isAsset = true;
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }
        public int layer { get; set; }
        internal string tag = "Untagged";

        public bool activeSelf { get { return _activeSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                if (!_activeSelf || isAsset) return false;
                Transform p = _transform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }
        public void SetActive(bool value) { EngineLoop.SetActive(this, value); }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType) { return EngineLoop.AddComponent(this, componentType); }
        public Component AddComponent(string className)
        {
            Type t = EngineLoop.FindType(className);
            if (t == null) { Debug.LogError("AddComponent: no component class named " + className); return null; }
            return AddComponent(t);
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            // Unlike Unity, whose GetComponent returns null when no component matches, a
            // placeholder here adds a blank component of the asked type when
            // EngineLoop.CanMakeBlank allows it.
            if (placeholder && EngineLoop.CanMakeBlank(type)) return AddBlank(type);
            return null;
        }

        // a component a placeholder is asked for: made blank, and the game's own filled as a blank prefab's
        Component AddBlank(Type type)
        {
            Component c = AddComponent(type);
            if (c != null && type.Assembly != typeof(GameObject).Assembly) Resources.Fill(c, 0);
            return c;
        }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
                if (!c.destroyed && c is T) list.Add((T)(object)c);
            return list.ToArray();
        }
        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>(false);
            if (all.Length > 0) return all[0];
            // Unity returns the default here; a placeholder instead gets a blank component added
            // to itself, but only when no match exists even among inactive children.
            if (placeholder && GetComponentsInChildren<T>(true).Length == 0 && EngineLoop.CanMakeBlank(typeof(T))) return (T)(object)AddBlank(typeof(T));
            return default(T);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            Collect(this, list, includeInactive);
            return list.ToArray();
        }
        static void Collect<T>(GameObject go, List<T> list, bool includeInactive)
        {
            if (!includeInactive && !go._activeSelf) return;
            foreach (Component c in go.components)
                if (!c.destroyed && c is T) list.Add((T)(object)c);
            foreach (Transform child in go._transform.children)
                Collect(child.gameObject, list, includeInactive);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!EngineLoop.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
        }

        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }

        public static GameObject Find(string name) { return EngineLoop.FindGameObject(name); }
    }
}
