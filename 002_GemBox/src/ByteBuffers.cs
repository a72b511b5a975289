/*
 * Holds one 16-byte and two 8-byte arrays, created once; each getter returns the same array, which
 * callers share.
 */
#nullable enable

internal sealed class ByteBuffers
{
    readonly byte[] block16 = new byte[16];

    readonly byte[] block8A = new byte[8];

    readonly byte[] block8B = new byte[8];

    public ByteBuffers()
    {
    }

    public byte[] GetBlock16() => block16;

    public byte[] GetBlock8A() => block8A;

    public byte[] GetBlock8B() => block8B;
}
