// Stands in for the Unity engine's UnityEngine.RenderTexture (a render target; nothing is rendered).
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
    }
}
