/*
 * An immutable border edge made of a style, a width, a color and a tint, with helpers that work
 * out the width and color actually drawn. Equality compares all four fields exactly. CompareTo
 * orders edges for precedence: first by width times a per-style factor from
 * BorderStyleHelper.aioz, then by a fixed style rank, and last by the effective colors. Empty
 * edges get zero effective width, no text and the lowest rank.
 */
using System;
using System.Diagnostics;
using System.Globalization;

internal struct BorderEdge : IEquatable<BorderEdge>, IComparable<BorderEdge>
{
  /// <summary>
  /// This is the struct's default value: the style is BorderKind's zero value, both doubles are
  /// zero, and the color holds Brush3's default.
  /// </summary>
  [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
  public static readonly BorderEdge unset;

  [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
  private readonly BorderKind style;
  [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
  private readonly double width;
  [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
  private readonly Brush3 color;
  [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
  private readonly double tint;

  [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
  public static readonly BorderEdge noBorder = new BorderEdge(BorderKind.None, 0, Brush3.EmptyColor, 0);

  public BorderEdge(BorderKind style, double width, Brush3 color, double tint)
  {
    this.style = style;
    this.width = width;
    this.color = color;
    this.tint = tint;
  }

  public BorderKind GetStyle()
  {
    return this.style;
  }

  public double GetWidth()
  {
    return this.width;
  }

  public Brush3 GetColor()
  {
    return this.color;
  }

  public double GetTint()
  {
    return this.tint;
  }

  public bool IsEmpty()
  {
    return this.style == BorderKind.Empty;
  }

  public bool HasLineStyle()
  {
    return BorderStyleHelper.aipa(this.style);
  }

  public double GetEffectiveWidth()
  {
    if (this.IsEmpty())
      return 0;

    // Example: a Single edge of width 0 gives 0.5. A None edge of width 0 gives 0 only when
    // color.borj() is true, and 0.5 otherwise.
    if (this.width == 0)
      return this.color.borj() && this.style == BorderKind.None ? 0 : 0.5;

    return this.width;
  }

  public double GetScaledWidth()
  {
    // Scales the stored width. GetRenderedWidth scales the effective width instead, so a
    // zero-width Single edge gives 0 here but 0.5 times the factor there.
    return this.width * BorderStyleHelper.aioz(this.style);
  }

  public double GetRenderedWidth()
  {
    return this.GetEffectiveWidth() * BorderStyleHelper.aioz(this.style);
  }

  public Brush3 GetEffectiveColor()
  {
    return this.IsEmpty() || this.GetColor().borj() ? BorderColor.bzkb : this.GetColor();
  }

  public bool HasLine()
  {
    // This needs a nonzero stored width, so an edge that GetEffectiveWidth draws at the 0.5
    // fallback still reports false.
    return this.style != 0 && this.style != BorderKind.None && this.width != 0;
  }

  #region Object overrides

  public bool Equals(BorderEdge other)
  {
    return this.style == other.style && this.width == other.width && this.color == other.color && this.tint == other.tint;
  }

  /// <inheritdoc/>
  public override bool Equals(object obj)
  {
    if (obj is BorderEdge other)
      return this.Equals(other);

    return false;
  }

  /// <inheritdoc/>
  public override string ToString()
  {
    if (!this.IsEmpty())
      return this.style != BorderKind.None ? string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535806153), this.style, this.width, this.color) : StringTable.GetLabel(-535806119);

    return string.Empty;
  }
  #endregion

  #region IComparable implementation

  private int GetStyleRank()
  {
    // Double ranks above the six thin/thick gap styles, which rank above Single and then the dash
    // and dot styles, down to None at 0 and Empty at -1. Any other style throws
    // NotSupportedException.
    switch (this.style)
    {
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
    }

    throw new NotSupportedException(StringTable.GetLabel(-535806124));
  }

  public int CompareTo(BorderEdge other)
  {
    // Example: take a Single edge and a Double edge whose scaled widths are both 1.5. The
    // difference is 0, so ranks 6 and 8 decide, and the Single edge compares as smaller.
    double diff = this.GetScaledWidth() - other.GetScaledWidth();
    if (diff > 0)
      return 1;

    // Resolve style equality by style rank.
    if (diff < 0)
      return -1;

    int style1 = this.GetStyleRank();
    int style2 = other.GetStyleRank();

    if (style1 > style2)
      return 1;

    if (style1 < style2)
      return -1;

    return this.GetEffectiveColor().borx(other.GetEffectiveColor());
  }
  #endregion
}
