using System;
using System.Collections;
using System.Collections.Generic;

namespace NorleRio
{
    /// <summary>
    /// A list shared between the GPS threads and the main form's timer. Every call takes the
    /// list's lock, and foreach walks a copy, so the list may change while it is being walked.
    /// </summary>
    public class TList<T> : IEnumerable<T>
    {
        private List<T> list = new List<T>();

        public int Count
        {
            get { lock (list) return list.Count; }
        }

        public T this[int index]
        {
            get { lock (list) return list[index]; }
            set { lock (list) list[index] = value; }
        }

        public void Add(T item)
        {
            lock (list) list.Add(item);
        }

        public bool Remove(T item)
        {
            lock (list) return list.Remove(item);
        }

        public void RemoveAt(int index)
        {
            lock (list) list.RemoveAt(index);
        }

        public void Clear()
        {
            lock (list) list.Clear();
        }

        public void Sort(Comparison<T> comparison)
        {
            lock (list) list.Sort(comparison);
        }

        public T[] ToArray()
        {
            lock (list) return list.ToArray();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return ((IEnumerable<T>)ToArray()).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
