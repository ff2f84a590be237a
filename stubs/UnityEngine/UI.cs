// Stands in for the Unity engine's UnityEngine.UI namespace, which four scripts import and use nothing of.
namespace UnityEngine.UI
{
    internal static class NamespaceHolder { }
}
