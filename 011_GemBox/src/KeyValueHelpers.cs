/*
 * A generic helper creates one shared instance per type pair and returns the value half of a
 * key-value pair.
 */
using System;
using System.Collections.Generic;

#nullable disable
#pragma warning disable 1591, 618 // obsolete

internal static partial class KeyValueHelpers
{
    [Serializable]
    private sealed partial class ValueSelector<T0, T1> where T1 : IComparable<T1>
    {
        static ValueSelector()
        {
            // Runs once per closed generic type, so each T0, T1 combination gets its own instance.
            sharedInstance = new ValueSelector<T0, T1>();
        }

        public ValueSelector()
        {
        }

        /// <summary>
        /// Ignores the key.
        /// </summary>
        internal T1 SelectValue(KeyValuePair<T0, T1> pair)
        {
            return pair.Value;
        }
    }
}
