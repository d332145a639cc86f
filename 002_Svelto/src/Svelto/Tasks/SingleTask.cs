/*
 * A runner's coroutine that runs the wrapped enumerator as it is.
 */
namespace Svelto.Tasks {
    using System;
    using System.Collections;

    public sealed class SingleTask : IEnumerator {
        public SingleTask(IEnumerator task) {
            _task = task;
        }

        public object Current {
            get { return _task.Current; }
        }

        public bool MoveNext() {
            return _task.MoveNext();
        }

        public void Reset() {
            throw new NotSupportedException();
        }

        readonly IEnumerator _task;
    }
}
