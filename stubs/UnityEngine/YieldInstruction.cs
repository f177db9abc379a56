// Stand-in for Unity's YieldInstruction and Coroutine (UnityEngine): a running coroutine, which another may yield to wait for it.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        // The routines being run: the bottom one is the one started, the ones above are nested (yielded) routines.
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal MonoBehaviour owner;
        internal int resumeFrame;
        internal Coroutine waitingFor;
        internal bool finished;

        internal Coroutine()
        {
        }
    }
}
