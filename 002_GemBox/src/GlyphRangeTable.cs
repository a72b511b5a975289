/*
 * Lookup that matches byte segments against a sorted array of byte ranges. When this instance
 * holds no ranges, it takes them from a clone. TryGetFirst returns a range's length with true when
 * a range matches the segment exactly or contains it. Otherwise it returns a fallback length with
 * false. Index lookups are not supported.
 */
using System;
using System.Diagnostics;

internal abstract class GlyphRangeTable : BaseLookup
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly ByteBounds[] ranges;

    protected abstract GlyphRangeTable CloneCore();

    protected GlyphRangeTable(ByteBounds[] ranges)
    {
        this.ranges = ranges;
    }

    public GlyphRangeTable Clone()
    {
        return CloneCore();
    }

    /// <summary>
    /// When ranges is null, a fresh CloneCore result is asked for its ranges in turn; the result is
    /// null when CloneCore returns null.
    /// </summary>
    internal ByteBounds[] GetGlyphRanges()
    {
        if (ranges != null)
            return ranges;
        GlyphRangeTable clone = CloneCore();
        if (clone != null)
            return clone.GetGlyphRanges();
        return null;
    }

    public override bool TryGetFirst(ByteSegment segment, out int length)
    {
        ByteBounds[] allRanges = GetGlyphRanges();
        int index = ArrayExtensions.BinarySearch(allRanges, in segment, PdfPairComparer.Instance);
        if (index < 0)
        {
            // A miss returns the complement of the insertion point, so ~index - 1 is the last
            // range ordered before the segment. For example, -4 gives insertion point 3, so the
            // backward scan for a containing range starts at 2 and goes down to 0.
            index = ~index - 1;
            for (int i = index; i >= 0; i--)
            {
                ByteBounds range = allRanges[i];
                if (range.Contains(in segment))
                {
                    length = range.GetLength();
                    return true;
                }
            }

            // No range contains the segment. The prefix grows one byte at a time while some range
            // at or after the previous match accepts it, and the last such range is kept.
            int segmentLength = segment.GetLength();
            length = 1;
            index = -1;
            while (length <= segmentLength)
            {
                ByteSegment prefix = segment.GetPrefix(length);
                int found = FindLastPrefixMatch(allRanges, in prefix, index + 1);
                if (found < 0)
                    break;
                index = found;
                length++;
            }
            // The reported length is the matched range's length, capped at the segment length.
            // When no prefix matched, index stays -1 and range 0 is used instead.
            length = Math.Min(allRanges[Math.Max(index, 0)].GetLength(), segmentLength);
            return false;
        }
        length = allRanges[index].GetLength();
        return true;
    }

    public override bool TryGetIndex(ByteSegment segment, out int index)
    {
        throw new NotSupportedException();
    }

    public override bool TryGetLast(ByteSegment segment, out int index)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Returns the last index, from startIndex on, whose range accepts the prefix, or -1 if none
    /// does.
    /// </summary>
    private static int FindLastPrefixMatch(ByteBounds[] allRanges, in ByteSegment prefix, int startIndex)
    {
        int result = -1;
        for (int i = startIndex; i < allRanges.Length; i++)
        {
            if (allRanges[i].ContainsPrefix(in prefix))
                result = i;
        }
        return result;
    }
}
