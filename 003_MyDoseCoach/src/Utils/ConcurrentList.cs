/*
 * Wraps a List behind one private lock so that each single call is atomic across threads, and
 * hands out enumerators over a copy rather than over the live list.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace MyDoseCoach.Utils
{
    /// <summary>
    /// Only single calls are atomic: reading Count and then indexing takes the lock twice, so
    /// another thread may change the list between the two calls.
    /// </summary>
    public class ConcurrentList<T> : IList<T>
    {
        private List<T> _Inner = new List<T>();
        private readonly object _Lock = new object();

        public int Count
        {
            get
            {
                lock (_Lock) return _Inner.Count;
            }
        }
        public bool IsReadOnly => false;

        public T this[int index]
        {
            get
            {
                lock (_Lock) return _Inner[index];
            }
            set
            {
                lock (_Lock) _Inner[index] = value;
            }
        }

        public void Add(T item)
        {
            lock (_Lock) _Inner.Add(item);
        }

        public int IndexOf(T item)
        {
            lock (_Lock) return _Inner.IndexOf(item);
        }

        public void Insert(int index, T item)
        {
            lock (_Lock) _Inner.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            lock (_Lock) _Inner.RemoveAt(index);
        }

        public void Clear()
        {
            lock (_Lock) _Inner.Clear();
        }

        public bool Contains(T item)
        {
            lock (_Lock) return _Inner.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            lock (_Lock) _Inner.CopyTo(array, arrayIndex);
        }

        public bool Remove(T item)
        {
            lock (_Lock) return _Inner.Remove(item);
        }

        /// <summary>
        /// Enumerates a snapshot taken by Clone, so adding or removing items during a foreach
        /// neither throws nor shows up in that loop.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            return Clone().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return Clone().GetEnumerator();
        }

        /// <summary>
        /// The clear and the refill happen under one lock, so no reader ever sees the list empty or
        /// half filled in between.
        /// </summary>
        public void Reset(IEnumerable<T> range)
        {
            lock (_Lock)
            {
                _Inner.Clear();
                _Inner.AddRange(range);
            }
        }

        public List<T> Clone()
        {
            lock (_Lock) return new List<T>(_Inner);
        }
    }
}
