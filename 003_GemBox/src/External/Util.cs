/*
 * Lazily casts each item of a non-generic sequence to T0, so a wrongly typed item throws only when
 * enumeration reaches it.
 */
using System.Collections;
using System.Collections.Generic;

namespace External
{
    internal static class Util
    {
        public static IEnumerable<T0> Cast<T0>(IEnumerable source)
        {
            foreach (object item in source)
                yield return (T0)item;
        }
    }
}
