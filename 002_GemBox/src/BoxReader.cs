/*
 * Reads a box header, type first and then size, and returns a RejectingFilter for type 7; any
 * other type goes to the factory with the box's end offset, offset + size.
 */
using System;

internal static class BoxReader
{
    #region Methods

    public static ProcessorBase ReadBox(
        ByteReader reader,
        long offset,
        ParseContext2 context,
        Func<ushort, ParseContext2, ByteReader, long, ProcessorBase> factory)
    {
        var type = reader.lar();
        var size = reader.lba();

        if (type == 7)
            return new RejectingFilter();

        return factory.Invoke(type, context, reader, offset + size);
    }
    #endregion
}
