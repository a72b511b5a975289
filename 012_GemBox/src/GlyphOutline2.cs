/*
 * Stores a scan buffer plus a pruned piecewise-linear curve built from paired index/value samples,
 * starting at the origin. Initialize drops samples whose value falls or stays flat, and any kept
 * point whose following segment is not less steep. It then records each kept point's value and
 * incoming slope. Pruned samples are marked by negating their entry in the caller's indices array,
 * which stays modified afterwards.
 */
using System;

internal sealed class GlyphOutline2 : ScanInfo
{
    public CurveSegment Data2;

    public int Length;

    public int ValidCount;

    public int[] SignedIndices;

    public double[] Values;

    public float[] Slopes;

    public int[] SlopeIndices;

    public bool[] Mask;

    public int Depth2;

    public int Rank;

    public GlyphOutline2()
    {
    }

    public GlyphOutline2(int width, int height, int depth, byte[] bits, int[] indices, double[] values, bool[] srcSegs, int nSpanSize, bool shouldBeBigEnd)
        : base(width, height, depth, bits)
    {
        Initialize(indices, values, srcSegs, nSpanSize, shouldBeBigEnd);
    }

    /// <summary>
    /// indices[i] is the run and values[i] the height of sample i; only the first nSpanSize entries
    /// are read.
    /// </summary>
    public void Initialize(int[] indices, double[] values, bool[] srcSegs, int nSpanSize, bool shouldBeBigEnd)
    {
        int start = 0;
        while (start < nSpanSize && indices[start] <= 0)
        {
            start++;
        }

        int validCount = nSpanSize - start;
        float previousSlope = 0f;
        bool restart = true;
        // Discarding an earlier point changes the slopes after it, so scanning restarts until a
        // pass discards nothing. Example: indices 1,2,3 with values 2,3,5 give slopes 2, 1, 2; the
        // last is not below 1, so index 2 is negated and the rescan keeps 1 and 3 with slopes 2
        // and 1.5.
        while (restart)
        {
            restart = false;
            int previous = -1;
            for (int i = start; i < nSpanSize; i++)
            {
                if (indices[i] < 0)
                {
                    continue;
                }

                int span;
                double rise;
                if (previous >= 0)
                {
                    span = indices[i] - indices[previous];
                    rise = values[i] - values[previous];
                }
                else
                {
                    span = indices[i];
                    rise = values[i];
                }

                // A sample whose value drops, or stays flat across a positive run, is dropped
                // itself without a restart.
                if (rise < 0.0 || (rise == 0.0 && span > 0))
                {
                    indices[i] = -indices[i];
                    validCount--;
                }
                else
                {
                    float slope = (float)(rise / span);
                    // A non-positive run, or a segment at least as steep as the previous one,
                    // makes the previous kept point redundant.
                    if (previous >= 0 && (span <= 0 || slope >= previousSlope))
                    {
                        indices[previous] = -indices[previous];
                        validCount--;
                        restart = true;
                        break;
                    }

                    previousSlope = slope;
                    previous = i;
                }
            }
        }

        // With shouldBeBigEnd the final sample is kept even if it was pruned, and it is added back
        // to the count.
        if (shouldBeBigEnd && nSpanSize > 0 && indices[nSpanSize - 1] < 0)
        {
            indices[nSpanSize - 1] = -indices[nSpanSize - 1];
            validCount++;
        }

        Length = nSpanSize;
        ValidCount = validCount;
        SignedIndices = new int[nSpanSize];
        Values = new double[nSpanSize];
        Slopes = new float[validCount];
        SlopeIndices = new int[validCount];
        if (srcSegs != null)
        {
            Mask = new bool[nSpanSize];
            Array.Copy(srcSegs, 0, Mask, 0, nSpanSize);
        }
        else
        {
            Mask = null;
        }

        // Second pass: kept samples get their value and the slope from the preceding kept sample
        // or the origin; pruned ones get -1 in Values and a positive magnitude in SignedIndices.
        Array.Copy(indices, 0, SignedIndices, 0, nSpanSize);
        int last = -1;
        int slopeCount = 0;
        for (int i = start; i < nSpanSize; i++)
        {
            if (indices[i] > 0)
            {
                Values[i] = values[i];
                if (last < 0)
                {
                    Slopes[slopeCount] = (float)(values[i] / indices[i]);
                }
                else
                {
                    Slopes[slopeCount] = (float)((values[i] - values[last]) / (indices[i] - indices[last]));
                }

                SlopeIndices[slopeCount] = i;
                slopeCount++;
                last = i;
            }
            else
            {
                Values[i] = -1.0;
                SignedIndices[i] = -SignedIndices[i];
            }
        }
    }

    public override string ToString()
    {
        return base.ToString() + StringResources.GetString(1104407593) + ValidCount.ToString() + StringResources.GetString(1104407642) + Length.ToString() + StringResources.GetString(1104407671) + Depth2.ToString() + StringResources.GetString(1104407663) + Rank.ToString() + StringResources.GetString(1104407951) + Data2.abnk.ToString();
    }
}
