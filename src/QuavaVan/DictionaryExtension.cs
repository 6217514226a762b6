/*
 * Dictionary extensions that insert a key only if absent or set it unconditionally, returning the
 * same dictionary for chaining.
 */
using System.Collections.Generic;

namespace QuavaVan
{
    public static class DictionaryExtension
    {
        public static Dictionary<TKey, TValue> TryAdd<TKey, TValue>(this Dictionary<TKey, TValue> dict, TKey key, TValue value)
        {
            // An existing key keeps its old value and no exception is thrown.
            if(!dict.ContainsKey(key))
            {
                dict.Add(key, value);
            }
            return dict;
        }

        public static Dictionary<TKey, TValue> AddOrReplace<TKey, TValue>(this Dictionary<TKey, TValue> dict, TKey key, TValue value)
        {
            dict[key] = value;
            return dict;
        }
    }
}
