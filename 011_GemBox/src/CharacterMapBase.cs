/*
 * Maps a byte code to a glyph index by binary search over sorted ranges, borrowing the parent
 * map's ranges when a map has none; only TryGetIndexOne is supported, and the other two lookup
 * modes throw.
 */
using System;
using System.Diagnostics;

internal abstract class CharacterMapBase : IndexMatcher
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly Gradient[]? ranges;

    protected abstract CharacterMapBase? GetParentMap();

    protected CharacterMapBase(Gradient[]? a) => ranges = a;

    public CharacterMapBase? GetParent() => GetParentMap();

    /// <summary>
    /// Walks up the parent chain to the first map that has ranges; the result is null when none has
    /// any.
    /// </summary>
    internal Gradient[]? GetRanges()
    {
        if (ranges is not null)
        {
            return ranges;
        }

        return GetParentMap()?.GetRanges();
    }

    public override bool TryGetIndexOne(ByteSegment a, out int b)
    {
        int rangeIndex;
        var ranges = GetRanges()!;

        rangeIndex = ArraySearch.BinarySearch(ranges, in a, RangeComparer.Instance);

        if (rangeIndex < 0)
        {
            // ~rangeIndex is the insertion point, so minus one is the last range sorting before
            // the code; e.g. insertion point 3 starts the backward scan at 2.
            rangeIndex = ~rangeIndex - 1;

            // Check if name is in font (must check from higher indexes due to some overlapping ranges):
            int index;

            for (index = rangeIndex; index >= 0; index--)
            {
                Gradient range = ranges[index];
                if (range.Contains(in a))
                {
                    // Range index == font glyph index:
                    b = range.GetGlyphIndex();
                    return true;
                }
            }

            // No range holds the code: grow a prefix of 1..len bytes, advancing to the last range
            // that matches each longer prefix, until some length finds no match.
            int len = a.GetLength();
            rangeIndex = -1;
            for (b = 1; b <= len; b++)
            {
                var prefix = a.GetPrefix(b);
                int start = FindLastMatch(ranges, in prefix, rangeIndex + 1);

                if (start < 0)
                {
                    break;
                }

                rangeIndex = start;
            }

            // Reports the last matched range's glyph index capped at the code length, or range 0's
            // when nothing matched, since -1 is raised to 0.
            b = Math.Min(ranges[Math.Max(rangeIndex, 0)].GetGlyphIndex(), len);
            return false; // Not found
        }
        else
        {
            // Range index == font glyph index:
            b = ranges[rangeIndex].GetGlyphIndex();
            return true;
        }
    }

    public override bool TryGetIndexFromFirstByte(ByteSegment a, out int b) => throw new NotSupportedException();

    public override bool TryGetNoIndex(ByteSegment a, out int b) => throw new NotSupportedException();

    private static int FindLastMatch(Gradient[] a, in ByteSegment b, int c)
    {
        int index = -1;

        for (int i = c; i < a.Length; i++)
        {
            if (a[i].Matches(in b))
            {
                index = i;
            }
        }

        return index;
    }
}
