/// <summary>
/// Immutable line through two coordinates, stored as slope and intercept so that Evaluate maps a
/// bkcs value to the matching bkcq value. It also keeps the bkcs values of both ends and a packed
/// flags word that three accessors unpack.
/// </summary>
internal readonly struct LineEquation
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly float StartX;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly float EndX;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly float slope;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly float intercept;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int flags;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    internal LineEquation(Coordinate start, Coordinate end, int flags)
    {
        StartX = start.bkcs();
        EndX = end.bkcs();
        this.flags = flags;

        // Both points are centred on their midpoint before dividing, which keeps the cross product
        // in the intercept small; the last step shifts the intercept back. For points with bkcs 0,
        // bkcq 1 and bkcs 2, bkcq 5, the midpoint is (1, 3), the centred slope is 2 and the
        // centred intercept 0. The intercept then becomes 3 - 2·1 = 1, so Evaluate(1) gives 3.
        // Equal bkcs values make delta zero, and float division then yields infinity or NaN rather
        // than an exception.
        float delta = end.bkcs() - start.bkcs();
        float midFirst = (start.bkcq() + end.bkcq()) * 0.5f;
        float midSecond = (start.bkcs() + end.bkcs()) * 0.5f;

        start.bkcr(start.bkcq() - midFirst);
        start.bkct(start.bkcs() - midSecond);
        end.bkcr(end.bkcq() - midFirst);
        end.bkct(end.bkcs() - midSecond);

        slope = (end.bkcq() - start.bkcq()) / delta;
        intercept = (start.bkcq() * end.bkcs() - end.bkcq() * start.bkcs()) / delta;

        intercept += midFirst - slope * midSecond;
    }

    /// <summary>
    /// Bit 0 of flags is the ascending flag, bits 1-2 the segment kind and bits 3-4 the alignment,
    /// so flags 13 give ascending, kind 2 and alignment 1.
    /// </summary>
    public bool IsAscending()
    {
        return (flags & 1) == 1;
    }

    public int GetSegmentKind()
    {
        return (flags & 6) >> 1;
    }

    public int GetAlignment()
    {
        return (flags & 24) >> 3;
    }

    public float Evaluate(float value)
    {
        return slope * value + intercept;
    }

    public override string ToString()
    {
        System.Runtime.CompilerServices.DefaultInterpolatedStringHandler handler = new(24, 7);

        handler.AppendLiteral(ResourceStrings.GetString(-1865257015));
        handler.AppendFormatted<float>(StartX);
        handler.AppendLiteral(ResourceStrings.GetString(-1865257410));
        handler.AppendFormatted<float>(EndX);
        handler.AppendLiteral(ResourceStrings.GetString(-1865257437));
        handler.AppendFormatted<int>(GetSegmentKind());
        handler.AppendLiteral(ResourceStrings.GetString(-1865257432));
        handler.AppendFormatted<int>(GetAlignment());
        handler.AppendLiteral(ResourceStrings.GetString(-1865220374));
        handler.AppendFormatted(IsAscending() ? ResourceStrings.GetString(-1865257470) : ResourceStrings.GetString(-1865257443));
        handler.AppendLiteral(ResourceStrings.GetString(-1865257463));
        handler.AppendFormatted<float>(slope);
        handler.AppendLiteral(ResourceStrings.GetString(-1865257345));
        handler.AppendFormatted<float>(intercept);
        handler.AppendLiteral(ResourceStrings.GetString(-1865221033));

        return handler.ToStringAndClear();
    }
}
