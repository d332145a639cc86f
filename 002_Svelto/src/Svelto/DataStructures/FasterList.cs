/*
 * List kept in an array that grows by doubling. UnorderredRemove and UnorderredRemoveAt fill the
 * gap with the last item instead of shifting the rest, so they change the order.
 */
namespace Svelto.DataStructures {
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public class FasterList<T> : IEnumerable<T> {
        public FasterList() : this(MIN_SIZE) {
        }

        public FasterList(int initialSize) {
            _buffer = new T[Math.Max(initialSize, MIN_SIZE)];
        }

        public FasterList(IEnumerable<T> collection) : this() {
            AddRange(collection);
        }

        public int Count {
            get { return _count; }
        }

        public T this[int index] {
            get {
                if (index >= _count) throw new ArgumentOutOfRangeException("index");
                return _buffer[index];
            }
            set {
                if (index >= _count) throw new ArgumentOutOfRangeException("index");
                _buffer[index] = value;
            }
        }

        public void Add(T item) {
            if (_count == _buffer.Length)
                Array.Resize(ref _buffer, _buffer.Length * 2);

            _buffer[_count++] = item;
        }

        public void AddRange(IEnumerable<T> items) {
            foreach (T item in items)
                Add(item);
        }

        /// <summary>
        /// Adds the first count items of the sequence.
        /// </summary>
        public void AddRange(IEnumerable<T> items, int count) {
            foreach (T item in items) {
                if (count-- <= 0) break;
                Add(item);
            }
        }

        public void Clear() {
            Array.Clear(_buffer, 0, _count);
            _count = 0;
        }

        public bool Contains(T item) {
            return Array.IndexOf(_buffer, item, 0, _count) >= 0;
        }

        public bool Remove(T item) {
            int index = Array.IndexOf(_buffer, item, 0, _count);
            if (index < 0) return false;

            RemoveAt(index);
            return true;
        }

        public void RemoveAt(int index) {
            if (index >= _count) throw new ArgumentOutOfRangeException("index");

            _count--;
            Array.Copy(_buffer, index + 1, _buffer, index, _count - index);
            _buffer[_count] = default(T);
        }

        public bool UnorderredRemove(T item) {
            int index = Array.IndexOf(_buffer, item, 0, _count);
            if (index < 0) return false;

            UnorderredRemoveAt(index);
            return true;
        }

        public void UnorderredRemoveAt(int index) {
            if (index >= _count) throw new ArgumentOutOfRangeException("index");

            _count--;
            _buffer[index] = _buffer[_count];
            _buffer[_count] = default(T);
        }

        public T[] ToArray() {
            T[] array = new T[_count];
            Array.Copy(_buffer, array, _count);
            return array;
        }

        public IEnumerator<T> GetEnumerator() {
            for (int i = 0; i < _count; i++)
                yield return _buffer[i];
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

        const int MIN_SIZE = 4;

        T[] _buffer;
        int _count;
    }
}
