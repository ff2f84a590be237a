// Stands in for the Unity engine's UnityEngine.Mesh (geometry arrays; kept, not drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public int[] triangles { get; set; } = new int[0];
        public int subMeshCount { get; set; } = 1;

        public Mesh() { }

        public void Clear()
        {
            vertices = new Vector3[0];
            uv = new Vector2[0];
            colors = new Color[0];
            triangles = new int[0];
        }

        // Bounds and normals are not kept.
        public void RecalculateBounds() { }
        public void RecalculateNormals() { }

        // Joins the meshes' arrays; one sub-mesh each unless merged. Matrices are not applied.
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            List<Vector3> v = new List<Vector3>();
            List<Vector2> u = new List<Vector2>();
            List<Color> c = new List<Color>();
            List<int> t = new List<int>();
            int parts = 0;
            foreach (CombineInstance ci in combine)
            {
                if (ci.mesh == null) continue;
                int first = v.Count;
                v.AddRange(ci.mesh.vertices);
                u.AddRange(ci.mesh.uv);
                c.AddRange(ci.mesh.colors);
                // Every triangle of each mesh is taken here, whereas Unity takes only the sub-mesh
                // named by each instance's subMeshIndex.
                foreach (int i in ci.mesh.triangles) t.Add(first + i);
                parts++;
            }
            vertices = v.ToArray();
            uv = u.ToArray();
            colors = c.ToArray();
            triangles = t.ToArray();
            subMeshCount = mergeSubMeshes ? 1 : parts;
        }
    }
}
