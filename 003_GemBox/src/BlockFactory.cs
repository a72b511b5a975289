/// <summary>
/// Reads a 16-bit format number at the given offset and passes the reader, offset and flags to the
/// matching parser. Formats 1 and 2 are parsed, and any other value yields a NeverMatchRule instead
/// of an error.
/// </summary>
internal static class BlockFactory {
    public static LookupSubtable ReadBlock(ByteReader reader, long offset, LookupFlags flags) {
        reader.Seek(offset, System.IO.SeekOrigin.Begin);
        ushort format = reader.ReadUInt16();
        LookupSubtable result;
        switch (format) {
        case 1:
            result = IndexRemapRecord.Read(reader, offset, flags);
            break;
        case 2:
            result = LookupSubtable2.Read(reader, offset, flags);
            break;
        default:
            result = new NeverMatchRule();
            break;
        }
        return result;
    }
}
