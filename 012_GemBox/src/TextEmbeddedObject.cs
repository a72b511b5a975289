/*
 * Reads and writes small image structures: ImageLoader picks a color mapper from the format word
 * at a given offset, and ImageHeader holds a 13-byte header laid out like PNG's IHDR chunk, with
 * big-endian width and height followed by five single-byte fields. Read and WriteTo are inverses
 * over that layout, and Validate is a separate step that rejects unsupported combinations.
 */
using System;
using System.IO;

internal static class ImageLoader
{
    /// <summary>
    /// Seeks to offset, reads a ushort format and dispatches: 1 goes to aaf.ley, 2 to
    /// PaletteMapper.rnm, and any other value yields an EmptyRule instead of an error; both
    /// handlers get the original offset, not the position after the format word.
    /// </summary>
    public static ColorMapper ReadImage(BigEndianReader reader, long offset, ColorMapperOptions options)
    {
        reader.anfo(offset, SeekOrigin.Begin);
        ushort format = reader.anfz();
        ColorMapper value;
        switch (format)
        {
            case 1:
                value = aaf.ley(reader, offset, options);
                break;
            case 2:
                value = PaletteMapper.rnm(reader, offset, options);
                break;
            default:
                value = new EmptyRule();
                break;
        }
        return value;
    }
}

internal readonly struct ImageHeader
{
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int width;
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int height;
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly byte bitDepth;
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly acb colorType;
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly byte compressionMethod;
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly byte filterMethod;
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ery interlaceMethod;

    public ImageHeader(int imageWidth, int imageHeight, byte depth, acb type, byte compression, byte filter, ery interlace)
    {
        width = imageWidth;
        height = imageHeight;
        bitDepth = depth;
        colorType = type;
        compressionMethod = compression;
        filterMethod = filter;
        interlaceMethod = interlace;
    }

    public int Width()
    {
        return width;
    }

    public int Height()
    {
        return height;
    }

    public byte BitDepth()
    {
        return bitDepth;
    }

    public acb ColorType()
    {
        return colorType;
    }

    public byte CompressionMethod()
    {
        return compressionMethod;
    }

    public byte FilterMethod()
    {
        return filterMethod;
    }

    public ery InterlaceMethod()
    {
        return interlaceMethod;
    }

    /// <summary>
    /// Checks the color type against StringCatalog.mss, the bit depth against the depths listed for
    /// that color type, the filter method against 0 and the interlace method against 0 or Adam7;
    /// the first failure throws NotSupportedException with the rejected value in its message.
    /// </summary>
    public void Validate()
    {
        if (!StringCatalog.mss.TryGetValue(ColorType(), out byte[] bit))
            throw new NotSupportedException($"{StringResources.GetString(1104323741)}{ColorType()}{StringResources.GetString(1104320668)}");

        if (bit.AsSpan().IndexOf(BitDepth()) == -1)
            throw new NotSupportedException($"{StringResources.GetString(1104323746)}{BitDepth()}{StringResources.GetString(1104320668)}");

        if (FilterMethod() != 0)
            throw new NotSupportedException($"{StringResources.GetString(1104323824)}{FilterMethod()}{StringResources.GetString(1104320668)}");

        if ((byte)InterlaceMethod() != 0 && InterlaceMethod() != ery.Adam7)
        {
            throw new NotSupportedException($"{StringResources.GetString(1104323585)}{InterlaceMethod()}{StringResources.GetString(1104320668)}");
        }
    }

    /// <summary>
    /// Needs at least 13 bytes; width 640, for example, is written as 00 00 02 80.
    /// </summary>
    public void WriteTo(Span<byte> a)
    {
        System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(a.Slice(0, 4), Width());
        System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(a.Slice(4, 4), Height());
        a[8] = BitDepth();
        a[9] = (byte)ColorType();
        a[10] = CompressionMethod();
        a[11] = FilterMethod();
        a[12] = (byte)InterlaceMethod();
    }

    /// <summary>
    /// Parses the same layout without any checks; call Validate to reject unsupported values.
    /// </summary>
    public static ImageHeader Read(ReadOnlySpan<byte> a)
    {
        return new ImageHeader(
            System.Buffers.Binary.BinaryPrimitives.ReadInt32BigEndian(a.Slice(0, 4)),
            System.Buffers.Binary.BinaryPrimitives.ReadInt32BigEndian(a.Slice(4, 4)),
            a[8],
            (acb)a[9],
            a[10],
            a[11],
            (ery)a[12]);
    }
}
