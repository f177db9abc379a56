// Stand-in for Unity's Time (UnityEngine): advanced by the stand-in PlayerLoop, 1/60 s a frame.
using System;

namespace UnityEngine
{
    public static class Time
    {
        public const float FrameLength = 1f / 60f;

        public static float deltaTime { get { return FrameLength; } }
        public static float smoothDeltaTime { get { return FrameLength; } }
        public static float fixedDeltaTime { get { return FrameLength; } }
        public static float timeSinceLevelLoad { get; private set; }
        public static int frameCount { get; private set; }

        // Stand-in only: called by PlayerLoop.RunFrame.
        internal static void Advance()
        {
            timeSinceLevelLoad += FrameLength;
            frameCount++;
        }

        // Stand-in only: called by PlayerLoop.Reset.
        internal static void Clear()
        {
            timeSinceLevelLoad = 0f;
            frameCount = 0;
        }
    }
}
