// Stand-in for Unity's MonoBehaviour (UnityEngine): a script component; messages and coroutines run by the stand-in PlayerLoop.
using System;
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        // Runs the routine at once up to its first yield; PlayerLoop resumes it on later frames.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new ArgumentNullException("routine");
            }
            return PlayerLoop.StartCoroutine(this, routine);
        }
    }
}
