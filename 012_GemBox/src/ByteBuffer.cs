internal abstract class
ByteBuffer
{
    protected internal byte[]
    Buffer;

    public abstract int
    GetLength();

    protected internal
    ByteBuffer(int a)
    {
        // Length a fixes the buffer size; ReadByte throws IndexOutOfRangeException outside 0..a-1.
        this.Buffer = new byte[a];
    }

    public virtual byte
    ReadByte(int a)
    {
        return this.Buffer[a];
    }
}
