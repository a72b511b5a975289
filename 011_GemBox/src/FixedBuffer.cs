internal sealed class FixedBuffer
{
    private readonly byte[] buffer;

    public FixedBuffer()
    {
        // Fixed size of 11 bytes. GetBuffer returns this same array, not a copy, so callers share
        // it.
        buffer = new byte[11];
    }

    public byte[] GetBuffer()
    {
        return buffer;
    }
}
