/// <summary>
/// Immutable border value of style, width, color and inset, with helpers that derive the width and
/// color a border actually shows. Equality is exact on all four fields, and the hash combines the
/// same four. CompareTo orders borders by width times gdq.bcrm of the style, then by a fixed style
/// rank from Double (8) down to Empty (-1), then by effective color. A style missing from that rank
/// table throws NotSupportedException once the scaled widths tie.
/// </summary>
internal struct BorderSpec : System.IEquatable<BorderSpec>, System.IComparable<BorderSpec> {

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly gkw style;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly double width;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly Brush4 color;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly double inset;

    public BorderSpec(gkw style, double width, Brush4 color, double inset) {
        this.style = style;
        this.width = width;
        this.color = color;
        this.inset = inset;
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly BorderSpec
        Default = new BorderSpec(gkw.None, 0, Brush4.jei, 0);

    /// <summary>
    /// Zero-initialized, so its style is default(gkw), which IsDrawn rejects, rather than the None
    /// that Default uses.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly BorderSpec
        Blank;

    public gkw GetStyle() {
        return this.style;
    }

    public double GetWidth() {
        return this.width;
    }

    public Brush4 GetColor() {
        return this.color;
    }

    public double GetInset() {
        return this.inset;
    }

    public bool
        IsEmpty()
    {
        return this.style == gkw.Empty;
    }

    public bool
        IsVisible()
    {
        return gdq.bcrn(this.style);
    }

    public double GetDisplayWidth() {
        // Empty measures 0 and a set width is returned as is; a zero width becomes a 0.5 hairline
        // unless the style is None and color.jep() is true.
        if (!IsEmpty()) {
            if (this.width == 0) {
                if (!this.color.jep() || this.style != gkw.None)
                    return 0.5;
                return 0;
            } else
                return this.width;
        } else
            return 0;
    }

    public double GetScaledWidth() {
        return this.width * gdq.bcrm(this.style);
    }

    public double GetRenderedWidth() {
        // Applies the style factor to the display width, so a zero-width hairline still yields 0.5
        // times that factor.
        return GetDisplayWidth() * gdq.bcrm(this.style);
    }

    public Brush4
        GetEffectiveColor()
    {
        // Empty borders, and colors for which jep() is true, fall back to PresetColors.ahys.
        if (!IsEmpty() && !GetColor().jep())
            return this.color;
        return PresetColors.ahys;
    }

    public bool IsDrawn() {
        // Checks the stored width, so the 0.5 hairline from GetDisplayWidth does not make a border
        // count as drawn.
        return GetStyle() != default(gkw) && GetStyle() != gkw.None && GetWidth() != 0;
    }

    public bool Equals(BorderSpec other) {
        if (this.style == other.style
            && this.width == other.width
            && this.color == other.color
            && this.inset == other.inset)
            return true;
        return false;
    }

    public override bool Equals(object obj) {
        if (obj is BorderSpec) {
            BorderSpec other = (BorderSpec)obj;
            return Equals(other);
        }
        return false;
    }

    public override int GetHashCode() {
        return System.HashCode.Combine<int, int, int, int>(
            (int)this.style,
            this.width.GetHashCode(),
            this.color.GetHashCode(),
            this.inset.GetHashCode()
        );
    }

    public override string
        ToString()
    {
        // Empty prints as an empty string and None as one fixed text; other styles are formatted
        // with the invariant culture, so decimals do not follow the current locale.
        if (!IsEmpty())
            if (this.style == gkw.None)
                return ResourceStrings.ResolveString(1898334462);
            else
                return string.Format(
                     (System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture,
                     ResourceStrings.ResolveString(1898334412),
                     this.style,
                     this.width,
                     this.color
                );
        return string.Empty;
    }

    private int GetStyleRank() {
        switch (this.style) {
        case gkw.Double:
            return 8;
        case gkw.ThinThickSmallGap:
        case gkw.ThickThinSmallGap:
        case gkw.ThinThickMediumGap:
        case gkw.ThickThinMediumGap:
        case gkw.ThinThickLargeGap:
        case gkw.ThickThinLargeGap:
            return 7;
        case gkw.Single:
            return 6;
        case gkw.DashSmallGap:
            return 5;
        case gkw.DashLargeGap:
            return 4;
        case gkw.DashDot:
            return 3;
        case gkw.DashDotDot:
            return 2;
        case gkw.Dot:
            return 1;
        case gkw.None:
            return 0;
        case gkw.Empty:
            return -1;
        default:
            throw new System.NotSupportedException(ResourceStrings.ResolveString(1898334449));
        }
    }

    public int CompareTo(BorderSpec other) {
        // Example: scaled widths 1.5 and 1.0 return 1 at once; equal scaled widths fall through to
        // the rank, where Double against Single gives 8 - 6 > 0 and so 1.
        double num1 = this.GetScaledWidth() - other.GetScaledWidth();
        if (num1 > 0)
            return 1;
        if (num1 < 0)
            return -1;
        int num2 = this.GetStyleRank() - other.GetStyleRank();
        if (num2 > 0)
            return 1;
        if (num2 < 0)
            return -1;
        return this.GetEffectiveColor().jfd(other.GetEffectiveColor());
    }
}
