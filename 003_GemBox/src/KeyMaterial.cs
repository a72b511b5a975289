/// <summary>
/// Holds three fixed buffers of 16, 8 and 8 bytes; each getter returns the live array, so writes
/// through it change this instance.
/// </summary>
internal sealed class KeyMaterial
{
    private readonly byte[] reserved = new byte[16];
    private readonly byte[] filetime = new byte[8];
    private readonly byte[] unused = new byte[8];

    public byte[] GetKeyBytes()
    {
        return reserved;
    }

    public byte[] GetNonceBytes()
    {
        return filetime;
    }

    public byte[] GetTagBytes()
    {
        return unused;
    }
}
