// Stands in for the Unity engine's UnityEngine.ScriptableObject (a data asset).
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }
}
