/*
 * A runner's coroutine that follows the runner: it waits without advancing the wrapped enumerator
 * while the runner is paused, and ends once the runner's managed coroutines are stopped.
 */
namespace Svelto.Tasks {
    using System;
    using System.Collections;

    public sealed class PausableTask : IEnumerator {
        public PausableTask(IEnumerator task, IRunner runner) {
            _task = task;
            _runner = runner;
        }

        public object Current { get; private set; }

        public bool MoveNext() {
            if (_runner.stopped) return false;

            if (_runner.paused) {
                Current = null;
                return true;
            }

            if (!_task.MoveNext()) return false;

            Current = _task.Current;
            return true;
        }

        public void Reset() {
            throw new NotSupportedException();
        }

        readonly IEnumerator _task;
        readonly IRunner _runner;
    }
}
