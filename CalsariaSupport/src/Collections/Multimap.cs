/*
 * Maps each key to a list of values, creating that list the first time a value is added for the
 * key. Count counts keys, not values.
 */
using System.Collections.Generic;

namespace Calsaria.Support.Collections
{
    class Multimap<T, V>
    {
        private IDictionary<T, IList<V>> multiMap = new Dictionary<T, IList<V>>();

        public void Add(T t, V value)
        {
            IList<V> list;
            if (multiMap.TryGetValue(t, out list))
            {
                list.Add(value);
            }
            else
            {
                list = new List<V>();
                list.Add(value);
                multiMap.Add(t, list);
            }
        }

        public IEnumerable<T> Keys
        { get{ return multiMap.Keys; } }

        public IEnumerable<IList<V>> Values
        { get { return multiMap.Values; } }

        public int Count
        { get { return multiMap.Count; } }

        /// <summary>
        /// A missing key yields a new empty list that is not stored, so adding to it leaves the map
        /// unchanged; only Add creates an entry.
        /// </summary>
        public IList<V> this[T index]
        {
            get
            {
                IList<V> vList;
                if (multiMap.TryGetValue(index, out vList))
                {
                    return vList;
                }
                else
                {
                    vList = new List<V>();
                    return vList;
                }
            }
        }
    }
}
