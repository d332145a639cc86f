/*
 * Queue that several threads may fill while one thread empties it: DequeueAll takes every queued
 * item at once, in the order they came.
 */
namespace Svelto.DataStructures {
    using System.Collections.Generic;

    public class ThreadSafeQueue<T> {
        public int Count {
            get { lock (_queue) return _queue.Count; }
        }

        public void Enqueue(T item) {
            lock (_queue) _queue.Enqueue(item);
        }

        public IEnumerable<T> DequeueAll() {
            lock (_queue) {
                T[] items = _queue.ToArray();
                _queue.Clear();
                return items;
            }
        }

        readonly Queue<T> _queue = new Queue<T>();
    }
}
