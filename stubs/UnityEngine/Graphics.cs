// Stands in for the Unity engine's UnityEngine.Graphics (GPU drawing; nothing is drawn).
namespace UnityEngine
{
    public class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }
}
