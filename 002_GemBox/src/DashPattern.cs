/*
 * Immutable dash-and-gap pattern with a start offset, compared by value and convertible from WPF's
 * DashStyle. The constructor forces an even number of entries so they pair up as dash then gap,
 * which Normalize relies on. Scaling, offset changes and normalizing each build a new pattern. The
 * default value has a null array and a zero offset and counts as empty; counting, equality and
 * hashing treat it like an empty array.
 */
using System;
using System.Linq;
using System.Windows.Media;

internal readonly struct DashPattern : System.IEquatable<DashPattern>, System.IFormattable
{
  [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
  private readonly double[] dashes;
  [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
  private readonly double offset;
  /// <summary>
  /// An odd-length list is repeated once so the entries pair up, e.g. [2, 1, 4] becomes [2, 1, 4,
  /// 2, 1, 4]. An even-length array is stored by reference, not copied.
  /// </summary>
  public DashPattern(double[] dashes, double offset)
  {
    if (dashes.Length % 2 != 0)
    {
      var doubled = new double[dashes.Length * 2];
      for (int i = 0; i < dashes.Length; i++)
        doubled[dashes.Length + i] = doubled[i] = dashes[i];
      dashes = doubled;
    }
    this.dashes = dashes;
    this.offset = offset;
  }
  /// <summary>
  /// Runs the public constructor first, so an odd array is already doubled, then scales every entry
  /// and the offset in place. Because the stored array is changed directly, operator * passes in a
  /// clone.
  /// </summary>
  private DashPattern(double[] dashes, double offset, double factor)
    : this(dashes, offset)
  {
    for (int index = 0; index < this.dashes.Length; ++index)
      this.dashes[index] = this.dashes[index] * factor;
    this.offset = this.GetOffset() * factor;
  }
  public double GetOffset()
  {
    return this.offset;
  }
  public int DashCount()
  {
    if (this.dashes == null)
      return 0;
    return this.dashes.Length;
  }
  public double SumDashes()
  {
    return System.Linq.Enumerable.Sum(this.dashes);
  }
  /// <summary>
  /// True for the default value and for a zero-offset pattern with no entries; a pattern with no
  /// entries but a nonzero offset is not empty.
  /// </summary>
  public bool IsEmpty()
  {
    return this.DashCount() == 0 && this.GetOffset() == 0.0;
  }
  [System.Runtime.CompilerServices.IndexerName("Dash")]
  [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
  public double this[int index]
  {
    get
    {
      return this.dashes[index];
    }
  }
  public DashPattern WithOffset(double offset)
  {
    // Swaps a null array for an empty one so the new pattern is backed by an array.
    return new DashPattern(this.dashes ?? Array.Empty<double>(), offset);
  }
  /// <summary>
  /// Shortens each dash by 1 (not below 0) and lengthens the gap after it by 1, e.g. [3, 2] becomes
  /// [2, 3] and [0.5, 1] becomes [0, 2]. The work happens on a clone, so this pattern is unchanged.
  /// </summary>
  public DashPattern Normalize()
  {
    if (this.IsEmpty())
      return this;
    var normalized = (double[]) this.dashes.Clone();
    for (int index = 0; index < normalized.Length; index += 2)
    {
      normalized[index] = System.Math.Max(normalized[index] - 1.0, 0.0);
      normalized[index + 1] = normalized[index + 1] + 1.0;
    }
    return new DashPattern(normalized, this.GetOffset());
  }
  /// <summary>
  /// Hashes the offset and then each entry in order, matching Equals, so a null array and an empty
  /// one hash alike.
  /// </summary>
  public override int GetHashCode()
  {
    var hashCode = new System.HashCode();
    hashCode.Add<int>(this.GetOffset().GetHashCode());
    if (this.DashCount() > 0)
    {
      for (int index = 0; index < this.dashes.Length; ++index)
        hashCode.Add<int>(this.dashes[index].GetHashCode());
    }
    return hashCode.ToHashCode();
  }
  /// <summary>
  /// A null array and an empty array both count as zero entries, so such patterns are equal when
  /// their offsets match; otherwise entries are compared position by position.
  /// </summary>
  public bool Equals(DashPattern other)
  {
    int count = this.DashCount();
    if (count != other.DashCount() || this.GetOffset() != other.GetOffset())
      return false;
    if (count > 0)
    {
      for (int index = 0; index < this.dashes.Length; ++index)
      {
        if (this.dashes[index] != other.dashes[index])
          return false;
      }
    }
    return true;
  }
  public override bool Equals(object obj)
  {
    if (obj is DashPattern)
    {
      DashPattern other = (DashPattern) obj;
      return this.Equals(other);
    }
    return false;
  }
  public override string ToString()
  {
    return this.ToString(null, null);
  }
  /// <summary>
  /// Produces "[d1, d2, ...] offset" using the provider's list separator, e.g. [3, 2] with offset 1
  /// and ',' gives "[3, 2] 1". An empty pattern gives a resource string instead; no entries with a
  /// nonzero offset gives "[] offset".
  /// </summary>
  public string ToString(string format, System.IFormatProvider provider)
  {
    if (this.IsEmpty())
      return ResourceStrings.ResolveString(1898285141);
    int count = this.DashCount();
    var sb = StringBuilderPool.Acquire((count + 1) * 7);
    char separator = TextUtilities.GetListSeparator(provider);
    sb.Append('[');
    if (count > 0)
    {
      for (int index = 0; index < this.dashes.Length; ++index)
        sb.Append(this.dashes[index].ToString(format, provider)).Append(separator).Append(' ');
      // Drops the separator and space left after the last entry.
      sb.Length -= 2;
    }
    sb.Append(']');
    sb.Append(' ').Append(this.GetOffset().ToString(format, provider));
    return StringBuilderPool.GetStringAndRelease(sb);
  }
  public static bool operator ==(DashPattern left, DashPattern right)
  {
    return left.Equals(right);
  }
  public static bool operator !=(DashPattern left, DashPattern right)
  {
    return !(left == right);
  }
  /// <summary>
  /// A zero factor yields the empty default, dropping the offset too. Factor 1 or an empty pattern
  /// returns the input unchanged. Otherwise dashes and offset both scale, e.g. [3, 2] with offset 1
  /// times 2 gives [6, 4] with offset 2.
  /// </summary>
  public static DashPattern operator *(DashPattern pattern, double factor)
  {
    if (factor == 0.0)
      return new DashPattern();
    if (factor != 1.0 && !pattern.IsEmpty())
      return new DashPattern((double[]) pattern.dashes.Clone(), pattern.GetOffset(), factor);
    return pattern;
  }
  public static DashPattern operator *(double factor, DashPattern pattern)
  {
    return pattern * factor;
  }
  /// <summary>
  /// A null style, or one with no dashes and a zero offset, becomes the empty default; otherwise
  /// the dashes are copied into a new array.
  /// </summary>
  public static explicit operator DashPattern(System.Windows.Media.DashStyle style)
  {
    if (style != null && (style.Dashes.Count != 0 || style.Offset != 0.0))
      return new DashPattern(System.Linq.Enumerable.ToArray(style.Dashes), style.Offset);
    return new DashPattern();
  }
}
