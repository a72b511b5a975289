/*
 * Immutable value pairing a LineStyle with a ThresholdKey color, with copy-on-change helpers,
 * equality over both fields and an ordering over the style alone. A border counts as empty only
 * when its style is None and its color is also empty, and IsVisible extends that test to nullable
 * borders.
 */
using System;
using System.Diagnostics;
using GemBox.Spreadsheet;

internal struct CellBorder2 : IEquatable<CellBorder2>, IComparable<CellBorder2>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly LineStyle style;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ThresholdKey color;

    /// <summary>
    /// Ranks styles for CompareTo: a style's position in this list is its weight, from None at 0
    /// through Thin at 6 and Medium at 11 up to DoubleLine at 13.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly ColorPalette<LineStyle> styleOrder = new ColorPalette<LineStyle>
    {
        LineStyle.None,
        LineStyle.Hair,
        LineStyle.DashDotDot,
        LineStyle.DashDot,
        LineStyle.Dotted,
        LineStyle.Dashed,
        LineStyle.Thin,
        LineStyle.MediumDashDotDot,
        LineStyle.SlantDashDot,
        LineStyle.MediumDashDot,
        LineStyle.MediumDashed,
        LineStyle.Medium,
        LineStyle.Thick,
        LineStyle.DoubleLine
    };

    public CellBorder2(LineStyle style, ThresholdKey color)
    {
        this.style = style;
        this.color = color;
    }

    public LineStyle GetStyle()
    {
        return style;
    }

    public ThresholdKey GetColor()
    {
        return color;
    }

    public bool IsEmpty()
    {
        if (style != LineStyle.None)
        {
            return false;
        }
        return color.IsEmpty();
    }

    /// <summary>
    /// A missing border is treated as not visible.
    /// </summary>
    public static bool IsVisible(CellBorder2? border)
    {
        if (!border.HasValue)
        {
            return false;
        }
        return !border.Value.IsEmpty();
    }

    public CellBorder2 WithStyle(LineStyle value)
    {
        return new CellBorder2(value, color);
    }

    public CellBorder2 WithColor(ThresholdKey value)
    {
        return new CellBorder2(style, value);
    }

    /// <summary>
    /// Returns the difference of list positions, so Thin against Medium gives 6 - 11 = -5. Color is
    /// ignored, so two borders with the same style and different colors compare as 0 while Equals
    /// reports them as different.
    /// </summary>
    public int CompareTo(CellBorder2 other)
    {
        int index = styleOrder.IndexOf(style);
        return index - styleOrder.IndexOf(other.style);
    }

    public bool Equals(CellBorder2 other)
    {
        if (style == other.style)
        {
            return color == other.color;
        }
        return false;
    }

    public override bool Equals(object obj)
    {
        if (obj is CellBorder2)
        {
            CellBorder2 other = (CellBorder2)obj;
            return Equals(other);
        }
        return false;
    }

    public override int GetHashCode()
    {
        // Hashes the same two fields that Equals compares, so equal borders get equal hash codes.
        return HashBuilder.Combine((int)style, color.GetHashCode());
    }

    public override string ToString()
    {
        return EqualityHelpers.FormatPairs(new object[] { StringTable.GetLabel(-535400622), style, StringTable.GetLabel(-535361784), color });
    }

    public static bool operator ==(CellBorder2 left, CellBorder2 right)
    {
        return left.Equals(right);
    }

    public static bool operator !=(CellBorder2 left, CellBorder2 right)
    {
        return !(left == right);
    }
}
