// Stands in for the Unity engine's UnityEngine.RenderSettings (scene fog and skybox; kept, not drawn).
namespace UnityEngine
{
    public sealed class RenderSettings : Object
    {
        public static bool fog { get; set; }
        public static Material skybox { get; set; }
    }
}
