/*
 * Keeps values by key and in insertion order at once; every change writes to both collections, and
 * GetByKey returns default(V) for a missing key.
 */
using System.Collections.Generic;

namespace VZOfficeSDK
{
    public class DictonaryList<K, V>
    {
        private Dictionary<K, V> dict = new Dictionary<K, V>();
        private List<V> list = new List<V>();

        public void Add(K k, V v)
        {
            dict.Add(k, v);
            list.Add(v);
        }

        public void Remove(K k)
        {
            if (dict.ContainsKey(k))
            {
                V v = dict[k];
                dict.Remove(k);
                // List.Remove drops the first equal value, so a value stored under two keys loses
                // its earliest list entry.
                list.Remove(v);
            }
        }

        public V GetByKey(K k)
        {
            if (dict.ContainsKey(k))
            {
                return dict[k];
            }
            return default(V);
        }
        public List<V> List
        {
            get
            {
                return list;
            }
        }
    }
}
