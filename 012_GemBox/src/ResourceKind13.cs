/// <summary>
/// Holds a font table that maps bitmap IDs to runs within a flat array of index pairs. Load opens
/// the table through the font reader, or returns null if it is absent. It then parses a header, a
/// list of ranges (id, start, count) and the pair array. FindPairs returns the slice of pairs named
/// by the first range whose id matches.
/// </summary>
internal sealed class ResourceKind13 : ResourceBase
{
    private readonly BitmapRange[] bitmapRanges;
    private readonly BitmapIndexPair[] indexPairs;

    public ResourceKind13(BitmapRange[] ranges, BitmapIndexPair[] pairs) {
        bitmapRanges = ranges;
        indexPairs = pairs;
    }

    public static ResourceKind13 Load(FontReader fontReader) {
        BigEndianReader reader;
        // The reader is disposed by the using block once parsing ends, whether parsing succeeds or
        // throws.
        if (!fontReader.TryOpenTable(StringResources.GetString(1104315352), out reader)) {
            return null;
        }
        using (reader) {
            return Load(reader);
        }
    }

    /// <summary>
    /// Returns the index pairs of the bitmap that has the specified ID.
    /// </summary>
    internal System.Span<BitmapIndexPair> FindPairs(ushort id) {
        foreach (BitmapRange range in bitmapRanges) {
            if (range.GetId() == id) {
                // A range with start 4 and count 3 yields pairs 4–6 as a span over the stored
                // array, so writes through the span change the table. If start + count runs past
                // the array, AsSpan throws ArgumentOutOfRangeException.
                return System.MemoryExtensions.AsSpan(indexPairs, start: range.GetStart(), length: range.GetCount());
            }
        }

        // An unknown id yields an empty span rather than an error.
        return System.Span<BitmapIndexPair>.Empty;
    }

    public static ResourceKind13 Load(BigEndianReader reader) {
        // The header order is version (skipped), range count, ranges offset, pairs offset, then
        // pair count; pairCount comes after the two offsets.
        reader.ReadUInt16(); // version
        int i, j;

        ushort rangeCount = reader.ReadUInt16();
        ushort pairCount;
        uint rangesOffset = reader.ReadUInt32();
        uint pairsOffset = reader.ReadUInt32();
        BitmapRange[] ranges;
        BitmapIndexPair[] pairs;

        pairCount = reader.ReadUInt16();
        // Both offsets are measured from the beginning of the reader.
        reader.Seek(rangesOffset, System.IO.SeekOrigin.Begin);

        ranges = new BitmapRange[rangeCount];
        pairs = new BitmapIndexPair[pairCount];

        // Read bitmaps
        for (i = 0; i < rangeCount; i++) {
            // Each range record is three 16-bit fields, 6 bytes in all, and each pair record below
            // is 4 bytes.
            ushort id = reader.ReadUInt16(); // id
            ushort start = reader.ReadUInt16(); // start
            ushort count = reader.ReadUInt16(); // count
            ranges[i] = new BitmapRange(id, start, count);
        }

        // Read index pairs
        reader.Seek(pairsOffset, System.IO.SeekOrigin.Begin);
        for (j = 0; j < pairCount; j++) {
            ushort first = reader.ReadUInt16();
            ushort second = reader.ReadUInt16();
            pairs[j] = new BitmapIndexPair(first, second);
        }

        return new ResourceKind13(ranges, pairs);
    }
}
