/// <summary>
/// Owns one zeroed 11-byte buffer and returns that same array.
/// </summary>
sealed class ResourceSlot
{
    readonly byte[] buffer;
    public ResourceSlot()
    {
        this.buffer = new byte[11];
    }
    public byte[] GetBuffer()
    {
        return (buffer);
    }
}
