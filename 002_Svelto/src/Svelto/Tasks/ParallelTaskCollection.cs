/*
 * Runs its tasks side by side: each step advances every unfinished task by one of its steps, in
 * the order they were added, then yields null, until all have ended.
 */
namespace Svelto.Tasks {
    public sealed class ParallelTaskCollection : TaskCollection {
        public override bool MoveNext() {
            bool running = false;
            foreach (RunningTask task in tasks.ToArray()) {
                object current;
                if (!task.isDone && task.Step(out current))
                    running = true;
            }
            if (running) {
                Current = null;
                return true;
            }
            if (!_completed) {
                _completed = true;
                Complete();
            }
            return false;
        }

        bool _completed;
    }
}
