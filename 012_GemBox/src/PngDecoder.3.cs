/*
 * Reads a PNG's header information at construction: it walks the chunk list once, recording size,
 * color type and bit depth, palette, transparency, ICC profile, rendering intent and physical
 * resolution, and keeps the image-data chunk descriptors. Most nested converters keep one shared
 * instance made in a static constructor, while the color-key ones store key bytes per instance. A
 * static table maps color type and bit depth to the pixel format produced, and a registry maps
 * pixel formats back to PNG headers, some with a converter attached.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal sealed partial class PngDecoder : ImageDecoderBase<PngHeader>, IImageDecoder
{
    private sealed partial class IdentityConverter : PixelConverter
    {
        public IdentityConverter() { }
        /// <summary>
        /// The static constructor creates the single shared instance on first use of the class.
        /// </summary>
        static IdentityConverter() => acwt = new();
    }

    private sealed partial class ByteSwapConverter : PixelConverter
    {
        public ByteSwapConverter() { }
        static ByteSwapConverter() => acwu = new();
    }

    private sealed partial class ColorKeyConverter : PixelConverter
    {
        /// <summary>
        /// Splits the 16-bit key sample into high and low bytes, the order PNG stores 16-bit
        /// samples in; key 0x1234 gives 0x12 and 0x34.
        /// </summary>
        public ColorKeyConverter(int key) => (acwv, acww) = ((byte)(key >> 8), (byte)key);
    }

    private sealed partial class GammaConverter : PixelConverter
    {
        public GammaConverter() { }
        static GammaConverter() => acwz = new();
    }

    private sealed partial class ColorKeyRgbConverter : PixelConverter
    {
        /// <summary>
        /// Same high-then-low split for each of the red, green and blue key samples.
        /// </summary>
        public ColorKeyRgbConverter(int red, int green, int blue) => (acxa, acxb, acxc, acxd, acxe, acxf) = ((byte)(red >> 8), (byte)red, (byte)(green >> 8), (byte)green, (byte)(blue >> 8), (byte)blue);
    }

    private sealed partial class InvertConverter : PixelConverter
    {
        public InvertConverter() { }
        static InvertConverter() => acxi = new();
    }

    private sealed partial class PaletteConverter : PixelConverter
    {
        public PaletteConverter() { }
        static PaletteConverter() => acxv = new();
    }

    private sealed partial class ScanlineConverter : PixelConverter
    {
        public ScanlineConverter() { }
        static ScanlineConverter() => acxy = new();
    }

    private sealed partial class DepthConverter : PixelConverter
    {
        public DepthConverter() { }
        static DepthConverter() => acxz = new();
    }

    private sealed partial class GrayscaleAlphaConverter : PixelConverter
    {
        public GrayscaleAlphaConverter(bool hasKey, PaletteEntry keyColor)
        {
            acya = hasKey;
            // The gray key byte is set only when the entry decomposes and red, green and blue are
            // equal; otherwise acyb is not set here even though acya records a key.
            if (hasKey && keyColor.sbw(out byte alpha, out byte red, out byte green, out byte blue) && red == green && red == blue) acyb = red;
        }
    }

    private sealed partial class TransparencyConverter : PixelConverter
    {
        public TransparencyConverter() { }
        static TransparencyConverter() => acye = new();
    }

    private sealed partial class SixteenBitConverter : PixelConverter
    {
        public SixteenBitConverter() { }
        static SixteenBitConverter() => acyx = new();
    }

    private sealed partial class PremultipliedConverter : PixelConverter
    {
        public PremultipliedConverter() { }
        static PremultipliedConverter() => acyy = new();
    }

    internal PngDecoder(Stream stream) : base(stream, ImageFormat.Png)
    {
        // Both values stay NaN unless a pHYs chunk is read.
        acwc = acwd = double.NaN;
        acwi = 12;
        // Only IDAT chunk descriptors are stored, in file order; their data is not read here.
        acwj = [];
        sjw(false);
        // ReadChunks leaves the stream at each chunk's data when it yields, so every case reads
        // its fields straight from the stream.
        foreach (PngChunk chunk in ReadChunks(stream, 0L, stream.Length))
        {
            switch (chunk.gnx())
            {
                case PngChunkType.IHDR:
                    {
                        acwa = StreamHelper.wgg(stream);
                        acwb = StreamHelper.wgg(stream);
                        // Argument evaluation runs left to right, so the bit-depth byte is read
                        // before the color-type byte, as IHDR stores them.
                        acwe = new(stream.ReadByte(), (PngColorType)stream.ReadByte());
                        // Short-circuiting stops reading at the first nonzero byte, which does no
                        // harm because the next chunk is found by offset, not by the current
                        // position.
                        if (stream.ReadByte() == 0 && stream.ReadByte() == 0 && stream.ReadByte() == 0) acwm = true;
                        else acwi = 0;
                        break;
                    }
                case PngChunkType.PLTE:
                    {
                        // Palettes are kept only for indexed images; a PLTE in any other color
                        // type is skipped.
                        if (acwe.oee == PngColorType.Indexed)
                        {
                            // Entry count is the chunk length over three bytes per RGB entry,
                            // capped at 256; a 770-byte chunk gives 256, a 10-byte chunk gives 3
                            // and leaves one byte unread.
                            acwf = new PaletteEntry[Math.Clamp(chunk.gnw() / 3, 0, 256)];
                            // Each entry starts fully opaque with alpha 255; a later tRNS chunk
                            // may lower it.
                            for (int i = 0; i < acwf.Length; i++) acwf[i] = new((byte)255, (byte)stream.ReadByte(), (byte)stream.ReadByte(), (byte)stream.ReadByte());
                        }
                        break;
                    }
                case PngChunkType.IDAT: acwj.Add(chunk); break;
                // Returning at IEND ends the scan; chunks after it are ignored.
                case PngChunkType.IEND: return;
                case PngChunkType.tRNS:
                    switch (acwe.oee)
                    {
                        // Greyscale keeps one key sample and truecolor three, for red, green and
                        // blue, each read with wge.
                        case PngColorType.Greyscale: acwk = [StreamHelper.wge(stream)]; break;
                        case PngColorType.Truecolor: acwk = [StreamHelper.wge(stream), StreamHelper.wge(stream), StreamHelper.wge(stream)]; break;
                        case PngColorType.Indexed:
                            {
                                bool hasTransparency = false;
                                // Alpha count is the chunk length limited to the palette size, and
                                // zero when no PLTE came first; 300 bytes against 256 entries
                                // reads 256.
                                acwl = new byte[Math.Max(0, Math.Min(chunk.gnw(), acwf?.Length ?? 0))];
                                for (int i = 0; i < acwl.Length; i++)
                                {
                                    byte alpha = (byte)stream.ReadByte();
                                    acwl[i] = alpha;
                                    // Only non-opaque values change the palette; if every value is
                                    // 255 the table is dropped and acwl becomes null.
                                    if (alpha != 255) { acwf[i] = acwf[i].sbw(alpha); hasTransparency = true; }
                                }
                                if (!hasTransparency) acwl = null;
                                break;
                            }
                    }
                    break;
                case PngChunkType.iCCP:
                    {
                        string profileName = StreamHelper.wgm(stream);
                        stream.ReadByte();
                        // Profile bytes follow the name, its zero terminator and one
                        // compression-method byte, hence minus 2; a 100-byte chunk with a
                        // 4-character name leaves 94.
                        int profileLength = chunk.gnw() - profileName.Length - 2;
                        // The length must be non-negative and fit in the rest of the stream,
                        // otherwise no profile is stored.
                        if (profileLength >= 0 && profileLength <= stream.Length - stream.Position)
                        {
                            acwg = new byte[profileLength];
                            StreamHelper.wgc(stream, acwg);
                        }
                        break;
                    }
                case PngChunkType.sRGB: acwh = (RenderingIntent)stream.ReadByte(); break;
                case PngChunkType.pHYs:
                    {
                        (int pixelsPerUnitX, int pixelsPerUnitY) = (StreamHelper.wgg(stream), StreamHelper.wgg(stream));
                        double unitLength;
                        // Unit 0 gives length 0 and unit 1, the metre in PNG, gives 0.0254, the
                        // metres in an inch; any other unit gives −1.
                        switch (stream.ReadByte())
                        {
                            case 0: unitLength = 0.0; break;
                            case 1: unitLength = 0.0254; break;
                            default: unitLength = -1.0; break;
                        }
                        PhysicalUnits.sjv(pixelsPerUnitX, pixelsPerUnitY, unitLength, out acwc, out acwd);
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Lazily yields chunk descriptors after matching a leading byte sequence at start. Each step
    /// reads the length and type, leaving the stream at the chunk data, then jumps to the next
    /// chunk. The saved position is restored only when iteration runs to its end.
    /// </summary>
    private static IEnumerable<PngChunk> ReadChunks(Stream stream, long start, long end)
    {
        long savedPosition = stream.Position;
        stream.Position = start;
        if (StreamHelper.wgc(stream, NameLookup.moo(-1249848844), false))
        {
            long offset = stream.Position;
            while (offset < end)
            {
                int length = StreamHelper.wgg(stream);
                // A negative length ends the scan.
                if (length < 0) break;
                yield return new PngChunk(offset, length, (PngChunkType)StreamHelper.wgg(stream));
                // 12 covers the length, type and CRC fields, so a 13-byte IHDR at offset 8 puts
                // the next chunk at 33.
                offset += 12 + length;
                stream.Position = offset;
            }
        }
        stream.Position = savedPosition;
    }

    static PngDecoder()
    {
        // Each listed color type and bit depth pair maps to the pixel format produced; both alpha
        // color types give Bgra32 at depth 8 and Rgba64 at depth 16, and pairs not listed have no
        // entry.
        acvy = new()
        {
            { new(PngColorType.Greyscale, 1), PixelFormat.BlackWhite },
            { new(PngColorType.Greyscale, 2), PixelFormat.Gray2 },
            { new(PngColorType.Greyscale, 4), PixelFormat.Gray4 },
            { new(PngColorType.Greyscale, 8), PixelFormat.Gray8 },
            { new(PngColorType.Greyscale, 16), PixelFormat.Gray16 },
            { new(PngColorType.Indexed, 1), PixelFormat.Indexed1 },
            { new(PngColorType.Indexed, 2), PixelFormat.Indexed2 },
            { new(PngColorType.Indexed, 4), PixelFormat.Indexed4 },
            { new(PngColorType.Indexed, 8), PixelFormat.Indexed8 },
            { new(PngColorType.Truecolor, 8), PixelFormat.Rgb24 },
            { new(PngColorType.TruecolorAlpha, 8), PixelFormat.Bgra32 },
            { new(PngColorType.Truecolor, 16), PixelFormat.Rgb48 },
            { new(PngColorType.TruecolorAlpha, 16), PixelFormat.Rgba64 },
            { new(PngColorType.GreyscaleAlpha, 8), PixelFormat.Bgra32 },
            { new(PngColorType.GreyscaleAlpha, 16), PixelFormat.Rgba64 }
        };
        // Reverse mapping from pixel format to PNG header; sgy also attaches a converter.
        // Premultiplied and CMYK formats have no PNG form, so they reuse the 8 or 16-bit RGB(A)
        // headers with a converter that kzi builds from two others.
        FormatRegistry<PixelFormat, PngHeader> registry = new();
        registry.sgx(PixelFormat.BlackWhite, new PngHeader(PngColorType.Greyscale, 1));
        registry.sgx(PixelFormat.Gray2, new PngHeader(PngColorType.Greyscale, 2));
        registry.sgx(PixelFormat.Gray4, new PngHeader(PngColorType.Greyscale, 4));
        registry.sgx(PixelFormat.Gray8, new PngHeader(PngColorType.Greyscale, 8));
        registry.sgy(PixelFormat.Gray16, new PngHeader(PngColorType.Greyscale, 16), PixelConverter.kzc);
        registry.sgx(PixelFormat.Indexed1, new PngHeader(PngColorType.Indexed, 1));
        registry.sgx(PixelFormat.Indexed2, new PngHeader(PngColorType.Indexed, 2));
        registry.sgx(PixelFormat.Indexed4, new PngHeader(PngColorType.Indexed, 4));
        registry.sgx(PixelFormat.Indexed8, new PngHeader(PngColorType.Indexed, 8));
        registry.sgx(PixelFormat.Rgb24, new PngHeader(PngColorType.Truecolor, 8));
        registry.sgy(PixelFormat.Bgra32, new PngHeader(PngColorType.TruecolorAlpha, 8), PixelConverter.kyp);
        registry.sgy(PixelFormat.Pbgra32, new PngHeader(PngColorType.TruecolorAlpha, 8), PixelConverter.kzi(PixelConverter.kyp, PixelConverter.kya));
        registry.sgy(PixelFormat.Rgb48, new PngHeader(PngColorType.Truecolor, 16), PixelConverter.kze);
        registry.sgy(PixelFormat.Rgba64, new PngHeader(PngColorType.TruecolorAlpha, 16), PixelConverter.kzf);
        registry.sgy(PixelFormat.Prgba64, new PngHeader(PngColorType.TruecolorAlpha, 16), PixelConverter.kzi(PixelConverter.kzf, PixelConverter.kyl));
        registry.sgy(PixelFormat.Cmyk32, new PngHeader(PngColorType.Truecolor, 8), PixelConverter.kzi(PixelConverter.kxu, PixelConverter.kyc));
        acvz = registry;
    }
}
