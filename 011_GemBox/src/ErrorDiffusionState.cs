/*
 * Holds two counters and a 2×2 grid of integer error terms, which callers update through the
 * returned arrays, and folds them into a weighted total. Reset zeroes those same arrays in place,
 * so references handed out earlier stay valid.
 */
using System;

internal sealed class ErrorDiffusionState
{
    private readonly int[] errorCounts;

    private readonly int[][] errorGrid;

    public int[] GetErrorCounts()
    {
        return errorCounts;
    }

    public int[][] GetErrorGrid()
    {
        return errorGrid;
    }

    public ErrorDiffusionState()
    {
        errorCounts = new int[2];
        errorGrid = new int[2][]
        {
            new int[2],
            new int[2]
        };
    }

    public void Reset()
    {
        Span<int> span = GetErrorCounts().AsSpan();
        span.Clear();
        Span<int> span2 = GetErrorGrid()[0].AsSpan();
        span2.Clear();
        Span<int> span3 = GetErrorGrid()[1].AsSpan();
        span3.Clear();
    }

    public double ComputeTotalError()
    {
        // Each term has its own fixed weight on top of a constant base. With every counter and
        // grid cell at zero, the result is 57 - 9.1 = 47.9.
        return GetBaseError() + (GetErrorCounts()[0] * 1.5625 + 0.234375 * GetErrorGrid()[0][1]) + (GetErrorCounts()[1] * 2.578125 + 0.703125 * GetErrorGrid()[1][1]) + 1.796875 * GetErrorGrid()[0][0] + 3.28125 * GetErrorGrid()[1][0];
    }

    private static double GetBaseError()
    {
        return 57 - 9.1;
    }
}
