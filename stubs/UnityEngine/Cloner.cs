// Not a Unity type: the engine's copying for Object.Instantiate (a deep copy of a hierarchy, references inside it remapped).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Clone(Object original)
        {
            if (ReferenceEquals(original, null) || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject go = original as GameObject;
            Component comp = original as Component;
            if (go == null && comp == null)
            {
                // an asset (material, texture, data): a field-by-field copy
                Type t = original.GetType();
                Object copy = (Object)(t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t));
                CopyFields(original, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance), original.GetType(), typeof(Object), true);
                copy._name = original._name + "(Clone)";
                copy.hideFlags = original.hideFlags;
                return copy;
            }
            GameObject source = go ?? comp.gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<GameObject> made = new List<GameObject>();
            GameObject root = CopyTree(source, null, map, made);
            root._name = source._name + "(Clone)";
            root.transform._localPosition = source.transform.position;
            root.transform._localRotation = source.transform.rotation;
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
            {
                Component from = pair.Key as Component;
                if (from == null || from is Transform) continue;
                Component to = (Component)pair.Value;
                CopyFields(from, to, map, from.GetType(), BaseOf(from.GetType()), false);
                if (from is Behaviour) ((Behaviour)to)._enabled = ((Behaviour)from)._enabled;
            }
            foreach (GameObject g in made) EngineLoop.Register(g);
            EngineLoop.ActivateCopy(root);
            return go != null ? root : (Object)map[comp];
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map, List<GameObject> made)
        {
            GameObject dst = new GameObject(src._name, false);
            dst.isAsset = false;
            made.Add(dst);
            dst._activeSelf = src._activeSelf;
            dst.layer = src.layer;
            dst.tag = src.tag;
            dst.placeholder = src.placeholder;
            dst.hideFlags = src.hideFlags;
            map[src] = dst;
            Transform st = src.transform, dt = dst.transform;
            map[st] = dt;
            dt._localPosition = st._localPosition;
            dt._localRotation = st._localRotation;
            dt._localScale = st._localScale;
            if (parent != null) dt.SetParentRaw(parent);
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component copy = EngineLoop.NewComponent(c.GetType(), dst);
                dst.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in st.children)
                if (!child.gameObject.destroyed) CopyTree(child.gameObject, dt, map, made);
            return dst;
        }

        // the engine's own base classes hold engine state that is not copied field by field
        static Type BaseOf(Type t)
        {
            if (typeof(MonoBehaviour).IsAssignableFrom(t)) return typeof(MonoBehaviour);
            if (typeof(Behaviour).IsAssignableFrom(t)) return typeof(Behaviour);
            return typeof(Component);
        }

        // a component keeps its own (constructed) dictionaries and such, as the engine does not serialize them; an asset shares them
        static void CopyFields(object from, object to, Dictionary<object, object> map, Type type, Type stop, bool shareOthers)
        {
            for (Type t = type; t != null && t != stop && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    // Every instance field down to the engine base class is copied, private ones
                    // included, unless it is marked NonSerialized. Unity's Instantiate copies only
                    // the fields it serializes (public ones, or ones marked SerializeField), so in
                    // Unity a private unmarked field keeps the value the clone was constructed
                    // with.
                    if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    object v = f.GetValue(from);
                    if (v != null && !Copyable(v.GetType())) { if (shareOthers) f.SetValue(to, v); continue; }
                    f.SetValue(to, CopyValue(v, map, 0));
                }
        }

        static bool Copyable(Type t)
        {
            if (t.IsValueType || t == typeof(string) || t.IsArray || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return true;
            return !(t.Namespace ?? "").StartsWith("System");
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            object mapped;
            if (v is Object) return map.TryGetValue(v, out mapped) ? mapped : v;
            if (depth > 7) return v;
            if (v is Delegate)
            {
                Delegate d = (Delegate)v;
                if (d.Target != null && map.TryGetValue(d.Target, out mapped) && d.GetInvocationList().Length == 1)
                    return Delegate.CreateDelegate(t, mapped, d.Method);
                return v;
            }
            if (t.IsArray)
            {
                Array a = (Array)v;
                // A multidimensional array gets a shallow copy in this stub. Unity does not
                // serialize such arrays, so in Unity the clone's field keeps its constructed
                // value.
                if (a.Rank != 1) return a.Clone();
                Array b = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) b.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return b;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object o in (IList)v) list.Add(CopyValue(o, map, depth + 1));
                return list;
            }
            if (t.IsSerializable && !(t.Namespace ?? "").StartsWith("System"))
            {
                // a serializable class of the game or a plug-in is copied with its fields, as the engine serializes it
                object copy = RuntimeHelpers.GetUninitializedObject(t);
                for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                    foreach (FieldInfo f in bt.GetFields(Fields))
                        if (!f.IsNotSerialized) f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1));
                return copy;
            }
            // An object of a class not marked Serializable is shared with the original in this
            // stub. Unity does not serialize such a field, so in Unity the clone keeps the value
            // it was constructed with.
            return v;
        }
    }
}
