/*
 * Runs an ITask as an IEnumerator: the first step calls Execute, then it yields null each step
 * until the task reports isDone.
 */
namespace Svelto.Tasks {
    using System;
    using System.Collections;

    public sealed class AsyncTask : IEnumerator {
        public AsyncTask(ITask task) {
            _task = task;
        }

        public float progress {
            get { return _task.progress; }
        }

        public object Current {
            get { return null; }
        }

        public bool MoveNext() {
            if (!_started) {
                _started = true;
                _task.Execute();
            }
            return !_task.isDone;
        }

        public void Reset() {
            throw new NotSupportedException();
        }

        readonly ITask _task;
        bool _started;
    }
}
