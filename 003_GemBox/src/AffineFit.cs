/*
 * Builds, from two points, a line that gives X as a linear function of Y, keeps the two Y values
 * in Left and Top, and packs a reversed bit, a kind and an order into one flags integer. The
 * constructor centers both points on their midpoint before solving, and Evaluate then maps any Y
 * to its X on that line.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal readonly struct AffineFit
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly float Left;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly float Top;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly float slope;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly float intercept;

    /// <summary>
    /// Bit 0 is the reversed flag, bits 1–2 the kind and bits 3–4 the order; for example 27
    /// (0b11011) reads as reversed, kind 1, order 3.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int flags;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal AffineFit(Point2F p1, Point2F p2, int flags)
    {
        Left = p1.GetY();
        Top = p2.GetY();
        this.flags = flags;

        // dy is zero when both points share a Y value; float division then yields infinity or NaN
        // instead of throwing.
        float dy = p2.GetY() - p1.GetY();
        float centerX = (p1.GetX() + p2.GetX()) * 0.5f;
        float centerY = (p1.GetY() + p2.GetY()) * 0.5f;
        p1.SetX(p1.GetX() - centerX);
        p1.SetY(p1.GetY() - centerY);
        p2.SetX(p2.GetX() - centerX);
        p2.SetY(p2.GetY() - centerY);

        // The slope is dX/dY of the centered points. Example: (0,0) and (2,4) center on (1,2) and
        // become (-1,-2) and (1,2), so slope = 2/4 = 0.5.
        slope = (p2.GetX() - p1.GetX()) / dy;
        // The centered cross product over dy is the intercept in centered coordinates (0 in the
        // example), and adding centerX - slope*centerY = 1 - 1 = 0 shifts it back, so Evaluate(4)
        // returns 2.
        intercept = (p1.GetX() * p2.GetY() - p2.GetX() * p1.GetY()) / dy;
        intercept += centerX - slope * centerY;
    }

    public bool IsReversed()
    {
        return (flags & 0b_0001) == 0b_0001;
    }

    public int GetKind()
    {
        return (flags & 0b_0110) >> 1;
    }

    public int GetOrder()
    {
        return (flags & 0b_1_1000) >> 3;
    }

    public float Evaluate(float val)
    {
        return slope * val + intercept;
    }

    public override string ToString()
    {
        // The handler is sized for 24 literal characters and 7 formatted holes, matching the seven
        // AppendFormatted calls below; the literal labels come from StringTable.
        var sb = new DefaultInterpolatedStringHandler(24, 7);
        sb.AppendLiteral(StringTable.GetLabel(-535606932));
        sb.AppendFormatted(Left);
        sb.AppendLiteral(StringTable.GetLabel(-535606937));
        sb.AppendFormatted(Top);
        sb.AppendLiteral(StringTable.GetLabel(-535607150));
        sb.AppendFormatted(GetKind());
        sb.AppendLiteral(StringTable.GetLabel(-535607155));
        sb.AppendFormatted(GetOrder());
        sb.AppendLiteral(StringTable.GetLabel(-535622646));
        sb.AppendFormatted(IsReversed() ? StringTable.GetLabel(-535607117) : StringTable.GetLabel(-535607112));
        sb.AppendLiteral(StringTable.GetLabel(-535607124));
        sb.AppendFormatted(slope);
        sb.AppendLiteral(StringTable.GetLabel(-535607130));
        sb.AppendFormatted(intercept);
        sb.AppendLiteral(StringTable.GetLabel(-535621368));
        return sb.ToStringAndClear();
    }
}
