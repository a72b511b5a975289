/*
 * Describes a horizontal position as either a numeric offset or one of five alignments, built only
 * through implicit conversions from double or BorderSide2. An offset carries alignment Undefined
 * and an alignment carries offset 0, so GetAlignment tells which form is held; e.g. 12.5 becomes
 * Undefined with offset 12.5.
 */
using System;
using System.Diagnostics;

internal struct HorizontalPosition2
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly BorderSide2 alignment;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly double offset;

    private HorizontalPosition2(double offset)
    {
        this.alignment = BorderSide2.Undefined;
        this.offset = offset;
    }

    private HorizontalPosition2(BorderSide2 alignment)
    {
        // Undefined is let through so it can stand for no alignment; any other BorderSide2 value
        // outside the five listed throws ArgumentException.
        if (alignment != BorderSide2.Undefined && !IsValidAlignment(alignment))
            throw new ArgumentException(ResourceStrings.GetString(-1865414474));

        this.alignment = alignment;
        this.offset = 0.0;
    }

    static bool IsValidAlignment(BorderSide2 alignment)
    {
        switch (alignment)
        {
            case BorderSide2.Left:
            case BorderSide2.Center:
            case BorderSide2.Right:
            case BorderSide2.Inside:
            case BorderSide2.Outside:
                return true;
        }

        return false;
    }

    public double GetOffset()
    {
        return this.offset;
    }

    public BorderSide2 GetAlignment()
    {
        return this.alignment;
    }

    public static implicit operator HorizontalPosition2(BorderSide2 value)
    {
        return new HorizontalPosition2(value);
    }

    public static implicit operator HorizontalPosition2(double value)
    {
        return new HorizontalPosition2(value);
    }
}
