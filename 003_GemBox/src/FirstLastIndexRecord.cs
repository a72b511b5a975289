/*
 * Record with id 159 that carries two unsigned 32-bit values. The reading constructor reads the
 * first value and then the last, and ProcessRecord writes them in that same order.
 */
#pragma warning disable 1591

internal sealed class FirstLastIndexRecord : RecordBase4
{
    private uint firstIndex;
    private uint lastIndex;

    public FirstLastIndexRecord(BinaryRecordReader reader)
    {
        this.SetFirstIndex(reader.ReadUInt32());
        this.SetLastIndex(reader.ReadUInt32());
    }

    public FirstLastIndexRecord()
    {
    }

    public override int GetRecordId()
    {
        return 159;
    }

    public uint GetFirstIndex()
    {
        return this.firstIndex;
    }

    public void SetFirstIndex(uint value)
    {
        this.firstIndex = value;
    }

    public uint GetLastIndex()
    {
        return this.lastIndex;
    }

    public void SetLastIndex(uint value)
    {
        this.lastIndex = value;
    }

    /// <summary>
    /// The write order must match the reading constructor, or a written record would read back with
    /// the two values swapped.
    /// </summary>
    protected override void ProcessRecord(BinaryBitWriter writer)
    {
        writer.Write(this.GetFirstIndex());
        writer.Write(this.GetLastIndex());
    }
}
