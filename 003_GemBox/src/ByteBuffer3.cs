/// <summary>
/// Allocates one zeroed 11-byte array per instance; GetBuffer returns that same array, so callers
/// share it.
/// </summary>
internal sealed class ByteBuffer3
{
    private readonly byte[] buffer;

    public ByteBuffer3()
    {
        buffer = new byte[11];
    }

    public byte[] GetBuffer()
    {
        return buffer;
    }
}
