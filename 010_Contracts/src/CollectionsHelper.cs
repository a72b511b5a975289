using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Contracts
{
    /// <summary>
    /// A static helper class that contains helper functions for collections 
    /// </summary>
    public static class CollectionsHelper
    {
        /// <summary>
        /// Any() may start enumerating the source, which matters for one-shot sequences.
        /// </summary>
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> source)
        {
            if (source == null)
                return true;
            return !source.Any();
        }

        public static bool IsNotNullOrEmpty<T>(this IEnumerable<T> source)
        {
            return !source.IsNullOrEmpty();
        }
    }
}
