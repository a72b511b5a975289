/// <summary>
/// Chooses a reader for raw pixel data from a layout kind, with one switch for interleaved samples
/// and one for planar samples. Each branch passes only the arguments its reader takes: the stream
/// info for the general and packed layouts, alpha options for layouts with alpha, the color map for
/// palettes, the tables and subsampling for YCbCr, and a big-endian flag for multi-byte samples. A
/// kind missing from a switch raises an exception built from the kind's name.
/// </summary>
internal static class PixelConverterFactory<T0> where T0 : unmanaged, IArithmetic<T0>
{
    /// <summary>
    /// The byte order is reduced to a flag that is true only for ByteOrder.BigEndian, so any other
    /// value reads as little-endian; e.g. Rgb161616 with big-endian order builds
    /// Rgb161616Reader(device, true). The device goes only to BlackIsZero8, BlackIsZero16, Rgb888,
    /// Rgba8888, Rgb161616 and Rgba16161616, and the spec only to Rgba8888, Rgba16161616 and YCbCr.
    /// </summary>
    public static PixelDecoderBase<T0> CreatePixelConverter(AudioDevice device, ImageSpec spec, PixelLayoutKind kind, StreamInfo info, AlphaOptions? alpha, ushort[] colorMap, ChromaTable[] lumaTables, ChromaTable[] chromaTables, ushort[] subsampling, ByteOrder byteOrder)
    {
        // The plain Rgb kind, the packed kinds with 2, 3, 5, 6, 10, 12 or 14 bits per channel, and
        // Rgba4444 share RgbPackedReader or RgbaPackedReader, built from the stream info (plus
        // alpha options), so one class serves several depths; Rgb444 and the 8, 16, 24 and 32-bit
        // kinds have dedicated readers.
        return kind switch
        {
            PixelLayoutKind.WhiteIsZero => new WhiteIsZeroReader<T0>(info),
            PixelLayoutKind.WhiteIsZero1 => new WhiteIsZero1Reader<T0>(),
            PixelLayoutKind.WhiteIsZero4 => new WhiteIsZero4Reader<T0>(),
            PixelLayoutKind.WhiteIsZero8 => new WhiteIsZero8Reader<T0>(),
            PixelLayoutKind.WhiteIsZero16 => new WhiteIsZero16Reader<T0>(byteOrder == ByteOrder.BigEndian),
            PixelLayoutKind.WhiteIsZero24 => new WhiteIsZero24Reader<T0>(byteOrder == ByteOrder.BigEndian),
            PixelLayoutKind.WhiteIsZero32 => new WhiteIsZero32Reader<T0>(byteOrder == ByteOrder.BigEndian),
            PixelLayoutKind.WhiteIsZero32Float => new WhiteIsZero32FloatReader<T0>(byteOrder == ByteOrder.BigEndian),
            PixelLayoutKind.BlackIsZero => new BlackIsZeroReader<T0>(info),
            PixelLayoutKind.BlackIsZero1 => new BlackIsZero1Reader<T0>(),
            PixelLayoutKind.BlackIsZero4 => new BlackIsZero4Reader<T0>(),
            PixelLayoutKind.BlackIsZero8 => new BlackIsZero8Reader<T0>(device),
            PixelLayoutKind.BlackIsZero16 => new BlackIsZero16Reader<T0>(device, byteOrder == ByteOrder.BigEndian),
            PixelLayoutKind.BlackIsZero24 => new BlackIsZero24Reader<T0>(byteOrder == ByteOrder.BigEndian),
            PixelLayoutKind.BlackIsZero32 => new BlackIsZero32Reader<T0>(byteOrder == ByteOrder.BigEndian),
            PixelLayoutKind.BlackIsZero32Float => new BlackIsZero32FloatReader<T0>(byteOrder == ByteOrder.BigEndian),
            PixelLayoutKind.Rgb => new RgbPackedReader<T0>(info),
            PixelLayoutKind.Rgb222 => new RgbPackedReader<T0>(info),
            PixelLayoutKind.Rgba2222 => new RgbaPackedReader<T0>(alpha, info),
            PixelLayoutKind.Rgb333 => new RgbPackedReader<T0>(info),
            PixelLayoutKind.Rgba3333 => new RgbaPackedReader<T0>(alpha, info),
            PixelLayoutKind.Rgb444 => new Rgb444Reader<T0>(),
            PixelLayoutKind.Rgba4444 => new RgbaPackedReader<T0>(alpha, info),
            PixelLayoutKind.Rgb555 => new RgbPackedReader<T0>(info),
            PixelLayoutKind.Rgba5555 => new RgbaPackedReader<T0>(alpha, info),
            PixelLayoutKind.Rgb666 => new RgbPackedReader<T0>(info),
            PixelLayoutKind.Rgba6666 => new RgbaPackedReader<T0>(alpha, info),
            PixelLayoutKind.Rgb888 => new Rgb888Reader<T0>(device),
            PixelLayoutKind.Rgba8888 => new Rgba8888Reader<T0>(device, spec, alpha),
            PixelLayoutKind.Rgb101010 => new RgbPackedReader<T0>(info),
            PixelLayoutKind.Rgba10101010 => new RgbaPackedReader<T0>(alpha, info),
            PixelLayoutKind.Rgb121212 => new RgbPackedReader<T0>(info),
            PixelLayoutKind.Rgba12121212 => new RgbaPackedReader<T0>(alpha, info),
            PixelLayoutKind.Rgb141414 => new RgbPackedReader<T0>(info),
            PixelLayoutKind.Rgba14141414 => new RgbaPackedReader<T0>(alpha, info),
            PixelLayoutKind.Rgb161616 => new Rgb161616Reader<T0>(device, byteOrder == ByteOrder.BigEndian),
            PixelLayoutKind.Rgba16161616 => new Rgba16161616Reader<T0>(device, spec, alpha, byteOrder == ByteOrder.BigEndian),
            PixelLayoutKind.Rgb242424 => new Rgb242424Reader<T0>(byteOrder == ByteOrder.BigEndian),
            PixelLayoutKind.Rgba24242424 => new Rgba24242424Reader<T0>(alpha, byteOrder == ByteOrder.BigEndian),
            PixelLayoutKind.Rgb323232 => new Rgb323232Reader<T0>(byteOrder == ByteOrder.BigEndian),
            PixelLayoutKind.Rgba32323232 => new Rgba32323232Reader<T0>(alpha, byteOrder == ByteOrder.BigEndian),
            PixelLayoutKind.RgbFloat323232 => new RgbFloat32Reader<T0>(byteOrder == ByteOrder.BigEndian),
            PixelLayoutKind.RgbaFloat32323232 => new RgbaFloat32Reader<T0>(byteOrder == ByteOrder.BigEndian),
            PixelLayoutKind.PaletteColor => new PaletteReader<T0>(info, colorMap),
            PixelLayoutKind.YCbCr => new YCbCrReader<T0>(spec, lumaTables, chromaTables, subsampling),
            PixelLayoutKind.CieLab => new CieLabReader<T0>(),
            PixelLayoutKind.Cmyk => new Rgba8Decoder<T0>(),
            _ => throw ExceptionFactory.srh($"{kind}")
        };
    }

    /// <summary>
    /// Planar counterpart for layouts whose channels sit in separate planes; it takes no device or
    /// spec, and only the 8-bit RGB and RGBA planar readers receive the stream info.
    /// </summary>
    public static PlanarPixelSource<T0> CreatePlanarPixelConverter(PixelLayoutKind kind, StreamInfo info, AlphaOptions? alpha, ushort[] colorMap, ChromaTable[] lumaTables, ChromaTable[] chromaTables, ushort[] subsampling, ByteOrder byteOrder)
    {
        // Interleaved kinds are not listed here and fall to the default arm, so passing one throws
        // just like an unknown kind.
        return kind switch
        {
            PixelLayoutKind.Rgb888Planar => new RgbPlanarReader<T0>(info),
            PixelLayoutKind.Rgba8888Planar => new Rgba8888PlanarReader<T0>(alpha, info),
            PixelLayoutKind.YCbCrPlanar => new YCbCrPlanarReader<T0>(lumaTables, chromaTables, subsampling),
            PixelLayoutKind.Rgb161616Planar => new Rgb161616PlanarReader<T0>(byteOrder == ByteOrder.BigEndian),
            PixelLayoutKind.Rgba16161616Planar => new Rgba16161616PlanarReader<T0>(alpha, byteOrder == ByteOrder.BigEndian),
            PixelLayoutKind.Rgb242424Planar => new Rgb242424PlanarReader<T0>(byteOrder == ByteOrder.BigEndian),
            PixelLayoutKind.Rgba24242424Planar => new Rgba24PlanarReader<T0>(alpha, byteOrder == ByteOrder.BigEndian),
            PixelLayoutKind.Rgb323232Planar => new Rgb323232PlanarReader<T0>(byteOrder == ByteOrder.BigEndian),
            PixelLayoutKind.Rgba32323232Planar => new Rgba32323232PlanarReader<T0>(alpha, byteOrder == ByteOrder.BigEndian),
            _ => throw ExceptionFactory.srh($"{kind}")
        };
    }
}
