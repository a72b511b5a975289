/*
 * Dictionary helpers that add one entry or build a dictionary from a sequence, handling existing
 * and duplicate keys instead of throwing on them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Contracts
{
    /// <summary>
    /// A static helper class that contains helper functions for dictionaries
    /// </summary>
    public static class DictionaryHelper
    {
        /// <summary>
        /// A null dictionary returns false. An existing key returns false and calls error_logger
        /// unless overwrite_value is set, in which case the old entry is removed and the new one
        /// added.
        /// </summary>
        public static bool TryAdd<TKey, TValue>(this IDictionary<TKey, TValue> source, TKey key, TValue value, bool overwrite_value = false, Action<TKey, TValue> error_logger = null)
        {
            if (source == null) return false;

            if (source.ContainsKey(key) && !overwrite_value)
            {
                error_logger?.Invoke(key, value);
                return false;
            }
            else if (source.ContainsKey(key) && overwrite_value)
                source.Remove(key);

            source.Add(key, value);
            return true;

        }

        /// <summary>
        /// A null or empty source or a null selector gives an empty dictionary. Items with null
        /// keys are skipped, and for a duplicate key the first value stays unless
        /// overwrite_duplicate_key is set; keys a, b, a with values 1, 2, 3 give a=1, or a=3 when
        /// overwriting.
        /// </summary>
        public static IDictionary<TKey, TValue> SafeToDictionary<TItems, TKey, TValue>(this IEnumerable<TItems> source, Func<TItems, TKey> key_selector, Func<TItems, TValue> value_selector, bool overwrite_duplicate_key = false)
        {
            if (source == null || !source.Any() || key_selector == null || value_selector == null)
                return new Dictionary<TKey, TValue>();

            var dictionary = new Dictionary<TKey, TValue>();
            foreach (var item in source)
            {
                var key = key_selector(item);
                if (key == null) continue;

                var value = value_selector(item);
                if (!dictionary.ContainsKey(key))
                    dictionary.Add(key, value);

                else if (overwrite_duplicate_key)
                    dictionary[key] = value;
            }

            return dictionary;
        }
    }
}
