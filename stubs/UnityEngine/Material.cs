// Stands in for the Unity engine's UnityEngine.Material (shader, colour and textures; kept, not drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;

        public Texture mainTexture
        {
            get { Texture t; textures.TryGetValue("_MainTex", out t); return t; }
            set { textures["_MainTex"] = value; }
        }

        public Vector2 mainTextureOffset { get; set; }
        /// <summary>
        /// Starts at zero here, whereas Unity reports the shader's queue until one is set.
        /// </summary>
        public int renderQueue { get; set; }

        public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
    }
}
