// Stands in for the Unity engine's UnityEngine.Renderer (draws an object; here it keeps its materials and flags).
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] m_Materials = new Material[0];

        public bool enabled { get; set; } = true;
        public bool receiveShadows { get; set; } = true;

        // Nothing is drawn: an enabled renderer on an active object counts as seen.
        public bool isVisible { get { return enabled && gameObject != null && gameObject.activeInHierarchy; } }

        // The first material; a blank one is made when there is none.
        public Material material
        {
            get
            {
                if (m_Materials.Length == 0) m_Materials = new Material[] { new Material() };
                return m_Materials[0];
            }
            set
            {
                if (m_Materials.Length == 0) m_Materials = new Material[1];
                m_Materials[0] = value;
            }
        }

        public Material[] materials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        public Material[] sharedMaterials
        {
            get { return materials; }
            set { materials = value; }
        }
    }
}
