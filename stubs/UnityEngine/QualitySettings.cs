// Stands in for the Unity engine's UnityEngine.QualitySettings (the quality level and texture limit; nothing is drawn, so a level changes nothing).
namespace UnityEngine
{
    public static class QualitySettings
    {
        public static int masterTextureLimit { get; set; }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { }
    }
}
