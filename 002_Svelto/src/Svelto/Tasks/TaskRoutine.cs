/*
 * A task made by TaskRunner.CreateTask that waits for Start. Stop ends it at its next step; a
 * later Start runs it on from where it was.
 */
namespace Svelto.Tasks {
    using System.Collections;

    public sealed class TaskRoutine {
        internal TaskRoutine(IEnumerator task, IRunner runner) {
            _task = task;
            _runner = runner;
        }

        public void Start() {
            _runner.StartCoroutine(Run(++_started), true);
        }

        public void Stop() {
            _started++;
        }

        IEnumerator Run(int start) {
            while (start == _started && _task.MoveNext())
                yield return _task.Current;
        }

        readonly IEnumerator _task;
        readonly IRunner _runner;
        int _started;
    }
}
