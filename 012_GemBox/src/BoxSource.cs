/*
 * Reads a JPEG 2000 box structure when constructed. It steps over top-level boxes until it reaches
 * the one with type 1785737832, then walks that box's children and keeps the header, color
 * profile, lookup table, record table and pixel-data chunks it finds. The accessors and ToString
 * only read those stored chunks. When pixel data is absent they answer with a zero length or
 * index, or defer to ChunkFilter, and when no lookup table exists MapIndex returns the index
 * unchanged.
 */
using System;
using System.Text;

sealed class BoxSource
{
    public static readonly string NewLine = Environment.NewLine;
    public OptionMap Metadata;
    public SetupDecoder ChunkFilter;
    private PixelDataChunk pixelData;
    private RecordTable recordTable;
    private ColorProfileChunk colorProfile;
    private LookupTable2 lookupTable;
    private HeaderChunk header;
    private ByteReader reader;

    /// <summary>
    /// Parsing runs here, so a malformed stream raises ImageDecodeException from the constructor
    /// itself.
    /// </summary>
    public BoxSource(ByteReader reader, SetupDecoder chunkFilter, OptionMap metadata)
    {
        Metadata = metadata;
        this.reader = reader;
        ChunkFilter = chunkFilter;
        ReadChunks();
    }

    public byte[] GetColorProfileBytes() { return colorProfile.nzc(); }

    public ColorSpecKind GetColorSpecKind() { return colorProfile.nyy(); }

    public PixelDataChunk GetPixelData() { return pixelData; }

    public int GetPixelDataLength() { return (pixelData == null ? 0 : pixelData.osy()); }

    public bool HasPixelData() { return (pixelData != null); }

    public static string IndentLines(string indent, StringBuilder text)
    {
        return IndentLines(indent, text.ToString());
    }

    /// <summary>
    /// Inserts indent after every occurrence of NewLine's first character, then prefixes indent
    /// once. The scan runs backwards so each insertion leaves the positions still to be scanned
    /// where they were. With NewLine "\n", indent "  " and text "a\nb", the result is "  a\n  b".
    /// </summary>
    public static string IndentLines(string indent, string text)
    {
        var visb = new StringBuilder(text);
        char visv = NewLine[0];
        int visi = visb.Length;
        while (--visi > 0) {
            if (visb[visi] == visv) visb.Insert(visi + 1, indent);
        }
        return indent + visb.ToString();
    }

    /// <summary>
    /// Works in two phases: first it skips top-level boxes by their lengths until the 1785737832
    /// box, then it walks the boxes nested inside that one.
    /// </summary>
    protected internal void ReadChunks()
    {
        int visev;
        long visszl = 0L;
        int visoff = 0;
        byte[] visff = new byte[16];
        int visx = 0;
        while (true) {
            // Each box header is read as 16 bytes at visoff: a 32-bit length at 0, a 32-bit type
            // at 4 and, when that length is 1, a 64-bit length at 8.
            reader.__na20ec9a4afe89a2037fefe2e(visoff); reader.ReadBytes(visff, 0, 16);
            visszl = EncoderBoxReader.ReadInt32(visff, 0);
            if (visszl == 1L) { visszl = EncoderBoxReader.ReadInt64(visff, 8); }
            visev = EncoderBoxReader.ReadInt32(visff, 4);
            // visx counts the boxes already passed, so these two checks fix which types the first
            // and second boxes must have.
            if (visx == 0 && visev != 1783636000) { throw new ImageDecodeException(StringResources.GetString(1104313981)); }
            if (visx == 1 && visev != 1718909296) { throw new ImageDecodeException(StringResources.GetString(1104314266)); }
            if (visev == 1785737827) { throw new ImageDecodeException(StringResources.GetString(1104314279)); }
            // Leaves visoff and visszl describing the 1785737832 box, which the second phase
            // reads.
            if (visev == 1785737832) { break; }
            CheckBoxLength(visszl, visff, visoff, int.MaxValue);
            ++visx;
            visoff += (int)visszl;
        }
        // End of the container's contents. Example: a container at offset 32 with length 45 ends
        // at 77, and its children start at 40, or at 48 when its length used the 64-bit form.
        long viscln = visoff + visszl;
        if (EncoderBoxReader.ReadInt32(visff, 0) == 1) { visoff += 8; }
        visoff += 8;
        // Each child is dispatched by type: unknown types are skipped, and a repeated type
        // replaces the chunk read earlier.
        for (; visoff < viscln; visoff += (int)visszl) {
            reader.__na20ec9a4afe89a2037fefe2e(visoff); reader.ReadBytes(visff, 0, 16);
            visszl = EncoderBoxReader.ReadInt32(visff, 0);
            if (visszl == 1L) { throw new ImageDecodeException(StringResources.GetString(1104314307)); }
            CheckBoxLength(visszl, visff, visoff, viscln);
            visev = EncoderBoxReader.ReadInt32(visff, 4);
            switch (visev) {
                case 1768449138: {
                    header = new HeaderChunk(reader, visoff);
                    break;
                }
                case 1668246642: {
                    colorProfile = new ColorProfileChunk(reader, visoff);
                    break;
                }
                case 1667523942: {
                    lookupTable = new LookupTable2(reader, visoff);
                    break;
                }
                case 1668112752: {
                    recordTable = new RecordTable(reader, visoff);
                    break;
                }
                case 1885564018: {
                    pixelData = new PixelDataChunk(reader, visoff);
                    break;
                }
            }
        }
        // The header chunk is required, and pixel data and the record table must either both
        // appear or both be absent.
        if (header == null) {
            throw new ImageDecodeException(StringResources.GetString(1104314133));
        }
        if ((pixelData == null && recordTable != null) || (pixelData != null && recordTable == null)) {
            throw new ImageDecodeException(StringResources.GetString(1104314164));
        }
    }

    /// <summary>
    /// Rejects a box shorter than its own header (16 bytes in the 64-bit form, 8 otherwise) or one
    /// running past end or int.MaxValue. Example: offset 40 with end 77 allows lengths 8 through
    /// 37.
    /// </summary>
    private static void CheckBoxLength(long length, byte[] boxHeader, int offset, long end)
    {
        long minimum = (EncoderBoxReader.ReadInt32(boxHeader, 0) == 1) ? 16L : 8L;
        if (length < minimum || length > Math.Min(end, int.MaxValue) - offset) {
            throw new ImageDecodeException("Invalid JPEG 2000 box length.");
        }
    }

    /// <summary>
    /// Lookup-table keys start at 1, so index 0 resolves key 1.
    /// </summary>
    public int MapIndex(int index) { return (lookupTable == null ? index : lookupTable.ResolveKey(index + 1)); }

    public ColorSpace GetColorInfo() { return colorProfile.nyz(); }

    public int GetPixelIndex(int index) {
        return (pixelData == null ? 0 : pixelData.otc(index));
    }

    public int GetPixelIndexAt(int first, int second)
    {
        return (pixelData == null ? 0 : pixelData.otd(first, second));
    }

    public bool IsPixelSet(int index) { return (pixelData == null ? ChunkFilter.HasEntry(index) : pixelData.ota(index)); }

    /// <summary>
    /// Each chunk that is present goes on its own line, indented through IndentLines, and the text
    /// closes with ']'.
    /// </summary>
    public override string ToString()
    {
        var visss = new StringBuilder(StringResources.GetString(1104314190)).Append(colorProfile?.nzb()).Append(HasPixelData() ? StringResources.GetString(1104314212) : StringResources.GetString(1104334584)).Append((colorProfile != null && GetColorSpecKind() == ColorSpecKind.ENUMERATED) ? colorProfile.nza() : string.Empty);
        if (header != null) {
            visss.Append(NewLine).Append(IndentLines(StringResources.GetString(1104313500), header.ToString()));
        }
        if (lookupTable != null) {
            visss.Append(NewLine).Append(IndentLines(StringResources.GetString(1104313500), lookupTable.ToString()));
        }
        if (colorProfile != null) {
            visss.Append(NewLine).Append(IndentLines(StringResources.GetString(1104313500), colorProfile.ToString()));
        }
        if (pixelData != null) {
            visss.Append(NewLine).Append(IndentLines(StringResources.GetString(1104313500), pixelData.ToString()));
        }
        if (recordTable != null) {
            visss.Append(NewLine).Append(IndentLines(StringResources.GetString(1104313500), recordTable.ToString()));
        }
        return visss.Append(']').ToString();
    }

    public bool HasColorSpaceTag() {
        if (Metadata.TryGetValue(StringResources.GetString(1104313473), out var visval)) {
            return (visval.ToUpper().Equals(StringResources.GetString(1104313534))); 
        }
        return false;
    }

    public enum ColorSpace { sRGB, GreyScale, sYCC, esRGB, Illegal, Unknown }

    public enum ColorSpecKind { ICC_PROFILED, ENUMERATED }
}
