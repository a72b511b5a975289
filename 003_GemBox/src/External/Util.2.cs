using System.Collections;
using System.Collections.Generic;

namespace External
{
    internal static class Util
    {
        /// <summary>Casts each element of the IEnumerable to the specified type.</summary>
        public static IEnumerable<T> Cast<T>(this IEnumerable items)
        {
            foreach (object item in items)
            {
                yield return (T)item;
            }
        }
    }
}
