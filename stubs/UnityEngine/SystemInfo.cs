// Stand-in for Unity's SystemInfo (UnityEngine): a fixed description of the stand-in device.
using System;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceModel
        {
            get { return "Stand-in device (640x960)"; }
        }
    }
}
