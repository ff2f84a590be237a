// Stands in for the standard assets' ImageEffectBase (base of camera image effects: holds the effect's material).
using UnityEngine;

public class ImageEffectBase : MonoBehaviour
{
    public Shader shader;
    Material m_Material;

    // Made from the shader on first use.
    protected Material material
    {
        get
        {
            if (m_Material == null)
            {
                m_Material = new Material();
                m_Material.shader = shader;
            }
            return m_Material;
        }
    }
}
