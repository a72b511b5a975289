/// <summary>
/// Binary record that reads two 32-bit integers from the eight bytes starting at offset and passes
/// offset + 8 to the base constructor.
/// </summary>
internal sealed class IntPairRecord : BinaryRecord
{
    public int FirstInt;
    public int SecondInt;
    public int ThirdInt;

    protected internal IntPairRecord(int recordType, byte[] data, int offset, int length)
        : base(recordType, data, offset, offset + 8)
    {
        this.FirstInt = RecordBase2.ReadInt32(data, offset + 0);
        this.SecondInt = RecordBase2.ReadInt32(data, offset + 4);
    }
}
