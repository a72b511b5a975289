/*
 * Provides one shared selector per key and value type pair that returns the Value of a
 * KeyValuePair.
 */
using System;
using System.Collections.Generic;

internal static class KeyValueSelectors {
    [Serializable]
    private sealed class ValueSelector<TKey, TValue> where TValue : IComparable<TValue> {
        /// <summary>
        /// Each closed generic type gets its own Instance, set once by the static constructor.
        /// </summary>
        internal static readonly ValueSelector<TKey, TValue> Instance;

        static ValueSelector() {
            Instance = new ValueSelector<TKey, TValue>();
        }

        public ValueSelector() { }

        internal TValue SelectValue(KeyValuePair<TKey, TValue> pair) { return pair.Value; }
    }
}
