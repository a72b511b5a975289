/// <summary>
/// Seeks to the absolute offset and reads a format number; format 1 or 2 is built by its own
/// reader, which also gets the offset, and any other format gives a RejectingFilter.
/// </summary>
internal static class RecordReader
{
    public static ProcessorBase ReadRecord(ByteReader reader, long offset, ParseContext2 context)
    {
        reader.lag(offset, System.IO.SeekOrigin.Begin);
        var format = reader.lar();

        ProcessorBase record = format switch
        {
            1 => DeltaSubstitution.Read(reader, offset, context),
            2 => ImportRemapper.Read(reader, offset, context),
            _ => new RejectingFilter()
        };

        return record;
    }
}
