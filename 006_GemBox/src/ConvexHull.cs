/*
 * Reduces a sequence of cumulative points (first[k], val[k]) to a chain that starts at the origin
 * and whose segment slopes strictly decrease, then stores the result in the public arrays. Create
 * marks each dropped point by negating its entry in first. Whenever it has to drop an earlier kept
 * point, it rescans from the start. It then fills Indices, Values, Slopes and SlopeIndices from
 * those marks. The caller's first array stays modified: dropped entries are still negated after
 * Create returns.
 */
using System;

internal sealed class ConvexHull : GeometryBase
{
    public SubdivisionNode Source;
    public int PointCount;
    /// <summary>
    /// Number of kept points, which is also the length of Slopes and SlopeIndices.
    /// </summary>
    public int HullCount;
    /// <summary>
    /// Copy of first in which every entry from the first positive one onward is positive again;
    /// Values, not the sign, tells kept from dropped.
    /// </summary>
    public int[] Indices;
    /// <summary>
    /// val[k] for kept points and -1 for dropped ones; entries before the first positive index stay
    /// 0.
    /// </summary>
    public double[] Values;
    /// <summary>
    /// Slope into each kept point from the previous kept point, or from the origin for the first
    /// one, in kept order.
    /// </summary>
    public float[] Slopes;
    /// <summary>
    /// Input position of each kept point, matching Slopes entry for entry.
    /// </summary>
    public int[] SlopeIndices;
    public bool[] Flags;
    public int StartOffset;
    public int EndOffset;

    public ConvexHull()
    {
    }

    /// <summary>
    /// Passes length, offset, count and func to the base, then builds the hull from the remaining
    /// arguments.
    /// </summary>
    public ConvexHull(int length, int offset, int count, byte[] func, int[] first, double[] val, bool[] azier, int np, bool addpoint)
        : base(length, offset, count, func)
    {
        this.Create(first, val, azier, np, addpoint);
    }

    public void Create(int[] first, double[] val, bool[] azier, int np, bool addpoint)
    {
        int i, j, k, lasta, leng;
        double lastb;
        float slope;
        float lastSlope = 0f;
        int diff;

        // Skips leading non-positive entries, so i is the index of the first positive one, or np
        // if there is none.
        for (i = 0; i < np && first[i] <= 0; i++)
        {
        }

        // Starts as the number of candidate points and drops by one for each point marked.
        diff = np - i;

        // Dropping an earlier kept point changes the segment into every later point, so the whole
        // scan starts again from i.
        bool restart = true;
        while (restart)
        {
            restart = false;
            // -1 means segments are measured from the origin.
            lasta = -1;

            for (j = i; j < np && !restart; j++)
            {
                // Negative entries were dropped in an earlier pass and are skipped.
                if (first[j] >= 0)
                {
                    if (lasta >= 0)
                    {
                        leng = first[j] - first[lasta];
                        lastb = val[j] - val[lasta];
                    }
                    else
                    {
                        leng = first[j];
                        lastb = val[j];
                    }

                    // A point with no gain (a falling value, or a flat value over a positive
                    // length) is dropped without touching the chain.
                    if (lastb < 0 || lastb == 0 && leng > 0)
                    {
                        first[j] = -first[j];
                        diff--;
                    }
                    else
                    {
                        slope = (float)(lastb / leng);
                        // Example: first {1,2,3}, val {4,6,9}. The slopes are 4, then 2, then 3.
                        // Because 3 >= 2, index 1 is dropped. The rescan keeps 0 and 2 with slopes
                        // 4 and 2.5.
                        if (lasta >= 0 && (leng <= 0 || slope >= lastSlope))
                        {
                            first[lasta] = -first[lasta];
                            diff--;
                            // lastSlope is not reset here, but lasta = -1 makes the first kept
                            // point of the rescan set it without a comparison.
                            restart = true;
                        }
                        else
                        {
                            lastSlope = slope;
                            lasta = j;
                        }
                    }
                }
            }
        }

        // With addpoint, the final point is kept even if it was dropped, so its slope need not be
        // lower than the one before.
        if (addpoint && np > 0 && first[np - 1] < 0)
        {
            first[np - 1] = -first[np - 1];
            diff++;
        }

        this.PointCount = np;
        this.HullCount = diff;
        this.Indices = new int[np];
        this.Values = new double[np];
        this.Slopes = new float[diff];
        this.SlopeIndices = new int[diff];

        // azier must hold at least np entries; Flags stays null when none is given.
        if (azier != null)
        {
            this.Flags = new bool[np];
            System.Array.Copy(azier, 0, this.Flags, 0, np);
        }
        else
            this.Flags = null;

        System.Array.Copy(first, 0, this.Indices, 0, np);

        lasta = -1;
        j = 0;
        // Second pass recomputes the slopes over kept points only, so j ends equal to HullCount.
        for (k = i; k < np; k++)
        {
            if (first[k] > 0)
            {
                this.Values[k] = val[k];
                if (lasta < 0)
                    this.Slopes[j] = (float)(val[k] / first[k]);
                else
                    this.Slopes[j] = (float)((val[k] - val[lasta]) / (first[k] - first[lasta]));

                this.SlopeIndices[j] = k;
                ++j;
                lasta = k;
            }
            else
            {
                this.Values[k] = -1;
                this.Indices[k] = -this.Indices[k];
            }
        }
    }

    /// <summary>
    /// Source must be set before this is called; the resource strings separate the appended values.
    /// </summary>
    public override string ToString()
    {
        return base.ToString()
            + ResourceStrings.GetString(-1865196720) + this.HullCount.ToString()
            + ResourceStrings.GetString(-1865196723) + this.PointCount.ToString()
            + ResourceStrings.GetString(-1865196614) + this.StartOffset.ToString()
            + ResourceStrings.GetString(-1865196654) + this.EndOffset.ToString()
            + ResourceStrings.GetString(-1865196558) + this.Source.bbmn.ToString();
    }
}
