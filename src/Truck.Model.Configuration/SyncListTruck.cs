/*
 * Wraps a list so that each add, clear and remove runs under a lock on the inner list. Enumeration
 * walks a copy taken under that lock, so a caller can iterate while other threads change the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Truck.Model.Configuration
{
    /// <summary>
    /// 加锁的线程安全列表，遍历时使用快照
    /// </summary>
    public class SyncListTruck<T> : IEnumerable<T>
    {
        private readonly List<T> _list = new List<T>();

        public void Add(T item)
        {
            lock (_list)
            {
                _list.Add(item);
            }
        }

        public void Clear()
        {
            lock (_list)
            {
                _list.Clear();
            }
        }

        public int RemoveAll(Predicate<T> match)
        {
            lock (_list)
            {
                return _list.RemoveAll(match);
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            lock (_list)
            {
                // Items added after this call are not seen, and removing items inside a foreach
                // does not throw. LINQ calls such as Count also pay for this copy.
                return new List<T>(_list).GetEnumerator();
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
