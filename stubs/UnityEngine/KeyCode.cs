// Stand-in for Unity's KeyCode (UnityEngine): the keys the stand-in host can send, with Unity's values.
using System;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27
    }
}
