// Stand-in for Unity's AudioSource and AudioListener (UnityEngine): components the game adds (and enables); nothing is heard.
using System;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
    }

    public class AudioListener : Behaviour
    {
    }
}
