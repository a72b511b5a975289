/*
 * Lazily yields each contiguous window of a given length over the backing list, with each window
 * wrapped as a child partition.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using GemBox.Collections;

namespace External.Fixed.StructureRecognition
{
    [DebuggerDisplay("{DebuggerDisplay,nq}")]
    internal abstract partial class Partition<T, P> where P : Partition<T, P>
    {
        [SuppressMessage("Microsoft.Naming", "CA1721:PropertyNamesShouldNotMatchGetMethods", MessageId = "Xceed.Words.NET.Partition`1.Segments", Justification = "Public API.")]
        public IEnumerable<P> Segments(int count)
        {
            // For example, Count 5 and count 2 give window starts 0 through 3, and a count above
            // Count yields nothing; adding Offset turns each start into an absolute position.
            for (int i = 0; (i + count) <= _concreteList.Count; i++)
                yield return CreateChildPartition(_concreteList.Offset + i, count);
        }
    }
}
