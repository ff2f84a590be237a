// Stands in for the Unity engine's UnityEngine.Object (base of every engine object).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal string _name = "";
        public virtual string name { get { return _name; } set { _name = value; } }
        public HideFlags hideFlags { get; set; }
        internal bool destroyed;

        public override bool Equals(object o) { return CompareObjects(this, o as Object); }
        public override int GetHashCode() { return base.GetHashCode(); }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        static bool CompareObjects(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }
        public static bool operator ==(Object x, Object y) { return CompareObjects(x, y); }
        public static bool operator !=(Object x, Object y) { return !CompareObjects(x, y); }
        public static implicit operator bool(Object exists) { return !IsNull(exists); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { EngineLoop.ScheduleDestroy(obj, t); }
        public static void DestroyObject(Object obj) { Destroy(obj, 0f); }
        public static void DestroyImmediate(Object obj) { EngineLoop.DestroyNow(obj); }
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { EngineLoop.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target) { EngineLoop.KeepOnLoad(target); }
        public static Object Instantiate(Object original) { return EngineLoop.Clone(original); }
        public static T Instantiate<T>(T original) where T : Object { return (T)EngineLoop.Clone(original); }
        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in EngineLoop.FindAll(type)) return o;
            return null;
        }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> list = new List<T>();
            foreach (Object o in EngineLoop.FindAll(typeof(T))) list.Add((T)o);
            return list.ToArray();
        }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
    }
}
