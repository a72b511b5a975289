/*
 * A box of inclusive per-index bounds from Min to Max. Its dimension count is read from Min.zqb(),
 * and other ranges and points are tested against those bounds.
 */
using System;
using System.Diagnostics;

internal struct ByteRange
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public readonly ByteSegment Min;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public readonly ByteSegment Max;
  public ByteRange(ByteSegment min, ByteSegment max)
  {
    Min = min;
    Max = max;
  }

  public int GetLength()
  {
    return Min.zqb();
  }

  public bool Overlaps(ByteRange other)
  {
    // Only the first min(lengths) indexes are compared, so ranges of different lengths overlap
    // when they intersect on the indexes they share.
    for (int i = 0, maxRank = Math.Min(this.GetLength(), other.GetLength()); i < maxRank; i++)
    {
      if (Max[i] >= other.Min[i] && other.Max[i] >= this.Min[i])
        continue;

      return false;
    }

    return true;
  }

  public bool Contains(in ByteSegment point)
  {
    for (int i = 0, bdiLength = this.GetLength(); i < bdiLength; i++)
    {
      var p = point;
      var v = p[i];
      if (v >= this.Min[i] && v <= this.Max[i])
        continue;

      return false;
    }

    return true;
  }

  public bool StartsWith(in ByteSegment point)
  {
    int count;
    var p = point;
    count = p.zqb();
    // A point longer than the range never matches. A shorter point has only its own indexes
    // checked.
    if (this.GetLength() < count)
      return false;

    for (int i = 0; i < count; i++)
    {
      p = point;
      var v = p[i];
      if (v >= this.Min[i] && v <= this.Max[i])
        continue;

      return false;
    }

    return true;
  }
}
