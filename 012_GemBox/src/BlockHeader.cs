/// <summary>
/// Reads a record header by taking two 32-bit integers from the byte array at offsets c and c + 4.
/// </summary>
internal sealed class
BlockHeader : BaseRecord
{
    public int FirstValue;

    public int SecondValue;

    public int Reserved;

    protected internal
    BlockHeader(int a, byte[] b, int c, int n)
        : base(a, b, c, c + 8)
    {
        this.FirstValue = BoxBase.ReadInt32(b, c);
        this.SecondValue = BoxBase.ReadInt32(b, c + 4);
    }
}
