// Stands in for the Unity engine's UnityEngine.MeshRenderer (draws a MeshFilter's mesh; state only).
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
