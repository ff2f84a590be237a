/*
 * While a non-Tile object's collider stays inside this trigger, its renderers are made see-through
 * and some of its colliders are moved to another layer. OnTriggerEnter saves each material's
 * shader and color in allMaterials, then applies the transparent shader and Alpha. It also records
 * the layer of each collider it moves in CachedCollider. OnTriggerExit and OnDisable undo these
 * changes using only those records, then delete the records. Awake must run first so that
 * TransparencyShader is set.
 */
using System.Collections.Generic;
using UnityEngine;

public class AutoTransparent : MonoBehaviour
{
    /// <summary>
    /// Holds a material's shader and color from before it was made transparent, so that SetMaterial
    /// can write them back.
    /// </summary>
    private class MaterialData
    {
        private Shader shader = null;
        private Color color = new Color(1, 1, 1, 1);

        public MaterialData(Material source)
        {
            shader = source.shader;
            color = source.color;
        }

        public void SetMaterial(Material target)
        {
            target.shader = shader;
            target.color = color;
        }
    }
   

    private Shader TransparencyShader = null;
    public float Alpha = 0.1f;
    /// <summary>
    /// Renderers that have already been made transparent; each is skipped on a later entry until
    /// restoreMaterial removes it.
    /// </summary>
    private HashSet<Renderer> Renderers = new HashSet<Renderer>();

    private Dictionary<Collider, int> CachedCollider = new Dictionary<Collider, int>();

    /// <summary>
    /// A material's presence as a key means it is currently transparent and still holds its
    /// original state.
    /// </summary>
    private Dictionary<Material, MaterialData> allMaterials = new Dictionary<Material, MaterialData>();

    void OnDisable()
    {
        // Copied to an array because restoreMaterial removes entries from Renderers, and changing
        // a HashSet during foreach would throw.
        Renderer[] renderers = new Renderer[Renderers.Count];
        Renderers.CopyTo(renderers);
        restoreMaterial(renderers);
    }

    void Awake()
    {
        TransparencyShader = Shader.Find("Transparent/Diffuse");
    }

    void OnTriggerEnter(Collider other )
    {
        GameObject parent = other.gameObject;
        // An object carrying a Tile component is never changed.
        if (null != other.GetComponent<Tile>())
            return;
        Renderer[] chds = parent.GetComponentsInChildren<Renderer>();
        foreach (Renderer child in chds)
        {
            if (Renderers.Contains(child))
                continue;
            Renderers.Add(child);

            foreach( Material mat in child.materials )
            {
                // The first snapshot is kept, so an already transparent material is not saved over
                // with its faded values.
                if( allMaterials.ContainsKey(mat) == false )
                {
                    allMaterials.Add(mat, new MaterialData(mat));
                    mat.shader = TransparencyShader;
                    // Color is a struct, so it is copied, changed and assigned back; for example,
                    // (1,0,0,1) with Alpha 0.1 becomes (1,0,0,0.1).
                    Color color = mat.color;
                    color.a = Alpha;
                    mat.color = color;
                }
            }
           
        }
        Collider[] cld = parent.GetComponentsInChildren<Collider>();
        for( int i = 0; i < cld.Length; ++i )
        {
            if( !CachedCollider.ContainsKey( cld[ i ] ) )
            {
                // Only colliders on layers 14, 15 and 16 are recorded and moved to layer 2; all
                // others are left alone.
                switch( cld[ i ].gameObject.layer )
                {
                case 14:
                case 15:
                case 16:
                    CachedCollider.Add( cld[ i ], cld[ i ].gameObject.layer );
                    cld[ i ].gameObject.layer = 2;
                    break;
                }
            }
        }
        
    }

    void OnTriggerExit(Collider other)
    {
        GameObject parent = other.gameObject;
        Renderer[] chds = parent.GetComponentsInChildren<Renderer>();

        restoreMaterial(chds);

        Collider[] cld = parent.GetComponentsInChildren<Collider>();
        for( int i = 0; i < cld.Length; ++i )
        {
            if( CachedCollider.ContainsKey( cld[ i ] ) )
            {
                // The entry is removed after restoring, so that a later entry can record the layer
                // again.
                int layer = CachedCollider[ cld[ i ] ];
                cld[ i ].gameObject.layer = layer;
                CachedCollider.Remove(cld[i]);
            }
        }
    }

    void restoreMaterial( Renderer[] renderers )
    {
        foreach (Renderer child in renderers )
        {
            // Skips renderers destroyed since they were entered.
            if( null == child )
                continue;
            foreach( Material mat in child.materials )
            {
                if( allMaterials.ContainsKey(mat) )
                {
                    allMaterials[ mat ].SetMaterial( mat );
                    allMaterials.Remove(mat);
                }
            }

            // Removing the renderer lets a later entry make it transparent again.
            Renderers.Remove(child);
        }
        
    }
}
