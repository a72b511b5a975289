/// <summary>
/// Reads a font table of four-byte channel tuples grouped by class, and looks them up by class and
/// by position within that class. Read parses the header and the per-class start offsets, then
/// seeks to the record block. GetRecord adds a class's start offset to the requested index.
/// </summary>
internal sealed class ClassLookupTable : ResourceBase {
    private readonly ushort[] offsets;

    private readonly ChannelTuple[] records;

    public ClassLookupTable(ushort[] offsets, ChannelTuple[] records) {
        this.records = records;
        this.offsets = offsets;
    }

    public ChannelTuple GetRecord(int classIndex, int index) {
        // The flat position is the class start plus index; e.g. offsets[2] = 10 and index 3 give
        // records[13].
        return records[offsets[classIndex] + index];
    }

    public static ClassLookupTable Read(FontReader font) {
        BigEndianReader reader;
        if (!font.TryOpenTable(StringResources.GetString(1104315341), out reader)) {
            // A font without this table yields null rather than an exception.
            return null;
        }
        using (reader) {
            return Read(reader);
        }
    }

    public static ClassLookupTable Read(BigEndianReader reader) {
        ushort version = reader.ReadUInt16();
        reader.ReadUInt16();
        ushort offsetCount = reader.ReadUInt16();
        ushort recordCount = reader.ReadUInt16();
        uint recordsOffset = reader.ReadUInt32();
        ushort[] offsets = reader.ReadUInt16Array(offsetCount);
        if (version == 1) {
            reader.ReadUInt32();
            reader.ReadUInt32();
            reader.ReadUInt32();
        }
        // recordsOffset counts from the reader's start, so this seek also passes over any header
        // bytes not read above.
        reader.Seek(recordsOffset, System.IO.SeekOrigin.Begin);
        ChannelTuple[] records = new ChannelTuple[recordCount];
        for (int i = 0; i < recordCount; i++) {
            byte first = reader.ReadUInt8();
            byte second = reader.ReadUInt8();
            byte third = reader.ReadUInt8();
            byte fourth = reader.ReadUInt8();
            records[i] = new ChannelTuple(first, second, third, fourth);
        }
        return new ClassLookupTable(offsets, records);
    }
}
