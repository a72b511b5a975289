/*
 * Decodes the leading 84 bytes of an array into 21 read-only unsigned 32-bit fields, each read
 * big-endian in declaration order by the constructor. Values are kept raw; only GetColorSpace
 * interprets one of them, mapping the color space signature to a ColorSpace value.
 */
using System;
using System.Diagnostics;
using System.IO;

internal readonly struct ColorHeader
{
    /// <summary>
    /// Every field is marked DebuggerBrowsable Never, so debugger variable windows hide it; code
    /// still reads it normally.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly uint ProfileSize;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly uint CmmType;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly uint Version;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly uint DeviceClass;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly uint ColorSpaceSignature;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly uint ConnectionSpace;

    /// <summary>
    /// DateTime1 to DateTime3 keep twelve consecutive bytes as three undecoded words, in stream
    /// order.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly uint DateTime1;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly uint DateTime2;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly uint DateTime3;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly uint Signature;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly uint Platform;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly uint Flags;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly uint Manufacturer;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly uint Model;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly uint Attributes1;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly uint Attributes2;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly uint RenderingIntent;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly uint IlluminantX;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly uint IlluminantY;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly uint IlluminantZ;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly uint Creator;

    /// <summary>
    /// Each assignment consumes the next four bytes, so the statement order must match the field
    /// order; inserting or moving one read shifts every later field. A null array throws from the
    /// MemoryStream constructor, and an array shorter than 84 bytes is handled however
    /// ReadUInt32BigEndian treats end of stream.
    /// </summary>
    public ColorHeader(byte[] bytes)
    {
        MemoryStream ctx = new MemoryStream(bytes);
        // The finally block disposes the stream even when a read throws partway through.
        try
        {
            ProfileSize = StreamExtensions2.ReadUInt32BigEndian(ctx);
            CmmType = StreamExtensions2.ReadUInt32BigEndian(ctx);
            Version = StreamExtensions2.ReadUInt32BigEndian(ctx);
            DeviceClass = StreamExtensions2.ReadUInt32BigEndian(ctx);
            ColorSpaceSignature = StreamExtensions2.ReadUInt32BigEndian(ctx);
            ConnectionSpace = StreamExtensions2.ReadUInt32BigEndian(ctx);
            DateTime1 = StreamExtensions2.ReadUInt32BigEndian(ctx);
            DateTime2 = StreamExtensions2.ReadUInt32BigEndian(ctx);
            DateTime3 = StreamExtensions2.ReadUInt32BigEndian(ctx);
            Signature = StreamExtensions2.ReadUInt32BigEndian(ctx);
            Platform = StreamExtensions2.ReadUInt32BigEndian(ctx);
            Flags = StreamExtensions2.ReadUInt32BigEndian(ctx);
            Manufacturer = StreamExtensions2.ReadUInt32BigEndian(ctx);
            Model = StreamExtensions2.ReadUInt32BigEndian(ctx);
            Attributes1 = StreamExtensions2.ReadUInt32BigEndian(ctx);
            Attributes2 = StreamExtensions2.ReadUInt32BigEndian(ctx);
            RenderingIntent = StreamExtensions2.ReadUInt32BigEndian(ctx);
            IlluminantX = StreamExtensions2.ReadUInt32BigEndian(ctx);
            IlluminantY = StreamExtensions2.ReadUInt32BigEndian(ctx);
            IlluminantZ = StreamExtensions2.ReadUInt32BigEndian(ctx);
            Creator = StreamExtensions2.ReadUInt32BigEndian(ctx);
        }
        finally
        {
            ((IDisposable)ctx).Dispose();
        }
    }

    /// <summary>
    /// Compares the raw signature word against three constants; any other value returns
    /// (ColorSpace)(-1) instead of throwing, so callers must test for it.
    /// </summary>
    public ColorSpace GetColorSpace()
    {
        switch (ColorSpaceSignature)
        {
            // Each constant packs four ASCII bytes in the big-endian order the constructor reads,
            // which is why the RGB case ends in the space byte 0x20.
            case 0x47524159: // GRAY
                return ColorSpace.Gray;
            case 0x52474220: // RGB
                return ColorSpace.Rgb;
            case 0x434D594B: // CMYK
                return ColorSpace.Cmyk;
            default:
                return (ColorSpace)(-1);
        }
    }
}
