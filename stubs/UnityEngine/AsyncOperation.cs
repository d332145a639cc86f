/*
 * Stands in for UnityEngine.AsyncOperation: a background load. Loads finish at once with nothing
 * loaded, so isDone is true and progress is 1.
 */
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get { return true; } }

        public float progress { get { return 1f; } }
    }
}
