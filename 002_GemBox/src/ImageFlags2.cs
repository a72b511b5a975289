/// <summary>
/// An immutable set of image properties unpacked by ReadFlags from one 16-bit value; the getters
/// return only what was stored.
/// </summary>
internal readonly struct ImageFlags2
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly bool isAnimated;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly bool hasAlpha;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly bool isInterlaced;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly bool isPremultiplied;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly byte bitDepth;

    private ImageFlags2(bool isAnimated, bool hasAlpha, bool isInterlaced, bool isPremultiplied, byte bitDepth)
    {
        this.isAnimated = isAnimated;
        this.hasAlpha = hasAlpha;
        this.isInterlaced = isInterlaced;
        this.isPremultiplied = isPremultiplied;
        this.bitDepth = bitDepth;
    }

    public bool GetIsAnimated()
    {
        return isAnimated;
    }

    public bool GetHasAlpha()
    {
        return hasAlpha;
    }

    public bool GetIsInterlaced()
    {
        return isInterlaced;
    }

    public bool GetIsPremultiplied()
    {
        return isPremultiplied;
    }

    public byte GetBitDepth()
    {
        return bitDepth;
    }

    public static ImageFlags2 ReadFlags(ByteReader reader)
    {
        // Bit 0 is animated, bit 1 alpha, bit 2 interlaced and bit 3 premultiplied; bits 4 to 6
        // are ignored, and bits 7 to 15 form the bit depth, whose values above 255 lose their high
        // bit in the byte cast. The value 0x0403 gives animated and alpha, with a depth of 8.
        ushort flags = reader.lar();
        bool isAnimated = (flags & 1) == 1;
        bool hasAlpha = (flags >> 1 & 1) == 1;
        bool isInterlaced = (flags >> 2 & 1) == 1;
        bool isPremultiplied = (flags >> 3 & 1) == 1;
        byte bitDepth = (byte)(flags >> 7);
        return new ImageFlags2(isAnimated, hasAlpha, isInterlaced, isPremultiplied, bitDepth);
    }
}
