/// <summary>
/// Immutable border description holding style, weight, color and gap, with value equality and an
/// ordering. The ordering compares scaled weight (the stored weight times the registry's factor for
/// the style), then a fixed style rank, then effective color, so a heavier or higher-ranked line
/// sorts greater. Default is the all-zero struct, while NoBorder is built explicitly from
/// BorderKind.None and ColorValue2.Empty.
/// </summary>
internal struct BorderLine : System.IEquatable<BorderLine>, System.IComparable<BorderLine> {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly BorderLine Default;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly BorderKind style;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly double weight;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ColorValue2 color;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly double gap;
    public BorderLine(BorderKind style, double weight, ColorValue2 color, double gap) {
        this.style = style;
        this.weight = weight;
        this.color = color;
        this.gap = gap;
    }
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly BorderLine NoBorder = new BorderLine(BorderKind.None, 0d, ColorValue2.Empty, 0d);
    public BorderKind GetStyle() {
        return style;
    }
    public double GetWeight() {
        return weight;
    }
    public ColorValue2 GetColor() {
        return color;
    }
    public double GetGap() {
        return gap;
    }
    public bool IsEmpty() {
        return style == BorderKind.Empty;
    }
    public bool IsDrawn() {
        return BorderStyleRegistry.IsDrawnStyle(style);
    }
    /// <summary>
    /// Gives a width even when the stored weight is 0: a line with a color, or with a style other
    /// than None, gets 0.5. Empty style always gives 0, even if a weight is set. Single at weight 0
    /// gives 0.5, and any non-empty style at weight 1.5 gives 1.5.
    /// </summary>
    public double GetEffectiveWidth() {
        if (!IsEmpty()) {
            if (weight != 0d) {
                return weight;
            }
            if (!color.IsEmpty() || style != BorderKind.None) {
                return 0.5;
            }
        }
        return 0d;
    }
    public double GetScaledWeight() {
        return weight * BorderStyleRegistry.GetWidthFactor(style);
    }
    /// <summary>
    /// Unlike GetScaledWeight, this starts from the effective width, so a colored or styled line at
    /// weight 0 still yields 0.5 times the style factor.
    /// </summary>
    public double GetRenderWidth() {
        return GetEffectiveWidth() * BorderStyleRegistry.GetWidthFactor(style);
    }
    public ColorValue2 GetEffectiveColor() {
        if (IsEmpty() || GetColor().IsEmpty()) {
            return PenColor.DefaultColor;
        }
        return GetColor();
    }
    /// <summary>
    /// Stricter than GetEffectiveWidth: a zero stored weight makes the line invisible even though
    /// its effective width is 0.5, and both default(BorderKind) and None are excluded.
    /// </summary>
    public bool IsVisible() {
        return GetStyle() != default(BorderKind) && GetStyle() != BorderKind.None && !(GetWeight() == 0d);
    }
    public bool Equals(BorderLine other) {
        // Compares raw fields, so two lines with the same effective width but different stored
        // weights are unequal.
        return style == other.style && weight == other.weight && color == other.color && gap == other.gap;
    }
    public override bool Equals(object obj) {
        if (obj is BorderLine) {
            BorderLine other = (BorderLine)obj;
            return Equals(other);
        }
        return false;
    }
    public override int GetHashCode() {
        // Hashes the same four fields that Equals compares, so equal lines hash alike.
        return HashCombiner.Combine<int, int, int, int>((int)style, weight.GetHashCode(), color.GetHashCode(), gap.GetHashCode());
    }
    public override string ToString() {
        // Empty yields an empty string and None yields a fixed resource text. Other styles format
        // style, weight and color with invariant culture, and gap is left out.
        if (!IsEmpty()) {
            if (style != BorderKind.None) {
                return string.Format((System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865414102), (object)style, (object)weight, (object)color);
            }
            return ResourceStrings.GetString(-1865414120);
        }
        return string.Empty;
    }
    /// <summary>
    /// Tie-break rank for CompareTo: Double is highest, the six thin/thick variants share 7, and
    /// the scale runs down to None at 0 and Empty at -1. Any other style throws
    /// NotSupportedException.
    /// </summary>
    private int GetStyleRank() {
        switch (style) {
        case BorderKind.Double:
            return 8;
        case BorderKind.ThinThickSmallGap:
        case BorderKind.ThickThinSmallGap:
        case BorderKind.ThinThickMediumGap:
        case BorderKind.ThickThinMediumGap:
        case BorderKind.ThinThickLargeGap:
        case BorderKind.ThickThinLargeGap:
            return 7;
        case BorderKind.Single:
            return 6;
        case BorderKind.DashSmallGap:
            return 5;
        case BorderKind.DashLargeGap:
            return 4;
        case BorderKind.DashDot:
            return 3;
        case BorderKind.DashDotDot:
            return 2;
        case BorderKind.Dot:
            return 1;
        case BorderKind.None:
            return 0;
        case BorderKind.Empty:
            return -1;
        default:
            throw new System.NotSupportedException(ResourceStrings.GetString(-1865414131));
        }
    }
    public int CompareTo(BorderLine other) {
        // Uses the stored weight, so a weight-0 line compares as 0 whatever its effective width.
        // The rank is consulted only on equal scaled weights, so an unranked style throws only
        // then; at equal weights Double (8) beats Dot (1).
        double weightDifference = GetScaledWeight() - other.GetScaledWeight();
        if (weightDifference > 0d) {
            return 1;
        }
        if (weightDifference < 0d) {
            return -1;
        }
        int rankDifference = GetStyleRank() - other.GetStyleRank();
        if (rankDifference > 0) {
            return 1;
        }
        if (rankDifference < 0) {
            return -1;
        }
        // Final tie-break on effective colors, so an empty color compares as
        // PenColor.DefaultColor.
        return GetEffectiveColor().CompareTo(other.GetEffectiveColor());
    }
}
