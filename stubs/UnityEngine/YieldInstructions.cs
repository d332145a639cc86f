/*
 * Stands in for UnityEngine's yield instructions (YieldInstruction, WaitForSeconds,
 * WaitForEndOfFrame, WaitForFixedUpdate) and Coroutine, the handle StartCoroutine returns.
 */
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    // A stand-in type the coroutine runner waits on while KeepWaiting is true (AsyncOperation, WWW...).
    internal interface IYieldWait
    {
        bool KeepWaiting { get; }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        // What the routine yielded last and waits on.
        internal object waitingOn;
        internal double resumeTime;
        internal int lastStepFrame = -1;

        internal Coroutine() { }
    }
}
