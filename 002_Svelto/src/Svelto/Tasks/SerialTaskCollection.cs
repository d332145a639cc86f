/*
 * Runs its tasks one after the other: the next one starts in the step the previous one ends. What
 * the running task yields (null, WaitForSeconds...) is yielded on to the runner.
 */
namespace Svelto.Tasks {
    public sealed class SerialTaskCollection : TaskCollection {
        public override bool MoveNext() {
            while (_index < tasks.Count) {
                object current;
                if (tasks[_index].Step(out current)) {
                    Current = current;
                    return true;
                }
                _index++;
            }
            if (!_completed) {
                _completed = true;
                Complete();
            }
            return false;
        }

        int _index;
        bool _completed;
    }
}
