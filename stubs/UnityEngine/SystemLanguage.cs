// Stand-in for Unity's SystemLanguage (UnityEngine): the device languages the game and its tests name.
using System;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        English = 10,
        German = 15
    }
}
