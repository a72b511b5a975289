/*
 * Keeps two small count tables and turns them into a weighted score: a fixed base plus each count
 * times its own constant weight. The getters return the live arrays, so callers fill counts
 * through them, and ResetCounts zeroes them in place.
 */
using System;

internal sealed class WeightedScorer
{
    private readonly int[] baseCounts;

    private readonly int[][] bucketCounts;

    public WeightedScorer()
    {
        baseCounts = new int[2];
        bucketCounts = new int[2][];
        // Both bucket rows must exist before ResetCounts or ComputeScore index them.
        GetBucketCounts()[0] = new int[2];
        GetBucketCounts()[1] = new int[2];
    }

    public int[] GetBaseCounts()
    {
        return baseCounts;
    }

    public int[][] GetBucketCounts()
    {
        return bucketCounts;
    }

    public void ResetCounts()
    {
        System.MemoryExtensions.AsSpan(GetBaseCounts()).Clear();
        System.MemoryExtensions.AsSpan(GetBucketCounts()[0]).Clear();
        System.MemoryExtensions.AsSpan(GetBucketCounts()[1]).Clear();
    }

    public double ComputeScore()
    {
        // With all counts zero this returns the base, 47.9; baseCounts[0] = 2 adds 3.125, giving
        // 51.025.
        return GetBaseScore()
            + (GetBaseCounts()[0] * 1.5625 + 0.234375 * GetBucketCounts()[0][1])
            + (GetBaseCounts()[1] * 2.578125 + 0.703125 * GetBucketCounts()[1][1])
            + 1.796875 * GetBucketCounts()[0][0]
            + 3.28125 * GetBucketCounts()[1][0];
    }

    private static double GetBaseScore()
    {
        return 57 - 9.1;
    }
}
