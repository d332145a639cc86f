/*
 * A list of tasks run as one IEnumerator. Each added enumerator (a collection too) or ITask is run
 * step by step: an enumerator that yields another IEnumerator or an ITask runs that one first and
 * then resumes. SerialTaskCollection runs them one after the other, ParallelTaskCollection all at
 * once; onComplete fires when the last one ends. progress goes from 0 to 1 as they end (an ITask
 * reports its own progress, a nested collection its own).
 */
namespace Svelto.Tasks {
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public abstract class TaskCollection : IEnumerator {
        public event Action onComplete;

        public void Add(IEnumerator enumerator) {
            _tasks.Add(new RunningTask(enumerator));
        }

        public void Add(ITask task) {
            Add(new AsyncTask(task));
        }

        public float progress {
            get {
                if (_tasks.Count == 0) return 1f;

                float sum = 0f;
                foreach (RunningTask task in _tasks)
                    sum += task.progress;
                return sum / _tasks.Count;
            }
        }

        public object Current { get; protected set; }

        public abstract bool MoveNext();

        public void Reset() {
            throw new NotSupportedException();
        }

        protected List<RunningTask> tasks {
            get { return _tasks; }
        }

        protected void Complete() {
            Current = null;
            if (onComplete != null) onComplete();
        }

        protected sealed class RunningTask {
            public RunningTask(IEnumerator root) {
                _root = root;
                _stack.Push(root);
            }

            public bool isDone {
                get { return _stack.Count == 0; }
            }

            public float progress {
                get {
                    if (isDone) return 1f;
                    if (_root is TaskCollection) return (_root as TaskCollection).progress;
                    if (_root is AsyncTask) return (_root as AsyncTask).progress;
                    return 0f;
                }
            }

            /// <summary>
            /// Runs the task to its next yield and gives back what it yielded; false once it ends.
            /// </summary>
            public bool Step(out object current) {
                while (_stack.Count > 0) {
                    IEnumerator enumerator = _stack.Peek();
                    if (enumerator.MoveNext()) {
                        current = enumerator.Current;
                        if (current is IEnumerator)
                            _stack.Push(current as IEnumerator);
                        else if (current is ITask)
                            _stack.Push(new AsyncTask(current as ITask));
                        else
                            return true;
                    } else {
                        _stack.Pop();
                    }
                }
                current = null;
                return false;
            }

            readonly IEnumerator _root;
            readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        }

        readonly List<RunningTask> _tasks = new List<RunningTask>();
    }
}
