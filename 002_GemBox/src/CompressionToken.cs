/// <summary>
/// A mutable token with three parts: a kind, a length and a 32-bit value. The factory methods set
/// all three for the literal, cache-index and copy kinds, and the Is* methods test the kind. The
/// GetPacked* accessors return the stored value and length unchanged.
/// </summary>
[System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0055:Fix formatting", Justification = "Want to keep convention.")]
internal sealed class CompressionToken
{
#nullable disable
    private LzOpcode kind;
    private ushort length;
    private uint value;

    public CompressionToken() { }

    public LzOpcode GetKind()
    {
        return kind;
    }

    public void SetKind(LzOpcode value)
    {
        kind = value;
    }

    public ushort GetLength()
    {
        return length;
    }

    public void SetLength(ushort value)
    {
        length = value;
    }

    public uint GetValue()
    {
        return value;
    }

    public void SetValue(uint value)
    {
        this.value = value;
    }

    public static CompressionToken CreateCacheIndex(int index)
    {
        // Cache-index and literal tokens always get a length of 1; only copy tokens take a
        // caller-supplied length.
        CompressionToken item = new CompressionToken();
        item.SetKind(LzOpcode.CacheIdx);
        // A negative index is cast to uint and wraps, so -1 is stored as 0xFFFFFFFF.
        item.SetValue((uint)index);
        item.SetLength(1);
        return item;
    }

    public static CompressionToken CreateLiteral(uint byte0)
    {
        CompressionToken item = new CompressionToken();
        item.SetKind(LzOpcode.Literal);
        item.SetValue(byte0);
        item.SetLength(1);
        return item;
    }

    public static CompressionToken CreateCopy(uint offset, ushort length)
    {
        CompressionToken item = new CompressionToken();
        item.SetKind(LzOpcode.Copy);
        item.SetValue(offset);
        item.SetLength(length);
        return item;
    }

    public uint GetByte(int index)
    {
        // Extracts the byte at the given position, counting from the least significant byte. For
        // example, with value 0x11223344, index 0 gives 0x44 and index 1 gives 0x33. C# masks a
        // uint shift count to five bits, so index 4 shifts by 0 and returns 0x44 again.
        return (GetValue() >> (index * 8)) & 0xff;
    }

    public uint GetPackedValue()
    {
        return GetValue();
    }

    public ushort GetPackedLength()
    {
        return GetLength();
    }

    public uint GetPackedBits()
    {
        return GetValue();
    }

    public bool IsLiteral()
    {
        return GetKind() == LzOpcode.Literal;
    }

    public bool IsCacheIndex()
    {
        return GetKind() == LzOpcode.CacheIdx;
    }

    public bool IsCopy()
    {
        return GetKind() == LzOpcode.Copy;
    }
#nullable restore
}
