// Stands in for the Unity engine's UnityEngine.Physics (rays and spheres against the box colliders of active objects; nothing else moves or collides).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance) { return RaycastAll(origin, direction, distance, -1); }

        // every enabled box collider on a layer of layermask that the ray meets within distance, nearest first
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance, int layermask)
        {
            List<KeyValuePair<float, Collider>> found = new List<KeyValuePair<float, Collider>>();
            foreach (GameObject go in EngineLoop.ActiveObjects())
            {
                if ((layermask & (1 << go.layer)) == 0) continue;
                foreach (BoxCollider box in go.GetComponents<BoxCollider>())
                {
                    if (!box.enabled) continue;
                    Vector3 min, max;
                    Bounds(box, out min, out max);
                    float t;
                    if (Hit(origin, direction, min, max, out t) && t <= distance)
                        found.Add(new KeyValuePair<float, Collider>(t, box));
                }
            }
            found.Sort((a, b) => a.Key.CompareTo(b.Key));
            RaycastHit[] hits = new RaycastHit[found.Count];
            for (int i = 0; i < hits.Length; i++) hits[i].m_Collider = found[i].Value;
            return hits;
        }

        // slab test of a ray against an axis-aligned box; t is the entry distance along the ray
        static bool Hit(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float t)
        {
            float tMin = 0f, tMax = float.PositiveInfinity;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { min.x, min.y, min.z }, maxs = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-6f)
                {
                    if (os[i] < mins[i] || os[i] > maxs[i]) { t = 0f; return false; }
                    continue;
                }
                float a = (mins[i] - os[i]) / ds[i], b = (maxs[i] - os[i]) / ds[i];
                if (a > b) { float x = a; a = b; b = x; }
                tMin = Math.Max(tMin, a);
                tMax = Math.Min(tMax, b);
                if (tMin > tMax) { t = 0f; return false; }
            }
            t = tMin;
            return true;
        }

        // every enabled box collider of an active object that the sphere meets
        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            List<Collider> found = new List<Collider>();
            foreach (GameObject go in EngineLoop.ActiveObjects())
                foreach (BoxCollider box in go.GetComponents<BoxCollider>())
                {
                    if (!box.enabled) continue;
                    Vector3 min, max;
                    Bounds(box, out min, out max);
                    Vector3 nearest = new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
                    if ((nearest - position).sqrMagnitude <= radius * radius) found.Add(box);
                }
            return found.ToArray();
        }

        // the box's corners in the world: centred on its object, sized by its scale (no rotation)
        static void Bounds(BoxCollider box, out Vector3 min, out Vector3 max)
        {
            Vector3 c = box.transform.position, s = box.transform.lossyScale;
            Vector3 half = new Vector3(Math.Abs(s.x * box.size.x), Math.Abs(s.y * box.size.y), Math.Abs(s.z * box.size.z)) * 0.5f;
            min = c - half;
            max = c + half;
        }
    }
}
