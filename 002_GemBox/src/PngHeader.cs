/*
 * Holds the 13-byte PNG image header: width and height as big-endian 32-bit integers, then one
 * byte each for bit depth, color type, compression, filter and interlace method. ReadFrom and
 * WriteTo use that same layout. Validate checks a parsed header against the combinations this code
 * supports.
 */
using System;
using System.Buffers.Binary;
using System.Diagnostics;

internal readonly struct PngHeader
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly int width;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly int height;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly byte bitDepth;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly ColorType colorType;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly byte
        compressionMethod;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly byte filterMethod;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly hhg interlaceMethod;

    public PngHeader(int v, int l, byte r, ColorType m, byte p, byte t, hhg
            pred)
    {
        width = v;
        height = l;
        bitDepth = r;
        colorType = m;
        compressionMethod = p;
        filterMethod = t;
        interlaceMethod = pred;
    }

    public int GetWidth() => width;

    public int GetHeight() => height;

    public byte GetBitDepth() => bitDepth;

    public ColorType GetColorType() => colorType;

    public byte GetCompressionMethod() => compressionMethod;

    public byte GetFilterMethod() => filterMethod;

    public hhg GetInterlaceMethod() => interlaceMethod;

    public void Validate()
    {
        // The table lists the allowed bit depths for each color type; a color type missing from it
        // throws.
        if (!ImageFormatConstants.BitDepthsByColorType.TryGetValue(GetColorType(), out byte[] samples))
            throw new NotSupportedException(ResourceStrings.ResolveString(1898405332)
                + GetColorType()
                + ResourceStrings.ResolveString(1898424778));

        if (samples.AsSpan().IndexOf(GetBitDepth()) == -1)
            throw new NotSupportedException(ResourceStrings.ResolveString(1898405355)
                + GetBitDepth()
                + ResourceStrings.ResolveString(1898424778));

        if (GetFilterMethod() != 0)
            throw new NotSupportedException(ResourceStrings.ResolveString(1898402361)
                + GetFilterMethod()
                + ResourceStrings.ResolveString(1898424778));

        // Only no interlace (0) or Adam7 passes.
        if ((byte)GetInterlaceMethod() != 0 && GetInterlaceMethod() != hhg.Adam7) throw new NotSupportedException(ResourceStrings.ResolveString
                (1898402376)
            + GetInterlaceMethod()
            + ResourceStrings.ResolveString(1898424778));
    }

    /// <summary>
    /// The span must hold at least 13 bytes: width at 0, height at 4, and the single bytes at 8 to
    /// 12.
    /// </summary>
    public void WriteTo(Span<byte> bytes)
    {
        BinaryPrimitives.WriteInt32BigEndian(bytes[..4], GetWidth());
        BinaryPrimitives.WriteInt32BigEndian(bytes.Slice(4, 4), GetHeight());
        bytes[8] = GetBitDepth();
        bytes[9] = (byte)GetColorType();
        bytes[10] = GetCompressionMethod();
        bytes[11] = GetFilterMethod();
        bytes[12] = (byte)GetInterlaceMethod();
    }

    /// <summary>
    /// No checks are made here: a span shorter than 13 bytes throws, and color type and interlace
    /// bytes are cast unchanged, so call Validate afterwards.
    /// </summary>
    public static PngHeader ReadFrom(ReadOnlySpan<byte> bytes)
    {
        return new PngHeader(
            BinaryPrimitives.ReadInt32BigEndian(bytes[..4]), BinaryPrimitives.ReadInt32BigEndian(bytes.Slice(4, 4)),
            bytes[8], (ColorType)bytes[9], bytes[10], bytes[11], (hhg)bytes[12]);
    }
}
