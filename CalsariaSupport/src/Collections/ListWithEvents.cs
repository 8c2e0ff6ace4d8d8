/*
 * Extends List<T> so that each element added or removed through this type raises NodeAdded or
 * NodeRemoved, one event per element, carrying only the value and never its index. Each hiding
 * method performs the base operation first and raises events afterwards, so a call the base
 * rejects changes nothing and raises nothing. Calls made through a List<T> or IList<T> reference
 * bypass these new methods and raise no events.
 */
using System;
using System.Collections.Generic;

namespace Calsaria.Support.Collections
{
    /// <summary>
    /// Custom Generic List containing Events
    /// </summary>
    public class ListWithEvents<T> : List<T>
    {
        public ListWithEvents() : base() { }
        public ListWithEvents(IEnumerable<T> collection) : base(collection) { }
        public ListWithEvents(int capacity) : base(capacity) { }

        public delegate void ListModifiedHandler(ListWithEvents<T> list, ListModifiedEventArgs eventArgs);
        public event ListModifiedHandler NodeAdded = delegate { };
        public event ListModifiedHandler NodeRemoved = delegate { };

        public class ListModifiedEventArgs : EventArgs
        {
            public T Value { get; private set; }

            public ListModifiedEventArgs(T value)
            {
                Value = value;
            }
        }

        public new void Add(T item)
        {
            base.Add(item);
            FireNodeAddedEvent(item);
        }

        /// <summary>
        /// The input is copied once, so a lazily produced sequence is enumerated a single time and
        /// the events report exactly the items that were inserted.
        /// </summary>
        public new void AddRange(IEnumerable<T> collection)
        {
            List<T> items = new List<T>(collection);
            base.AddRange(items);
            foreach (var item in items)
            {
                FireNodeAddedEvent(item);
            }
        }

        /// <summary>
        /// Elements are removed from the end one by one so that each raises NodeRemoved; for [a, b,
        /// c] the events come as c, b, a.
        /// </summary>
        public new void Clear()
        {
            while (Count > 0)
            {
                T lastItem = this[Count - 1];
                base.RemoveAt(Count - 1);
                FireNodeRemovedEvent(lastItem);
            }
        }

        public new void Insert(int index, T item)
        {
            base.Insert(index, item);
            FireNodeAddedEvent(item);
        }

        public new void InsertRange(int index, IEnumerable<T> collection)
        {
            List<T> items = new List<T>(collection);
            base.InsertRange(index, items);

            foreach (var item in items)
            {
                FireNodeAddedEvent(item);
            }
        }

        /// <summary>
        /// The event carries the argument, not the stored element it matched.
        /// </summary>
        public new bool Remove(T item)
        {
            if (base.Remove(item))
            {
                FireNodeRemovedEvent(item);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Matching items are collected before removal so they can be reported afterwards; match is
        /// therefore called twice per element, once by FindAll and once by the base RemoveAll.
        /// </summary>
        public new int RemoveAll(Predicate<T> match)
        {
            List<T> list = this.FindAll(match);
            int ret = base.RemoveAll(match);

            foreach (var val in list)
            {
                FireNodeRemovedEvent(val);
            }

            return ret;
        }

        public new void RemoveAt(int index)
        {
            // The item is read first so it can be reported; an out-of-range index throws here,
            // before the list changes.
            T item = this[index];
            base.RemoveAt(index);
            FireNodeRemovedEvent(item);
        }

        public new void RemoveRange(int index, int count)
        {
            List<T> list = this.GetRange(index, count);
            base.RemoveRange(index, count);

            foreach (var item in list)
            {
                FireNodeRemovedEvent(item);
            }
        }

        private void FireNodeAddedEvent(T value)
        {
            ListModifiedHandler handler = NodeAdded;
            if (handler != null)
            {
                handler(this, new ListModifiedEventArgs(value));
            }
        }

        private void FireNodeRemovedEvent(T value)
        {
            ListModifiedHandler handler = NodeRemoved;
            if (handler != null)
            {
                handler(this, new ListModifiedEventArgs(value));
            }
        }

    }
}
