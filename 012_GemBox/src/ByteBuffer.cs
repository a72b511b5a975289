internal abstract class
ByteBuffer
{
    protected internal byte[]
    Buffer;

    public abstract int
    GetLength();

    protected internal
    ByteBuffer(int length)
    {
        // The length fixes the buffer size; ReadByte throws IndexOutOfRangeException outside 0..length-1.
        this.Buffer = new byte[length];
    }

    public virtual byte
    ReadByte(int index)
    {
        return this.Buffer[index];
    }
}
