// Stand-in for Unity's Handheld (UnityEngine): a vibration prints `[vibrate]` and is counted.
using System;

namespace UnityEngine
{
    public static class Handheld
    {
        // Stand-in only: how many times the device vibrated.
        public static int vibrations;

        public static void Vibrate()
        {
            vibrations++;
            Console.WriteLine("[vibrate]");
        }
    }
}
