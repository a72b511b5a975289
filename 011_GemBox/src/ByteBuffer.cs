internal sealed partial class ByteBuffer : ReadableBase<ByteBuffer>
{
    public ByteBuffer()
    {
        // Every new buffer starts with capacity 65535 and the shared empty byte collection.
        capacity = 65535;
        emptyBytes = coq<byte>.acyb;
    }
}
