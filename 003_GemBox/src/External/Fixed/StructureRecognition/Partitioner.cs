/*
 * Splits a partition into child partitions of falling size. GetPartitions tries child sizes from
 * the largest allowed down to 1. It stops at the first size that yields any children and keeps the
 * highest-valued ones through OptimizeHorizontalPartitions. The uncovered gaps before, between and
 * after those children are split again by recursion, each with a size limit one below the current
 * size.
 */
using System;
using System.Collections.Generic;

namespace External.Fixed.StructureRecognition
{
    internal static class Partitioner
    {
        public static IEnumerable<P> GetPartitions<P, T>(P input, int partitionsCount)
            where P : Partition<T, P>
        {
            // The input is returned whole when it fits and has a positive value. A single-element
            // input is also returned whole, which ends the recursion.
            if (input.Count <= partitionsCount && (input.Value > 0 || input.Count == 1))
            {
                yield return input;
                yield break;
            }

            // Starting at Count - 1 keeps a child from covering the whole input. For example,
            // Count 5 with partitionsCount 8 tries sizes 4, 3, 2 and 1.
            for (int count = Math.Min(partitionsCount, input.Count - 1); count > 0; count--)
            {
                P previous = null;

                foreach (P partition in OptimizeHorizontalPartitions<P, T>(input.CreateChildPartitions(count), count))
                {
                    // The gap starts where the previous kept partition ends, or at the input's
                    // start before the first one. This relies on the partitions arriving in offset
                    // order.
                    int gapOffset = previous != null ? previous.Offset + previous.Count : input.Offset;
                    int gapCount = partition.Offset - gapOffset;

                    if (gapCount > 0)
                    {
                        foreach (P child in GetPartitions<P, T>(input.CreateChildPartition(gapOffset, gapCount), Math.Min(gapCount, count - 1)))
                            yield return child;
                    }

                    yield return partition;
                    previous = partition;
                }

                if (previous != null)
                {
                    int restOffset = previous.Offset + previous.Count;
                    int restCount = input.Offset + input.Count - restOffset;

                    if (restCount > 0)
                    {
                        foreach (P child in GetPartitions<P, T>(input.CreateChildPartition(restOffset, restCount), Math.Min(restCount, count - 1)))
                            yield return child;
                    }

                    // Once a size produces at least one partition, smaller sizes are not tried.
                    yield break;
                }
            }
        }

        /// <summary>
        /// Greedy selection: it repeatedly takes the highest value above zero, using a 0.01
        /// tolerance. It then blanks the entries within partitionsCount - 1 positions on either
        /// side. For example, with size 3 and the best entry at index 5, indices 3 to 7 are
        /// cleared.
        /// </summary>
        private static IEnumerable<P> OptimizeHorizontalPartitions<P, T>(IEnumerable<P> enumerable, int partitionsCount)
            where P : Partition<T, P>
        {
            if (partitionsCount == 1)
                return enumerable;

            int maxValueIndex;
            double maxValue;
            List<P> partitions = new List<P>(enumerable);
            List<P> optimized = new List<P>();

            do
            {
                maxValueIndex = -1;
                maxValue = 0;

                for (int i = 0; i < partitions.Count; i++)
                {
                    P partition = partitions[i];

                    if (partition != null && DoubleComparer.Compare(partition.Value, maxValue, 0.01) > 0)
                    {
                        maxValueIndex = i;
                        maxValue = partition.Value;
                    }
                }

                if (maxValueIndex >= 0)
                {
                    optimized.Add(partitions[maxValueIndex]);

                    for (int i = Math.Max(maxValueIndex - (partitionsCount - 1), 0), range = Math.Min(partitions.Count - 1, maxValueIndex + (partitionsCount - 1));
                        i <= range; i++)
                    {
                        partitions[i] = null;
                    }
                }
            }
            while (maxValueIndex >= 0);

            // Sorting by offset lets GetPartitions compute gaps from each previous partition's
            // end.
            optimized.Sort((x, y) => x.Offset - y.Offset);
            return optimized;
        }
    }
}
