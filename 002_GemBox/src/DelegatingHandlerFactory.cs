/// <summary>
/// Reads a 16-bit marker at a given offset and hands the reader to BoxReader when the marker is 1;
/// any other marker produces a new RejectingFilter.
/// </summary>
internal static class DelegatingHandlerFactory
    {
        public static ProcessorBase ReadPageObject(ByteReader reader, long offset, ParseContext2 context, System.Func<ushort, ParseContext2, ByteReader, long, ProcessorBase> factory)
        {
            reader.Seek(offset, System.IO.SeekOrigin.Begin);
            ProcessorBase result;
            // Reading the marker leaves the reader two bytes past offset, so ReadBox is given the
            // original offset as well.
            if (reader.ReadUInt16() == 1)
                result = BoxReader.ReadBox(reader, offset, context, factory);
            else
                result = new RejectingFilter();

            return result;
        }
    }
