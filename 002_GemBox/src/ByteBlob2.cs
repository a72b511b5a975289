/// <summary>
/// Wraps raw bytes read from one font-file table; LoadFrom returns null when the font file cannot
/// open that table.
/// </summary>
internal sealed class ByteBlob2 : ReservedBase
{
    private readonly byte[] data;

    public ByteBlob2(byte[] bytes)
    {
        data = bytes;
    }

    public byte[] GetData() => data;

    public static ByteBlob2? LoadFrom(FontFile2 input)
    {
        ByteReader reader;
        ObjectEntry entry;

        if (!input.TryOpenTable(ResourceStrings.ResolveString(1898427471), out reader, out entry))
        {
            return null;
        }

        using (reader)
        {
            // The entry's GetGeneration value is used as the byte count, and the reader is
            // disposed once the bytes are read.
            return LoadFrom(reader, entry.GetGeneration());
        }
    }

    public static ByteBlob2 LoadFrom(ByteReader reader, uint size)
    {
        var bytes = reader.ReadBytes((int)size);
        return new ByteBlob2(bytes);
    }
}
