/// <summary>
/// Holds a section read from a binary source: one header item and an array of entries, each a run
/// of 16-bit values. ReadFrom reads a header offset, a count and that many entry offsets, all
/// relative to the section start, and then seeks to each position in turn.
/// </summary>
internal sealed class SectionDescriptor {
    private ItemLoader header;
    private ShortBuffer2[] entries;

    public SectionDescriptor() {}

    public ItemLoader GetHeader() {
        return header;
    }

    internal void SetHeader(ItemLoader value) {
        header = value;
    }

    public ShortBuffer2[] GetEntries() {
        return entries;
    }

    internal void SetEntries(ShortBuffer2[] value) {
        entries = value;
    }

    public static SectionDescriptor ReadFrom(ByteReader reader, long offset) {
        reader.Seek(offset, System.IO.SeekOrigin.Begin);
        int index;
        ushort count;
        SectionDescriptor descriptor;
        ushort headerOffset = reader.ReadUInt16();
        count = reader.ReadUInt16();
        System.Span<ushort> offsets;
        ushort length;
        SectionDescriptor result;
        PooledBuffer<ushort> buffer = new PooledBuffer<ushort>(count);
        try {
            // The offset array must be read now, while the reader sits just after the count,
            // because reading the header seeks elsewhere.
            offsets = buffer.GetSpan();
            reader.ReadUInt16Array(offsets);
            SectionDescriptor created = new SectionDescriptor();
            created.SetHeader(ItemLoader.ReadItem(reader, offset + headerOffset));
            created.SetEntries(new ShortBuffer2[(int)count]);
            descriptor = created;
            for (index = 0; index < count; index++) {
                // Offsets are relative to the section, so a section at 100 with offsets[0] of 8
                // has its first entry at 108, starting with its length in 16-bit values.
                reader.Seek(offset + offsets[index], System.IO.SeekOrigin.Begin);
                length = reader.ReadUInt16();
                descriptor.GetEntries()[index] = new ShortBuffer2() {Values = reader.ReadUInt16Array((int)length)};
            }
            result = descriptor;
        } finally {
            buffer.Dispose();
        }
        return result;
    }
}
