/*
 * Defines two classes. CellGrid is a RotatableGrid in which each cell's value resolves to a pair
 * of SurfaceBase arrays, a primary one at index 0 and a secondary one at index 1; it offers
 * lookups, an enabled-state check and a text dump over that pair. GlyphIndexList maps an index to
 * a 16-bit glyph id, either through a stored list or, for the shared Identity instance, by
 * returning the index itself. It is built from a PDF name or stream, writes its ids back as
 * big-endian byte pairs and can invert itself into a glyph-to-index dictionary.
 */
using System.Linq;

internal sealed class CellGrid : RotatableGrid
{
    public CellGrid(int rows, int columns, byte depth) : base(rows, columns, depth)
    {
    }

    /// <summary>
    /// Returns the position of the first primary surface; the call throws when the primary array is
    /// empty or its first entry is null.
    /// </summary>
    public int GetCellPosition(int row, int column) => ((SurfaceBase[][])ResolveValue(row, column))[0][0].GetPosition();

    public SurfaceBase[] GetPrimaryCells(int row, int column) => ((SurfaceBase[][])ResolveValue(row, column))[0];

    public SurfaceBase[] GetSecondaryCells(int row, int column) => ((SurfaceBase[][])ResolveValue(row, column))[1];

    /// <summary>
    /// Builds the text by repeated concatenation. A header holds the row and column counts, then
    /// each cell adds its coordinates, its primary entries, its secondary entries and a closing
    /// string. Null entries print as empty text.
    /// </summary>
    public override string ToString()
    {
        string text = string.Empty;

        text = text + ResourceStrings.ResolveString(1898337983) + RowCount.ToString() + ResourceStrings.ResolveString(1898337965) + ColumnCount.ToString() + ResourceStrings.ResolveString(1898337955);

        for (var row = 0; row < RowCount; row++)
            for (var column = 0; column < ColumnCount; column++)
            {
                var cells = (SurfaceBase[][])ResolveValue(row, column);

                text = text + ResourceStrings.ResolveString(1898338004) + row.ToString() + ResourceStrings.ResolveString(1898337998) + column.ToString() + ResourceStrings.ResolveString(1898366549);

                text += ResourceStrings.ResolveString(1898337984);
                for (var index = 0; index < cells[0].Length; index++)
                    text = text + ResourceStrings.ResolveString(1898437289) + cells[0][index]?.ToString();

                text += ResourceStrings.ResolveString(1898338042);
                for (var index = 0; index < cells[1].Length; index++)
                    text = text + ResourceStrings.ResolveString(1898437289) + cells[1][index]?.ToString();

                text += ResourceStrings.ResolveString(1898437200);
            }

        return text;
    }

    /// <summary>
    /// Returns true only when every primary entry and the secondary entry at the same index are
    /// both enabled. Scanning runs from the last index down, the first disabled entry returns
    /// false, and an empty primary array gives true. The secondary array must be at least as long
    /// as the primary one.
    /// </summary>
    public bool AreCellsEmpty(int row, int column)
    {
        var primary = GetPrimaryCells(row, column);
        var secondary = GetSecondaryCells(row, column);

        for (int i = primary.Length - 1; i >= 0; --i)
        {
            if (!primary[i].IsEnabled() || !secondary[i].IsEnabled())
                return false;
        }

        return true;
    }
}

internal class GlyphIndexList : FontEncodingMap
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly System.Collections.Generic.IList<ushort> glyphIds;

    public GlyphIndexList(System.Collections.Generic.IList<ushort> glyphIds)
    {
        this.glyphIds = glyphIds;
    }

    /// <summary>
    /// Shared instance whose lookups return the index itself; its stored list is empty.
    /// </summary>
    public static readonly GlyphIndexList Identity = new IdentityGlyphList();

    public static readonly GemBox.Pdf.Objects.PdfName DefaultName = GemBox.Pdf.Objects.PdfName.GetInstance(ResourceStrings.ResolveString(1898210565));

    /// <summary>
    /// Returns null for null or unsupported objects and the Identity list for any PDF name,
    /// whichever name it is. For a stream, it returns the decoded bytes read as big-endian pairs.
    /// </summary>
    public static GlyphIndexList FromObject(GemBox.Pdf.Objects.PdfBasicObject obj)
    {
        if (obj == null)
            return null;

        switch (obj.ObjectType)
        {
            case GemBox.Pdf.Objects.PdfBasicObjectType.Name:
                return Identity;
            case GemBox.Pdf.Objects.PdfBasicObjectType.Stream:
                var pdfStream = (GemBox.Pdf.Objects.PdfStream)obj;
                // The stream data is disposed after reading; the decoded length serves only as a
                // capacity hint for the list.
                using (var streamData = pdfStream.Open(GemBox.Pdf.Objects.PdfStreamDataMode.Read,
                    GemBox.Pdf.Objects.PdfStreamDataState.Decoded, GemBox.Pdf.Objects.PdfStreamDataOptions.Default))
                    return ReadGlyphs(streamData, pdfStream.DecodedLength);
            default:
                return null;
        }
    }

    [System.Reflection.DefaultMember("Item")]
    private sealed class IdentityGlyphList : GlyphIndexList
    {
        public IdentityGlyphList() : base(System.Array.Empty<ushort>())
        {
        }

        /// <summary>
        /// Casts the index to ushort, so values past 65535 wrap: 70000 maps to 4464.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public override ushort this[int index] => (ushort)index;

        /// <summary>
        /// Always succeeds, even for negative indexes, because no list is consulted.
        /// </summary>
        public override bool TryGetGlyph(int index, out int glyph)
        {
            glyph = index;
            return true;
        }
    }

    [System.Runtime.CompilerServices.IndexerName("GlyphAt")]
    public virtual ushort this[int index]
    {
        get
        {
            // Indexes at or above the count return 0 instead of throwing; negative indexes are not
            // checked here and are passed on to the list.
            if (index >= glyphIds.Count)
                return 0;

            return glyphIds[index];
        }
    }

    /// <summary>
    /// Follows the indexer's range rule but reports a miss as false with glyph 0.
    /// </summary>
    public override bool TryGetGlyph(int index, out int glyph)
    {
        if (index < glyphIds.Count)
        {
            glyph = glyphIds[index];
            return true;
        }

        glyph = 0;
        return false;
    }

    internal static GlyphIndexList ReadGlyphs(System.IO.Stream stream, System.Nullable<int> capacity)
    {
        // The capacity is a byte length, so it is about twice the number of ids the list will end
        // up holding.
        var list = capacity.HasValue ? new System.Collections.Generic.List<ushort>(capacity.Value) : new System.Collections.Generic.List<ushort>();

        int high;
        while ((high = stream.ReadByte()) >= 0)
        {
            int low = stream.ReadByte();
            // Each byte pair becomes one id, high byte first: bytes 0x01 and 0x2C give 300.
            list.Add(unchecked((ushort)((high << 8) | low)));
        }

        // The list is copied into an array, and that array becomes the stored list.
        return new GlyphIndexList(list.ToArray());
    }

    /// <summary>
    /// Inverse of ReadGlyphs: 300 is written as 0x01 then 0x2C. The Identity list writes nothing,
    /// because its stored list is empty.
    /// </summary>
    internal void WriteGlyphs(System.IO.Stream stream)
    {
        for (int i = 0; i < glyphIds.Count; i++)
        {
            var glyphId = glyphIds[i];

            // Big endian first.
            int b1 = unchecked(glyphId >> 8),
                b2 = unchecked(glyphId & 0xFF);

            stream.WriteByte(unchecked((byte)b1));
            stream.WriteByte(unchecked((byte)b2));
        }
    }

    /// <summary>
    /// Maps each nonzero glyph id to its index and skips id 0. When an id repeats, the last index
    /// wins, so [0, 5, 7, 5] gives {5: 3, 7: 2}.
    /// </summary>
    internal System.Collections.Generic.Dictionary<int, int> GetIndexMap()
    {
        var result = new System.Collections.Generic.Dictionary<int, int>();

        for (int i = 0; i < glyphIds.Count; i++)
        {
            var glyphId = glyphIds[i];
            if (glyphId > 0)
                result[glyphId] = i;
        }

        return result;
    }
}
