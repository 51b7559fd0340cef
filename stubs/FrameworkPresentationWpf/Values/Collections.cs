// Stand-in for the UI framework's observable collections and MRU cache (Keysight.XFramework.Common).
namespace Keysight.XFramework.Common
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;

    public class ObservableCollectionEx<T> : ObservableCollection<T>
    {
    }

    // An observable collection that takes many items with one Reset notification.
    public class RangeObservableCollection<T> : ObservableCollection<T>
    {
        public void AddRange(IEnumerable<T> items)
        {
            CheckReentrancy();
            foreach (T item in items)
            {
                Items.Add(item);
            }
            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }

    // Keeps at most depth items, the most recently added first; an item pushed out (or cleared)
    // is handed to the removed action. Taking an item out with GetAndDecache does not call it.
    public class LimitedDepthMruCache<T> : IEnumerable<T>
    {
        private readonly int m_depth;
        private readonly Action<T> m_removed;
        private readonly LinkedList<T> m_items = new LinkedList<T>();

        public LimitedDepthMruCache(int depth, Action<T> removed)
        {
            m_depth = depth;
            m_removed = removed;
        }

        public void Add(T item)
        {
            m_items.Remove(item);
            m_items.AddFirst(item);
            while (m_items.Count > m_depth)
            {
                T last = m_items.Last.Value;
                m_items.RemoveLast();
                Removed(last);
            }
        }

        // Takes out and returns the most recent item that matches, or default(T).
        public T GetAndDecache(Func<T, bool> match)
        {
            for (LinkedListNode<T> node = m_items.First; node != null; node = node.Next)
            {
                if (match(node.Value))
                {
                    m_items.Remove(node);
                    return node.Value;
                }
            }
            return default(T);
        }

        public void Clear()
        {
            List<T> items = m_items.ToList();
            m_items.Clear();
            items.ForEach(Removed);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return m_items.ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private void Removed(T item)
        {
            if (m_removed != null)
            {
                m_removed(item);
            }
        }
    }
}
