// Stand-in for Unity's yield instructions: YieldInstruction, WaitForSeconds (scaled time),
// WaitForSecondsRealtime, WaitForEndOfFrame and Coroutine (the handle StartCoroutine returns).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal int waitFrame;          // resume in this frame or later
        internal float waitUntil;        // Time.time (or unscaledTime when realtime) to reach
        internal bool realtime;
        internal bool endOfFrame;        // resume in the end-of-frame pass
        internal Coroutine waitFor;      // a nested coroutine to finish first

        internal Coroutine() { }
    }
}
