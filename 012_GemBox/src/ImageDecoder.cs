/*
 * Adapts SkiaSharp to the codec base. TryCreateImage accepts only the formats listed in
 * SkiaPixelEncoder.EncodedFormats (PNG and JPEG) and opens them as frame readers. Raster images
 * are encoded back to those formats, and crop, clip, overlay, passthrough, orientation and
 * colour-matrix operations are done by drawing onto an SKCanvas. Every such operation goes through
 * RenderWithCanvas, which gets the source bitmap from a FrameHolder, allocates a target SKBitmap
 * of the requested size, hands a canvas to an operation-specific callback and calls ovp with the
 * target in its finally block. Static tables translate between Skia colour/alpha pairs (ColorKey)
 * and PixelFormat2 values, and the nested SkiaPixelEncoder chooses a target key and a converter
 * chain for each output format.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Numerics;
using SkiaSharp;

internal sealed partial class ImageDecoder : CodecBase2
{
    /// <summary>
    /// Maps each listed Skia colour type and alpha type pair to a PixelFormat2. Eight-bit channel
    /// types map to Rgb24, Bgra32 or Pbgra32 depending on the alpha type, and wider and float types
    /// map to Rgb48, Rgba64 or Prgba64. Gray8 stays Gray8, and the alpha-only types map to formats
    /// that carry alpha. A lookup needs an exact pair, so a combination that is not listed, such as
    /// Gray8 with Premul, is absent.
    /// </summary>
    [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
    private static readonly Dictionary<ImageDecoder.ColorKey, PixelFormat2> FormatByColorKey = new Dictionary<ImageDecoder.ColorKey, PixelFormat2>()
    {
        { new ImageDecoder.ColorKey(SKColorType.Alpha8, SKAlphaType.Unpremul), PixelFormat2.Bgra32 },
        { new ImageDecoder.ColorKey(SKColorType.Rgb565, SKAlphaType.Opaque), PixelFormat2.Rgb24 },
        { new ImageDecoder.ColorKey(SKColorType.Argb4444, SKAlphaType.Opaque), PixelFormat2.Rgb24 },
        { new ImageDecoder.ColorKey(SKColorType.Argb4444, SKAlphaType.Unpremul), PixelFormat2.Bgra32 },
        { new ImageDecoder.ColorKey(SKColorType.Argb4444, SKAlphaType.Premul), PixelFormat2.Pbgra32 },
        { new ImageDecoder.ColorKey(SKColorType.Rgba8888, SKAlphaType.Opaque), PixelFormat2.Rgb24 },
        { new ImageDecoder.ColorKey(SKColorType.Rgba8888, SKAlphaType.Unpremul), PixelFormat2.Bgra32 },
        { new ImageDecoder.ColorKey(SKColorType.Rgba8888, SKAlphaType.Premul), PixelFormat2.Pbgra32 },
        { new ImageDecoder.ColorKey(SKColorType.Rgb888x, SKAlphaType.Opaque), PixelFormat2.Rgb24 },
        { new ImageDecoder.ColorKey(SKColorType.Bgra8888, SKAlphaType.Opaque), PixelFormat2.Rgb24 },
        { new ImageDecoder.ColorKey(SKColorType.Bgra8888, SKAlphaType.Unpremul), PixelFormat2.Bgra32 },
        { new ImageDecoder.ColorKey(SKColorType.Bgra8888, SKAlphaType.Premul), PixelFormat2.Pbgra32 },
        { new ImageDecoder.ColorKey(SKColorType.Rgba1010102, SKAlphaType.Opaque), PixelFormat2.Rgb48 },
        { new ImageDecoder.ColorKey(SKColorType.Rgba1010102, SKAlphaType.Unpremul), PixelFormat2.Rgba64 },
        { new ImageDecoder.ColorKey(SKColorType.Rgba1010102, SKAlphaType.Premul), PixelFormat2.Prgba64 },
        { new ImageDecoder.ColorKey(SKColorType.Rgb101010x, SKAlphaType.Opaque), PixelFormat2.Rgb48 },
        { new ImageDecoder.ColorKey(SKColorType.Gray8, SKAlphaType.Opaque), PixelFormat2.Gray8 },
        { new ImageDecoder.ColorKey(SKColorType.RgbaF16, SKAlphaType.Opaque), PixelFormat2.Rgb48 },
        { new ImageDecoder.ColorKey(SKColorType.RgbaF16, SKAlphaType.Unpremul), PixelFormat2.Rgba64 },
        { new ImageDecoder.ColorKey(SKColorType.RgbaF16, SKAlphaType.Premul), PixelFormat2.Prgba64 },
        { new ImageDecoder.ColorKey(SKColorType.RgbaF16Clamped, SKAlphaType.Opaque), PixelFormat2.Rgb48 },
        { new ImageDecoder.ColorKey(SKColorType.RgbaF16Clamped, SKAlphaType.Unpremul), PixelFormat2.Rgba64 },
        { new ImageDecoder.ColorKey(SKColorType.RgbaF16Clamped, SKAlphaType.Premul), PixelFormat2.Prgba64 },
        { new ImageDecoder.ColorKey(SKColorType.RgbaF32, SKAlphaType.Opaque), PixelFormat2.Rgb48 },
        { new ImageDecoder.ColorKey(SKColorType.RgbaF32, SKAlphaType.Unpremul), PixelFormat2.Rgba64 },
        { new ImageDecoder.ColorKey(SKColorType.RgbaF32, SKAlphaType.Premul), PixelFormat2.Prgba64 },
        { new ImageDecoder.ColorKey(SKColorType.Rg88, SKAlphaType.Opaque), PixelFormat2.Rgb24 },
        { new ImageDecoder.ColorKey(SKColorType.AlphaF16, SKAlphaType.Unpremul), PixelFormat2.Rgba64 },
        { new ImageDecoder.ColorKey(SKColorType.RgF16, SKAlphaType.Opaque), PixelFormat2.Rgb48 },
        { new ImageDecoder.ColorKey(SKColorType.Alpha16, SKAlphaType.Unpremul), PixelFormat2.Rgba64 },
        { new ImageDecoder.ColorKey(SKColorType.Rg1616, SKAlphaType.Opaque), PixelFormat2.Rgb48 },
        { new ImageDecoder.ColorKey(SKColorType.Rgba16161616, SKAlphaType.Opaque), PixelFormat2.Rgb48 },
        { new ImageDecoder.ColorKey(SKColorType.Rgba16161616, SKAlphaType.Unpremul), PixelFormat2.Rgba64 },
        { new ImageDecoder.ColorKey(SKColorType.Rgba16161616, SKAlphaType.Premul), PixelFormat2.Prgba64 },
    };

    /// <summary>
    /// Table from PixelFormat2 to a Skia ColorKey, built once by CreateColorKeyByFormat.
    /// </summary>
    [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
    private static readonly BiMap<PixelFormat2, ImageDecoder.ColorKey> ColorKeyByFormat = CreateColorKeyByFormat();

    /// <summary>
    /// Only four formats are listed. Rgb24 and Cmyk32 both point at Rgba8888/Opaque and differ only
    /// in the PixelConverter passed as the third argument. Gray8 and Bgra32 are paired with Skia
    /// keys of the same layout and get no converter.
    /// </summary>
    private static BiMap<PixelFormat2, ImageDecoder.ColorKey> CreateColorKeyByFormat()
    {
        var map = new BiMap<PixelFormat2, ImageDecoder.ColorKey>();
        map.khs(PixelFormat2.Gray8, new ImageDecoder.ColorKey(SKColorType.Gray8, SKAlphaType.Opaque));
        map.khs(PixelFormat2.Rgb24, new ImageDecoder.ColorKey(SKColorType.Rgba8888, SKAlphaType.Opaque), PixelConverter.Bgra32ToRgb24);
        map.khs(PixelFormat2.Bgra32, new ImageDecoder.ColorKey(SKColorType.Bgra8888, SKAlphaType.Unpremul));
        map.khs(PixelFormat2.Cmyk32, new ImageDecoder.ColorKey(SKColorType.Rgba8888, SKAlphaType.Opaque), PixelConverter.BgraToCmyk);
        return map;
    }

    /// <summary>
    /// Shared driver for the canvas operations. It gets the source NativeBitmap from the holder and
    /// returns false if that fails. It then creates an n by o target with the source's colour and
    /// alpha type, or with Bgra8888 unpremultiplied when c is true. When b is true, it first
    /// stretches the whole source over the target. The callback s then draws using
    /// nearest-neighbour sampling and the full target rectangle. If the callback returns false, the
    /// method returns before Flush.
    /// </summary>
    private static bool RenderWithCanvas(FrameHolder a, bool b, bool c, int n, int o, Func<SKCanvas, SKBitmap, SKSamplingOptions, SKRect, bool> s)
    {
        if (!a.__n655209e490d61c3fa101ede1(out NativeBitmap x))
            return false;

        SKBitmap? y = null;
        try
        {
            // The bitmap from ovo is disposed when drawing ends. y is declared outside this block
            // so the finally below can pass it to ovp.
            using (var aa = x.ovo())
            {
                y = new SKBitmap(!c
                    ? new SKImageInfo(n, o, aa.Info.ColorType, aa.Info.AlphaType)
                    : new SKImageInfo(n, o, SKColorType.Bgra8888, SKAlphaType.Unpremul));

                using (var ca = new SKCanvas(y))
                {
                    var da = new SKSamplingOptions(SKFilterMode.Nearest);
                    var z = new SKRect(0, 0, n, o);
                    // Only TryOverlay sets b, so its shapes land on a copy of the source. The
                    // other callbacks draw the source themselves.
                    if (b)
                        ca.DrawBitmap(aa, z, da);
                    if (!s.Invoke(ca, aa, da, z))
                        return false;

                    ca.Flush();
                    return true;
                }
            }
        }
        finally
        {
            // This runs on success, on a false callback and on an exception alike. ovp therefore
            // receives the target bitmap, or null if creating it threw. With c set, gdf is given
            // Bgra32, which matches the Bgra8888 unpremultiplied target chosen above.
            x.ovp(y);
            if (c)
                x.gdf(PixelFormat2.Bgra32);
        }
    }

    /// <summary>
    /// Builds an SKColor from the four values returned by sku: the first out value becomes alpha
    /// and the next three become red, green and blue. When sku returns false, the colour is
    /// magenta.
    /// </summary>
    private static SKColor ReadColor(PaletteEntry a)
    {
        return a.sku(out var b, out var c, out var n, out var o)
            ? new SKColor(c, n, o, b)
            : SKColors.Magenta;
    }

    /// <summary>
    /// Turns a point list into a closed polygon: it moves to the first point, draws a straight line
    /// to each following point, and Close joins the last point back to the first. An empty list
    /// makes First throw InvalidOperationException. A single point gives a degenerate closed
    /// contour.
    /// </summary>
    private static SKPath BuildPath(IList<Vector2> a)
    {
        using var b = new SKPathBuilder();

        var c = a.First();
        b.MoveTo(c.X, c.Y);

        foreach (var o in a.Skip(1))
            b.LineTo(o.X, o.Y);

        b.Close();
        return b.Snapshot();
    }

    public override bool TryCreateImage(DecodeRequest a, out ImageReader? b)
    {
        b = default;

        // Returns false, with the reader left null, when pbt() is zero or aoln() is not PNG or
        // JPEG.
        if (a.pbt() == 0)
            return false;

        if (!IsSupportedFormat(a.aoln()))
            return false;

        if (a.pbt() == 0 && a.aoln() == ImageFormat2.Gif)
            return false;

        // CreateCodec throws NotSupportedException when Skia cannot recognise the data, so this
        // method can still fail by exception after the checks pass.
        b = CreateCodec(a.aolp());
        return true;
    }

    public override bool TryWriteImage(EncodeOptions a)
    {
        if (!IsSupportedFormat(a.gcc()))
            return false;

        khf(a);
        return true;
    }

    public override bool TryCrop(CropOperation a)
    {
        // The target is plo() by plq() pixels, and the callback copies a source rectangle of that
        // same size onto it.
        return RenderWithCanvas(a.pli(), false, false, a.plo(), a.plq(), (b, c, d, n) =>
        {
            // The source rectangle starts at (plk(), plm()). Example: plk=10, plm=20, plo=100,
            // plq=50 copies source pixels from (10,20) to (110,70) into a 100 by 50 bitmap.
            var o = new SKRect((float)a.plk(), (float)a.plm(), (float)(a.plk() + a.plo()), (float)(a.plm() + a.plq()));
            b.DrawBitmap(c, o, n, d);
            return true;
        });
    }

    public override bool TryClip(ClipSource a)
    {
        // The target has the same width and height as the source in the holder.
        return RenderWithCanvas(a.aolt(), false, false, a.aolt().__na594f07bb22a6f8f415d0cda().Width(), a.aolt().__na594f07bb22a6f8f415d0cda().__n0eeaa02d111b4e8164b8bcec(), (b, c, d, n) =>
        {
            var o = new SKRect(0, 0, c.Width, c.Height);

            using var p = new SKPathBuilder();

            // Each polygon is appended as its own contour of one combined path.
            foreach (var x in a.aolv())
                p.AddPath(BuildPath(x), SKPathAddMode.Append);

            using var q = p.Snapshot();
            // Difference removes the union of all the polygons from the clip. The draw that
            // follows therefore covers the source everywhere except inside the shapes, and those
            // pixels are not drawn.
            b.ClipRegion(new SKRegion(q), SKClipOperation.Difference);
            b.DrawBitmap(c, o, n, d);
            return true;
        });
    }

    public override bool TryOverlay(ShapeBuffer a)
    {
        return RenderWithCanvas(a.Source(), true, false, a.Source().__na594f07bb22a6f8f415d0cda().Width(), a.Source().__na594f07bb22a6f8f415d0cda().__n0eeaa02d111b4e8164b8bcec(), (b, c, d, n) =>
        {
            // Each segment's bitmap is drawn unscaled at the point built from start and length. If
            // any segment's bitmap cannot be fetched, the overlay returns false and drawing stops.
            // RenderWithCanvas still passes the partly drawn target to ovp.
            foreach (var x in a.Segments())
            {
                if (!x.typeface.__n655209e490d61c3fa101ede1(out NativeBitmap y))
                    return false;

                var s = new SKPoint((float)x.start, (float)x.length);
                b.DrawBitmap(y.ovo(), s, d);
            }

            return true;
        });
    }

    public override bool TryPassthrough(ResizeOperation a)
    {
        // The output is antq() by anto(). The whole source is stretched onto the whole target with
        // nearest sampling, so the resize has no smoothing.
        return RenderWithCanvas(a.antm(), false, false, a.antq(), a.anto(), static (a, b, c, n) =>
        {
            var o = new SKRect(0, 0, b.Width, b.Height);
            a.DrawBitmap(b, o, n, c);
            return true;
        });
    }

    public override bool TryTransform(OrientationRequest a)
    {
        // keg splits acwo() into a rotation angle q in degrees and two flags: t mirrors the x axis
        // and u mirrors the y axis.
        var (q, t, u) = BlockWriter.keg(a.acwo());

        return RenderWithCanvas(a.acwm(), false, false, a.acwq(), a.acws(), (b, c, d, n) =>
        {
            // Canvas transforms apply to drawn points in reverse order. Each source point is first
            // shifted so the source centre sits at the origin, then rotated by q, then mirrored,
            // then moved to the centre of the acwq() by acws() output. Example: take a 200 by 100
            // source with q=90 and a 100 by 200 output. The source centre (100,50) moves to the
            // origin, stays there through the rotation, and ends at (50,100), the output centre.
            b.Translate(a.acwq() / 2f, a.acws() / 2f);

            if (t || u)
                b.Scale(t ? -1 : 1, u ? -1 : 1);

            // A zero angle skips the rotate call, and the scale call is skipped when neither flag
            // is set.
            if (q != 0)
                b.RotateDegrees(q);

            b.Translate(
                -a.acwm().__na594f07bb22a6f8f415d0cda().Width() / 2f,
                -a.acwm().__na594f07bb22a6f8f415d0cda().__n0eeaa02d111b4e8164b8bcec() / 2f);
            b.DrawBitmap(c, 0, 0, d);
            return true;
        });
    }

    public override bool __nffca6a870cc8aac81cd00c27(ColorMatrixSource a)
    {
        // c is true here, so the output is a Bgra32 bitmap at the source's size.
        return RenderWithCanvas(a.amjn(), false, true, a.amjn().__na594f07bb22a6f8f415d0cda().Width(), a.amjn().__na594f07bb22a6f8f415d0cda().__n0eeaa02d111b4e8164b8bcec(), (b, c, d, n) =>
        {
            var o = a.amjp();
            var p = new float[20];

            // Skia takes 20 floats as four rows of five: red, green, blue and alpha factors
            // followed by an offset. amjp() is indexed [column, row], so the loop transposes it.
            // Example: o[4,0] lands in p[4], the red row's offset, and o[0,3] lands in p[15].
            for (var s = 0; s < 5; s++)
            {
                for (var x = 0; x < 4; x++)
                    p[x * 5 + s] = o[s, x];
            }

            using var q = new SKPaint { ColorFilter = SKColorFilter.CreateColorMatrix(p) };
            var z = new SKRect(0, 0, c.Width, c.Height);
            b.DrawBitmap(c, z, n, d, q);
            return true;
        });
    }

    public override string CodecName()
    {
        return StringResources.GetString(1104347651);
    }

    public override string CodecExtension()
    {
        return StringResources.GetString(1104347699);
    }

    /// <summary>
    /// Reads the stream into SKData and asks Skia for a codec. A null codec means the data was not
    /// recognised, so the data is released before NotSupportedException is thrown with CodecName()
    /// as its prefix. On success, the reader receives the stream, the detected format, the data and
    /// the codec.
    /// </summary>
    public override ImageReader CreateCodec(Stream a)
    {
        var b = SKData.Create(a);
        var c = SKCodec.Create(b);

        if (c == null)
        {
            b.Dispose();
            throw new NotSupportedException(CodecName() + StringResources.GetString(1104355175));
        }

        return new ImageDecoder.CodecFrameReader(a, ImageDecoder.CodecFrameReader.FormatOf(c), b, c);
    }

    /// <summary>
    /// PNG and JPEG, the keys of SkiaPixelEncoder.EncodedFormats, are the only formats that count
    /// as supported, for reading as well as writing.
    /// </summary>
    public override bool IsSupportedFormat(ImageFormat2 a)
    {
        return ImageDecoder.SkiaPixelEncoder.EncodedFormats.ContainsKey(a);
    }

    public override ImageEncoder2 CreateEncoder(EncodeOptions a)
    {
        return new ImageDecoder.SkiaPixelEncoder(a);
    }

    /// <summary>
    /// Decodes the whole stream and asks khe for a target size x by y and a resampleScale. When khe
    /// returns true, the bitmap is drawn scaled onto a premultiplied surface in the platform colour
    /// type. Otherwise the bitmap is re-encoded at its own size. The output is JPEG when the source
    /// is detected as JPEG and PNG otherwise, with quality 76 passed to Encode.
    /// </summary>
    public override Stream ResizeImage(Stream a, double b, double c, double n)
    {
        using var ap = SKData.Create(a);

        using var aq = SKBitmap.Decode(ap);

        SKImage? s = default;
        try
        {
            if (CodecBase2.khe(aq.Width, aq.Height, b, c, n, out var x, out var y, out var resampleScale))
            {
                using (var z = SKSurface.Create(new SKImageInfo(x, y, SKImageInfo.PlatformColorType, SKAlphaType.Premul)))
                {
                    using var zz = z.Canvas;
                    // Resampling at a scale above 0.5 uses bilinear filtering with nearest
                    // mipmaps; at 0.5 or below it uses the Mitchell cubic resampler. Example:
                    // resampleScale 0.8 picks bilinear, and 0.25 picks Mitchell.
                    var ab = resampleScale > 0.5
                        ? new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.Nearest)
                        : new SKSamplingOptions(SKCubicResampler.Mitchell);

                    zz.DrawBitmap(aq, new SKRect(0, 0, aq.Width, aq.Height), new SKRect(0, 0, x, y), ab);
                    zz.Flush();

                    s = z.Snapshot();
                }
            }
            else
            {
                s = SKImage.FromBitmap(aq);
            }

            using var ac = s.Encode(ImageReader.DetectFormat(a, out string td) == ImageFormat2.Jpeg
                ? SKEncodedImageFormat.Jpeg
                : SKEncodedImageFormat.Png, 76);

            // x*y*4 is only an initial capacity of four bytes per pixel, and the stream grows if
            // the encoded data is larger.
            var ad = new MemoryStream(x * y * 4);
            ac.SaveTo(ad);

            // Both streams are rewound so that the caller can read the result from the start and
            // reuse the input.
            a.Position = 0;
            ad.Position = 0;
            return ad;
        }
        finally
        {
            // s is disposed here because either branch may have created it before Encode or SaveTo
            // throws.
            s?.Dispose();
        }
    }

    /// <summary>
    /// Writes a RasterImage as PNG or JPEG through an SKPixmap. For each output format it supplies
    /// a table from source PixelFormat2 to the Skia key the pixels are converted into, together
    /// with a converter chain. EncodeCore wraps the buffer it is given, converts once more through
    /// ReadPixels when the requested key differs, and encodes with default options.
    /// </summary>
    private sealed class SkiaPixelEncoder : TextureEncoderBase<ImageDecoder.ColorKey>
    {
        /// <summary>
        /// These keys are also what ImageDecoder.IsSupportedFormat checks.
        /// </summary>
        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        internal static readonly Dictionary<ImageFormat2, SKEncodedImageFormat> EncodedFormats = new Dictionary<ImageFormat2, SKEncodedImageFormat>()
        {
            { ImageFormat2.Png, SKEncodedImageFormat.Png },
            { ImageFormat2.Jpeg, SKEncodedImageFormat.Jpeg },
        };

        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        private static readonly Dictionary<ImageFormat2, BiMap<PixelFormat2, ImageDecoder.ColorKey>> FormatTables = CreateFormatTables();

        internal SkiaPixelEncoder(EncodeOptions a)
            : base(a)
        { }

        /// <summary>
        /// PNG keeps transparency: indexed and alpha-carrying formats target unpremultiplied
        /// Bgra8888, the rest target opaque Bgra8888, and grey levels are widened to Gray8 and then
        /// to Bgra32. In the JPEG table every key is opaque, and grey formats stay as Gray8 instead
        /// of being expanded.
        /// </summary>
        private static Dictionary<ImageFormat2, BiMap<PixelFormat2, ImageDecoder.ColorKey>> CreateFormatTables()
        {
            var opaque = new ImageDecoder.ColorKey(SKColorType.Bgra8888, SKAlphaType.Opaque);
            var unpremul = new ImageDecoder.ColorKey(SKColorType.Bgra8888, SKAlphaType.Unpremul);
            var gray = new ImageDecoder.ColorKey(SKColorType.Gray8, SKAlphaType.Opaque);

            var png = new BiMap<PixelFormat2, ImageDecoder.ColorKey>();
            png.khs(PixelFormat2.BlackWhite, opaque, PixelConverter.Combine(PixelConverter.BlackWhiteToGray8, PixelConverter.Gray8ToBgra32));
            png.khs(PixelFormat2.Gray2, opaque, PixelConverter.Combine(PixelConverter.Gray2ToGray8, PixelConverter.Gray8ToBgra32));
            png.khs(PixelFormat2.Gray4, opaque, PixelConverter.Combine(PixelConverter.Gray4ToGray8, PixelConverter.Gray8ToBgra32));
            png.khs(PixelFormat2.Gray8, opaque, PixelConverter.Gray8ToBgra32);
            png.khs(PixelFormat2.Gray16, opaque, PixelConverter.Combine(PixelConverter.Gray16ToGray8, PixelConverter.Gray8ToBgra32));
            png.khs(PixelFormat2.Indexed1, unpremul, PixelConverter.Indexed1ToBgra32);
            png.khs(PixelFormat2.Indexed2, unpremul, PixelConverter.Indexed2ToBgra32);
            png.khs(PixelFormat2.Indexed4, unpremul, PixelConverter.Indexed4ToBgra32);
            png.khs(PixelFormat2.Indexed8, unpremul, PixelConverter.Indexed8ToBgra32);
            png.khs(PixelFormat2.Rgb24, opaque, PixelConverter.Combine(PixelConverter.Rgb24Swap, PixelConverter.Rgb24ToBgra32Opaque));
            png.khs(PixelFormat2.Bgra32, unpremul);
            png.khs(PixelFormat2.Pbgra32, unpremul, PixelConverter.Pbgra32ToBgra32);
            png.khs(PixelFormat2.Rgb48, opaque, PixelConverter.Combine(PixelConverter.Rgb48ToRgb24, PixelConverter.Rgb24Swap, PixelConverter.Rgb24ToBgra32Opaque));
            png.khs(PixelFormat2.Rgba64, unpremul, PixelConverter.Combine(PixelConverter.neg, PixelConverter.Bgra32RedBlueSwap));
            png.khs(PixelFormat2.Prgba64, unpremul, PixelConverter.Combine(PixelConverter.Prgba64Unpremultiply, PixelConverter.neg, PixelConverter.Bgra32RedBlueSwap));
            png.khs(PixelFormat2.Cmyk32, opaque, PixelConverter.Combine(PixelConverter.Bgra32ColorAdaptation, PixelConverter.Bgra32RedBlueSwap));

            var jpeg = new BiMap<PixelFormat2, ImageDecoder.ColorKey>();
            jpeg.khs(PixelFormat2.BlackWhite, gray, PixelConverter.BlackWhiteToGray8);
            jpeg.khs(PixelFormat2.Gray2, gray, PixelConverter.Gray2ToGray8);
            jpeg.khs(PixelFormat2.Gray4, gray, PixelConverter.Gray4ToGray8);
            jpeg.khs(PixelFormat2.Gray8, gray);
            jpeg.khs(PixelFormat2.Gray16, gray, PixelConverter.Gray16ToGray8);
            jpeg.khs(PixelFormat2.Indexed1, opaque, PixelConverter.Indexed1ToBgra32);
            jpeg.khs(PixelFormat2.Indexed2, opaque, PixelConverter.Indexed2ToBgra32);
            jpeg.khs(PixelFormat2.Indexed4, opaque, PixelConverter.Indexed4ToBgra32);
            jpeg.khs(PixelFormat2.Indexed8, opaque, PixelConverter.Indexed8ToBgra32);
            jpeg.khs(PixelFormat2.Rgb24, opaque, PixelConverter.Combine(PixelConverter.Rgb24Swap, PixelConverter.Rgb24ToBgra32Opaque));
            jpeg.khs(PixelFormat2.Bgra32, opaque);
            jpeg.khs(PixelFormat2.Pbgra32, opaque, PixelConverter.Pbgra32ToBgra32);
            jpeg.khs(PixelFormat2.Rgb48, opaque, PixelConverter.Combine(PixelConverter.Rgb48ToRgb24, PixelConverter.Rgb24Swap, PixelConverter.Rgb24ToBgra32Opaque));
            jpeg.khs(PixelFormat2.Rgba64, opaque, PixelConverter.Combine(PixelConverter.neg, PixelConverter.Bgra32RedBlueSwap));
            jpeg.khs(PixelFormat2.Prgba64, opaque, PixelConverter.Combine(PixelConverter.Prgba64Unpremultiply, PixelConverter.neg, PixelConverter.Bgra32RedBlueSwap));
            jpeg.khs(PixelFormat2.Cmyk32, opaque, PixelConverter.Combine(PixelConverter.Bgra32ColorAdaptation, PixelConverter.Bgra32RedBlueSwap));

            return new Dictionary<ImageFormat2, BiMap<PixelFormat2, ImageDecoder.ColorKey>>()
            {
                { ImageFormat2.Png, png },
                { ImageFormat2.Jpeg, jpeg },
            };
        }

        protected override IDictionary<ImageFormat2, BiMap<PixelFormat2, ImageDecoder.ColorKey>> GetEncodingTables()
        {
            return FormatTables;
        }

        /// <summary>
        /// Gives the bits per pixel of the key's colour type: Bgra8888 gives 4*8 = 32, and Gray8
        /// gives 8.
        /// </summary>
        protected override int GetEntryLength(ImageDecoder.ColorKey a)
        {
            return a.ColorType.GetBytesPerPixel() * 8;
        }

        protected override void EncodeCore(RasterImage a, ArraySegment<byte> b, ImageDecoder.ColorKey c, ImageDecoder.ColorKey n, PixelFormat2 o)
        {
            // c is the key the buffer b is laid out in, and n is the key requested for output. The
            // bytes of GetPixelData() are read as an ICC profile to give the colour space.
            var s = new SKImageInfo(a.Width(), a.__n0eeaa02d111b4e8164b8bcec(), c.ColorType, c.AlphaType, LoadColorSpace(a.GetPixelData()));
            // Pinning keeps b's array fixed while Skia reads it through pointer y. The row stride
            // comes from amor, using c's bits per pixel and the width.
            using (var x = PinnedBuffer.PinArray(b.Array!, b.Offset, out var y))
            {
                using var z = new SKPixmap(s, y, ImageMath.amor(c.ColorType.GetBytesPerPixel() * 8, s.Width));

                // When the keys differ, a new pinned buffer of stride times height receives the
                // pixels converted by ReadPixels, with the same size and colour space. If
                // ReadPixels fails, encoding falls back to the unconverted pixmap z below.
                if (n != c)
                {
                    var aa = ImageMath.amor(n.ColorType.GetBytesPerPixel() * 8, s.Width);
                    using var zz = PinnedBuffer.PinArray(new byte[aa * s.Height], 0, out var ab);
                    using var ac = new SKPixmap(s.WithColorType(n.ColorType).WithAlphaType(n.AlphaType), ab, aa);

                    if (z.ReadPixels(ac))
                    {
                        // khx() and khw() are passed as the target format and the output stream
                        // that EncodePixmap takes.
                        EncodePixmap(ac, khx(), khw());
                        return;
                    }
                }

                EncodePixmap(z, khx(), khw());
            }
        }

        private static SKColorSpace? LoadColorSpace(byte[] a)
        {
            // A null array, or bytes that Skia cannot parse as an ICC profile, give null, and the
            // image info then has no colour space.
            if (a == null)
                return null;

            var b = SKColorSpaceIccProfile.Create(a);
            if (b == null)
                return null;

            return SKColorSpace.CreateIcc(b);
        }

        /// <summary>
        /// Encodes with Skia's default JPEG or PNG options. Any other format throws
        /// NotSupportedException.
        /// </summary>
        private static void EncodePixmap(SKPixmap a, ImageFormat2 b, Stream c)
        {
            switch (b)
            {
                case ImageFormat2.Jpeg:
                    a.Encode(c, SKJpegEncoderOptions.Default);
                    return;

                case ImageFormat2.Png:
                    a.Encode(c, SKPngEncoderOptions.Default);
                    return;
            }

            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Value key pairing a Skia colour type with an alpha type. Equality and hashing use both
    /// fields, so it can key the dictionaries and BiMaps above. ToString joins the two enum names
    /// with a separator taken from the string resources.
    /// </summary>
    internal readonly struct ColorKey : IEquatable<ImageDecoder.ColorKey>
    {
        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        public readonly SKColorType ColorType;
        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        public readonly SKAlphaType AlphaType;

        public ColorKey(SKColorType a, SKAlphaType b)
        {
            ColorType = a;
            AlphaType = b;
        }

        public override bool Equals(object? a)
        {
            // Any object that is not a ColorKey, null included, compares unequal.
            return a is ImageDecoder.ColorKey ? Equals((ImageDecoder.ColorKey)a) : false;
        }

        public bool Equals(ImageDecoder.ColorKey a)
        {
            return ColorType == a.ColorType && AlphaType == a.AlphaType;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(ColorType, AlphaType);
        }

        public override string ToString()
        {
            return ColorType.ToString() + StringResources.GetString(1104334584) + AlphaType.ToString();
        }

        public static bool operator ==(ImageDecoder.ColorKey a, ImageDecoder.ColorKey b)
        {
            return a.ColorType == b.ColorType && a.AlphaType == b.AlphaType;
        }

        public static bool operator !=(ImageDecoder.ColorKey a, ImageDecoder.ColorKey b)
        {
            return a.ColorType != b.ColorType || a.AlphaType != b.AlphaType;
        }
    }
}
