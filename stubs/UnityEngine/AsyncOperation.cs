/*
 * Stands in for UnityEngine.AsyncOperation: a background load. It finishes at the start of the
 * next frame, after the work posted before it (a level load), with nothing more loaded; until
 * then isDone is false and progress 0. A coroutine that yields it waits for that.
 */
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction, IYieldWait
    {
        bool _done;

        public AsyncOperation()
        {
            Engine.Post(() => _done = true);
        }

        public bool isDone { get { return _done; } }

        public float progress { get { return _done ? 1f : 0f; } }

        bool IYieldWait.KeepWaiting { get { return !_done; } }
    }
}
