// Stand-in for Unity's QualitySettings (UnityEngine): the quality level and anti-aliasing, kept in statics.
using System;

namespace UnityEngine
{
    public static class QualitySettings
    {
        // Unity's default levels: Fastest, Fast, Simple, Good, Beautiful, Fantastic.
        private const int LevelCount = 6;
        private static int level = 2;

        public static int antiAliasing = 2;

        public static int GetQualityLevel()
        {
            return level;
        }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            level = Mathf.Clamp(index, 0, LevelCount - 1);
        }
    }
}
