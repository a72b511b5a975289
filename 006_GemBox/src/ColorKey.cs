/*
 * Immutable four-byte key whose one-byte hash is computed once in the constructor and afterwards
 * only read back through the accessor, so the hash always matches the bytes it was built from.
 */
using System.Diagnostics;
using GemBox.Document;

internal readonly struct ColorKey : fnh, IByteCodec
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte first;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte second;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte third, fourth;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte hash;

    public ColorKey(byte first, byte second, byte third, byte fourth)
    {
        this.first = first;
        this.second = second;
        this.third = third;
        this.fourth = fourth;
        // Hashes the constructor arguments, which are the same values just stored in the four
        // fields.
        hash = ByteTransform.Hasher.opo(first, second, third, fourth);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public byte __nf306109ba9e222fefa644c52()
    {
        return hash;
    }
}
