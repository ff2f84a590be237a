// Stands in for the Unity engine's UnityEngine.QualitySettings (the quality level and texture limit, kept, not drawn).
namespace UnityEngine
{
    public static class QualitySettings
    {
        internal static int level;

        public static int masterTextureLimit { get; set; }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = index; }
    }
}
