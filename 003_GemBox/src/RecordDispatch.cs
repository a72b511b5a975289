/// <summary>
/// Reads a format and an offset, then returns a never-matching rule for format 7, or the factory's
/// subtable at baseOffset plus offset.
/// </summary>
internal static class RecordDispatch
{
    public static LookupSubtable ReadRecord(ByteReader reader, long baseOffset, LookupFlags flags, System.Func<ushort, LookupFlags, ByteReader, long, LookupSubtable> createSubtable)
    {
        ushort format = reader.ReadUInt16();
        uint offset = reader.ReadOffset();
        if (format == 7)
        {
            return new NeverMatchRule();
        }

        return createSubtable(format, flags, reader, baseOffset + offset);
    }
}
