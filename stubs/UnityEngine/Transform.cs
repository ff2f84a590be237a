// Stands in for the Unity engine's UnityEngine.Transform (position, rotation, scale and the object hierarchy).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal List<Transform> children = new List<Transform>();
        internal Vector3 _localPosition = new Vector3(0f, 0f, 0f);
        internal Quaternion _localRotation = new Quaternion(0f, 0f, 0f, 1f);
        internal Vector3 _localScale = new Vector3(1f, 1f, 1f);

        protected Transform() { }

        public Transform parent
        {
            get { return _parent; }
            set
            {
                if (value == _parent) return;
                Vector3 pos = position;
                Quaternion rot = rotation;
                Vector3 scale = lossyScale;
                bool wasActive = gameObject.activeInHierarchy;
                SetParentRaw(value);
                position = pos;
                rotation = rot;
                Vector3 ps = _parent == null ? new Vector3(1f, 1f, 1f) : _parent.lossyScale;
                _localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
                if (wasActive != gameObject.activeInHierarchy) EngineLoop.ActiveChanged(gameObject, !wasActive);
            }
        }

        internal void SetParentRaw(Transform value)
        {
            if (_parent != null) _parent.children.Remove(this);
            _parent = value;
            if (value != null) value.children.Add(this);
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t._parent != null) t = t._parent;
                return t;
            }
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }

        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                Transform found = null;
                foreach (Transform c in t.children)
                    if (!c.gameObject.destroyed && c.gameObject.name == part) { found = c; break; }
                // Under a placeholder object a missing name is made as a blank child and returned,
                // where Unity's Find gives null when no child matches.
                if (found == null && t.gameObject.placeholder) found = EngineLoop.MakeBlankChild(t.gameObject, part).transform;
                if (found == null) return null;
                t = found;
            }
            return t;
        }
        public Transform FindChild(string name) { return Find(name); }

        public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
        public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; } }
        public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }
        public Vector3 localEulerAngles
        {
            get { return _localRotation.eulerAngles; }
            set { _localRotation = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
            set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return _parent == null ? _localRotation : Mul(_parent.rotation, _localRotation); }
            set { _localRotation = _parent == null ? value : Mul(Inverse(_parent.rotation), value); }
        }
        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }
        public Vector3 lossyScale
        {
            get
            {
                if (_parent == null) return _localScale;
                Vector3 p = _parent.lossyScale;
                return new Vector3(p.x * _localScale.x, p.y * _localScale.y, p.z * _localScale.z);
            }
        }

        public Vector3 forward
        {
            get { return Rotate(rotation, new Vector3(0f, 0f, 1f)); }
            // This turns by the shortest arc from +Z to the value, so the roll about the new
            // forward can differ from Unity. Unity sets the rotation to
            // Quaternion.LookRotation(value), which keeps up toward world up.
            set { rotation = FromTo(new Vector3(0f, 0f, 1f), value); }
        }
        public Vector3 right
        {
            get { return Rotate(rotation, new Vector3(1f, 0f, 0f)); }
            set { rotation = FromTo(new Vector3(1f, 0f, 0f), value); }
        }
        public Vector3 up
        {
            get { return Rotate(rotation, new Vector3(0f, 1f, 0f)); }
            set { rotation = FromTo(new Vector3(0f, 1f, 0f), value); }
        }

        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 p = new Vector3(position.x * _localScale.x, position.y * _localScale.y, position.z * _localScale.z);
            p = Rotate(_localRotation, p) + _localPosition;
            return _parent == null ? p : _parent.TransformPoint(p);
        }
        public Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 p = _parent == null ? position : _parent.InverseTransformPoint(position);
            p = Rotate(Inverse(_localRotation), p - _localPosition);
            return new Vector3(Div(p.x, _localScale.x), Div(p.y, _localScale.y), Div(p.z, _localScale.z));
        }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position = position + (relativeTo == Space.World ? translation : Rotate(rotation, translation));
        }
        public void Rotate(Vector3 eulerAngles) { Rotate(eulerAngles, Space.Self); }
        public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self); }
        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo) { Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo); }
        public void Rotate(Vector3 eulerAngles, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(eulerAngles);
            if (relativeTo == Space.Self) _localRotation = Mul(_localRotation, q);
            else rotation = Mul(q, rotation);
        }
        public void LookAt(Transform target) { LookAt(target.position); }
        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            if (d.x != 0f || d.y != 0f || d.z != 0f) rotation = Quaternion.LookRotation(d);
        }

        // quaternion arithmetic used by the hierarchy
        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
        internal static Quaternion Mul(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }
        internal static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }
        internal static Vector3 Rotate(Quaternion q, Vector3 v)
        {
            Quaternion r = Mul(Mul(q, new Quaternion(v.x, v.y, v.z, 0f)), Inverse(q));
            return new Vector3(r.x, r.y, r.z);
        }
        static Quaternion FromTo(Vector3 from, Vector3 to)
        {
            float len = (float)System.Math.Sqrt(to.x * to.x + to.y * to.y + to.z * to.z);
            if (len == 0f) return new Quaternion(0f, 0f, 0f, 1f);
            to = to / len;
            float d = from.x * to.x + from.y * to.y + from.z * to.z;
            Vector3 c = new Vector3(from.y * to.z - from.z * to.y, from.z * to.x - from.x * to.z, from.x * to.y - from.y * to.x);
            if (d < -0.999999f)
            {
                // opposite: turn half way round an axis perpendicular to from
                Vector3 axis = System.Math.Abs(from.x) < 0.9f ? new Vector3(0f, -from.z, from.y) : new Vector3(-from.z, 0f, from.x);
                float al = (float)System.Math.Sqrt(axis.x * axis.x + axis.y * axis.y + axis.z * axis.z);
                return new Quaternion(axis.x / al, axis.y / al, axis.z / al, 0f);
            }
            Quaternion q = new Quaternion(c.x, c.y, c.z, 1f + d);
            float n = (float)System.Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
        }
    }
}
