/*
 * Loads an archive table of four-byte GlyphRecord entries plus a ushort offset list, and returns
 * the record at offsets[a] + b. For example, offsets 0, 3 and GetRecord(1, 2) give records[5].
 */
using System.IO;

internal sealed class RecordTable : ProtectedBase
{
    private readonly ushort[] offsets;

    private readonly GlyphRecord[] records;

    public RecordTable(ushort[] a, GlyphRecord[] b)
    {
        this.records = b;
        this.offsets = a;
    }

    public GlyphRecord GetRecord(int a, int b)
    {
        return this.records[this.offsets[a] + b];
    }

    public static RecordTable Load(Archive a)
    {
        BinaryStreamReader s;

        // Returns null when the archive has no such table; otherwise the reader is disposed once
        // loading ends.
        if (!a.TryGetTable(StringTable.bvwc(-1060724922), out s))
            return null;

        using (s)
            return Load(s);
    }

    public static RecordTable Load(BinaryStreamReader a)
    {
        // Header values are read in this order. A first value of 1 means three more values follow
        // the offsets, and those are skipped.
        var useIndex = a.bkqc() == 1;

        a.bkqc(); // Unused

        var offsetCount = a.bkqc();
        var recordCount = a.bkqc();

        var dataOffset = a.bkql();
        var offsets = a.bkqe(offsetCount);
        if (useIndex)
        {
            // Skip unused values.
            a.bkql();
            a.bkql();
            a.bkql();
        }
        // dataOffset is measured from the stream start, so records are read from there whatever
        // the header length.
        a.bkpr(dataOffset, SeekOrigin.Begin);

        GlyphRecord[] records = new GlyphRecord[recordCount];

        for (int i = 0; i < recordCount; i++)
        {
            // Each record is four consecutive bytes, in r, g, b, A order.
            byte r = a.bkps();
            byte g = a.bkps();
            byte b = a.bkps();
            byte A = a.bkps();

            records[i] = new GlyphRecord(r, g, b, A);
        }

        return new RecordTable(offsets, records);
    }
}
