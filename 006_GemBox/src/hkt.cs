/*
 * Turns an image stream into drawing-surface commands. CreateImageInfo picks a reader by detected
 * format, and TryDrawImageInfo draws through that reader when setup's level allows it. DrawPage
 * instead decodes one frame of an ImageReaderBase and dispatches on its pixel format to a Draw
 * method. Each Draw method declares the colour model and bits per component on the surface, then
 * has the frame decode into a per-format state whose CopyChunk callback deflates the pixels, plus
 * any alpha or mask plane, through WriteCompressed. Both paths size the surface in pixels and,
 * when both resolutions are known, move by pixels divided by resolution times 72.
 * MemoryStreamComparer compares streams by their backing buffer segment.
 */
using System;
using System.Buffers;
using System.IO;

static class ImageDecoder {
	/// <summary>
	/// Returns null for any format other than the four handled; for Jpeg2000 the flag passed on is
	/// true only when the detected name equals one resource string.
	/// </summary>
	static IImageInfo CreateImageInfo(Stream stream) {
        string formatName;
        switch (ImageReaderBase.DetectFormat(stream, out formatName)) {
            case ImageFormat2.Png:
                return new dje_z3JYS5BZYDM4NDCGR3J8VBYKK7752SJPNMSGMS26ALFJQNLZ_ejd(stream);
            case ImageFormat2.Jpeg:
                return new CodestreamReader(stream);
            case ImageFormat2.Jpeg2000:
                return new Jp2Image(stream, formatName == ResourceStrings.GetString(-1864924803));
            case ImageFormat2.Tiff:
                return new eev(stream);
            default:
                return null;
        }
    }

    /// <summary>
    /// Returns false with isHandled false for a null info or when the level test fails; __n0bfd...
    /// may set isHandled while refusing the page index from setup, and only a full draw returns
    /// true.
    /// </summary>
    static bool TryDrawImageInfo(IDrawingSurface surface, IImageInfo info, IPageSetup setup, ArrayPool<byte> pool, out bool isHandled) {
        isHandled = false;
        if (info == null) {
            return false;
        }

        // A zero requirement from info rules this path out; otherwise setup's value must be at
        // least the info's value.
        if (info.__nc16ad7b1ec6efadc20546f48() != 0 && setup.__n3ed4e19b575b614c4a9c79dd() >= info.__nc16ad7b1ec6efadc20546f48()) {
            if (!info.__n0bdfd177a2f4647b68782250(setup.__nb55d09f031dfb66972c27a14(), out isHandled)) {
                return false;
            }

            var width = info.__n340ff2d6081c18e10392f956();
            var height = info.__n1436947845479ea5a069846f();

            surface.SetSize(width, height);
            info.__nf5147081492306ff8137df00(surface, setup, pool);

            var rawData = info.__nf6f027276776ccdf999171b7();
            // Raw data is drawn only when setup enables it and the info actually supplies some.
            if (setup.__n28ffa87ccf5a83bbedc1aeef() && rawData != null) {
                surface.DrawRaw(rawData);
            }

            var horizontalResolution = info.__nf0512e8713b8233cec63941d();
            var verticalResolution = info.__n9feb4b2a083c668002dbaf53();

            // A NaN on either axis skips the move entirely; 600 pixels at resolution 300 gives 600
            // / 300 × 72 = 144.
            if (!double.IsNaN(horizontalResolution) && !double.IsNaN(verticalResolution)) {
                surface.MoveTo((width / horizontalResolution) * 72, (height / verticalResolution) * 72);
            }

            if (setup.__n86396f21f1d8b9785fdb4f5b()) {
                surface.ApplyTransform(info.__n41ff2bc3a00b9b6341b32ef3());
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Finish runs before the page check, so it happens even when the method returns false; an
    /// index at or past the page count returns false before any size is set.
    /// </summary>
    static bool DrawPage(IDrawingSurface surface, ImageReaderBase reader, IPageSetup setup, ArrayPool<byte> pool) {
        surface.Finish();
        if (setup.__nb55d09f031dfb66972c27a14() >= reader.GetPages().Count) {
            return false;
        }

        var frame = reader.GetPages().rgy(setup.__nb55d09f031dfb66972c27a14());
        var width = frame.__n340ff2d6081c18e10392f956();
        var height = frame.__n1436947845479ea5a069846f();

        surface.SetSize(width, height);

        var format = frame.__nbfee1a49d3ef986fb63a1347();
        // Any format not listed falls back to the Bgra32 path.
        switch (format) {
            case DecodeOptions.BlackWhite:
            case DecodeOptions.Gray2:
            case DecodeOptions.Gray4:
            case DecodeOptions.Gray8:
                DrawGray(surface, frame, format, pool);
                break;
            case DecodeOptions.Gray16:
                DrawGray16(surface, frame, setup, pool);
                break;
            case DecodeOptions.Indexed1:
            case DecodeOptions.Indexed2:
            case DecodeOptions.Indexed4:
            case DecodeOptions.Indexed8:
                DrawIndexed(surface, frame, format, setup, pool);
                break;
            case DecodeOptions.Rgb24:
                DrawRgb24(surface, frame, pool);
                break;
            case DecodeOptions.Bgra32:
            case DecodeOptions.Pbgra32:
                DrawBgra(surface, frame, format, setup, pool);
                break;
            case DecodeOptions.Rgb48:
                DrawRgb48(surface, frame, setup, pool);
                break;
            case DecodeOptions.Rgba64:
            case DecodeOptions.Prgba64:
                DrawRgba64(surface, frame, format, setup, pool);
                break;
            case DecodeOptions.Cmyk32:
                DrawCmyk(surface, frame, pool);
                break;
			default:
                DrawBgra(surface, frame, DecodeOptions.Bgra32, setup, pool);
                break;
        }

        var horizontalResolution = frame.__nf0512e8713b8233cec63941d();
        var verticalResolution = frame.__n9feb4b2a083c668002dbaf53();

        if (!double.IsNaN(horizontalResolution) && !double.IsNaN(verticalResolution)) {
            surface.MoveTo((width / horizontalResolution) * 72, (height / verticalResolution) * 72);
        }

        if (setup.__n86396f21f1d8b9785fdb4f5b()) {
            // Orientation is read from the reader's format and stream, not from the frame as in
            // TryDrawImageInfo.
            surface.ApplyTransform(ImageReaderBase.ReadOrientation(reader.GetFormat(), reader.GetStream()));
        }
        return true;
    }

    /// <summary>
    /// Covers 1-, 2-, 4- and 8-bit grey, with the bit count taken from the format by apjl and
    /// passed through SetStrokeWidth before decoding starts the CopyChunk callbacks.
    /// </summary>
    static void DrawGray(IDrawingSurface surface, ImageFrame2 frame, DecodeOptions format, ArrayPool<byte> pool) {
        var state = new Gray1CopyState {
            target = surface,
            frame = frame
        };

        state.target.DrawImage(ColorModel.Gray, null, state.frame.__nc2033ba127ba5fba48cdb935(), false);
        state.bitDepth = SizeHelper.apjl(format);
        state.target.SetStrokeWidth(state.bitDepth);
        state.frame.__n0bf8ba3929680a2df0562cc4(state.CopyChunk, format, null, default, pool);
    }

    static void DrawGray16(IDrawingSurface surface, ImageFrame2 frame, IPageSetup setup, ArrayPool<byte> pool) {
        var state = new Gray16CopyState {
            target = surface,
            frame = frame
        };

        // Below a level of 15, the 16-bit frame is drawn by asking it to decode as 8-bit grey
        // instead.
        if (setup.__n3ed4e19b575b614c4a9c79dd() >= 15) {
            state.target.DrawImage(ColorModel.Gray, null, state.frame.__nc2033ba127ba5fba48cdb935(), false);
            state.target.SetStrokeWidth(16);
            state.frame.__n0bf8ba3929680a2df0562cc4(state.CopyChunk, DecodeOptions.Gray16, DecodeHints.auln, default, pool);
        } else {
            DrawGray(state.target, state.frame, DecodeOptions.Gray8, pool);
        }
    }

    /// <summary>
    /// The palette's alpha values become transparencyTable, and the same conversion sets
    /// hasTransparency as a side effect, so ConvertAll must run before the flag is read when
    /// choosing the filter.
    /// </summary>
    static void DrawIndexed(IDrawingSurface surface, ImageFrame2 frame, DecodeOptions format, IPageSetup setup, ArrayPool<byte> pool) {
        var state = new IndexedCopyState {
            frame = frame,
            context = setup,
            target = surface
        };

        state.palette = state.frame.__ne3b8b155320eb6173d3d1e72();
        // The flag is cleared before the conversion, so only an alpha other than 255 in the
        // current palette can set it.
        state.hasTransparency = false;
        state.transparencyTable = Array.ConvertAll(state.palette, state.MapPaletteIndex);
        state.bitDepth = SizeHelper.apjl(format);
        // With transparency, a PixelShiftFilter makes the decoder leave, after the packed indices,
        // a one-byte-per-pixel copy that CopyChunk turns into a mask.
        state.frame.__n0bf8ba3929680a2df0562cc4(state.CopyChunk, format, state.hasTransparency ? new PixelShiftFilter(state.bitDepth) : null, default, pool);
    }

    static void DrawRgb24(IDrawingSurface surface, ImageFrame2 frame, ArrayPool<byte> pool) {
        var state = new Rgb24CopyState {
            target = surface,
            frame = frame
        };

        state.target.DrawImage(ColorModel.Rgb, null, state.frame.__nc2033ba127ba5fba48cdb935(), false);
        state.target.SetStrokeWidth(8);
        state.frame.__n0bf8ba3929680a2df0562cc4(state.CopyChunk, DecodeOptions.Rgb24, null, default, pool);
    }

    /// <summary>
    /// Alpha is written as a separate 8-bit layer only when setup's level is at least 14 and its
    /// flag is set; otherwise decoding gets a transparency hint built from the optional background
    /// colour.
    /// </summary>
    static void DrawBgra(IDrawingSurface surface, ImageFrame2 frame, DecodeOptions format, IPageSetup setup, ArrayPool<byte> pool) {
        var state = new BgraCopyState {
            frame = frame,
            target = surface,
            format = format
        };

        state.target.DrawImage(ColorModel.Rgb, null, state.frame.__nc2033ba127ba5fba48cdb935(), false);
        state.target.SetStrokeWidth(8);

        state.useAlpha = setup.__n3ed4e19b575b614c4a9c79dd() >= 14 && setup.__nbfc1fff56d499c0efdcd1402();

        DecodeHints hints;

        var background = setup.__n2ff7b1dec46c57dee8adca6c();
		// Transparency stays null on the alpha path; CopyChunk reads it only when useAlpha is
		// false, so it is never used there.
		state.transparency = null;
        if (state.useAlpha) {
            hints = DecodeHints.aulv(DecodeHints.aula, DecodeHints.aukj);
        } else {
            // Only Pbgra32 adds the auko hint; for Bgra32 a null entry is passed to aulv in its
            // place.
            var premultiplied = state.format == DecodeOptions.Pbgra32 ? DecodeHints.auko : null;
            state.transparency = new jva(background.HasValue, background.GetValueOrDefault());
            hints = DecodeHints.aulv(premultiplied, DecodeHints.aula, state.transparency);
        }

        state.frame.__n0bf8ba3929680a2df0562cc4(state.CopyChunk, state.format, hints, default, pool);
    }

    static void DrawRgb48(IDrawingSurface surface, ImageFrame2 frame, IPageSetup setup, ArrayPool<byte> pool) {
        var state = new Rgb48CopyState {
            target = surface,
            frame = frame
        };

        // Below a level of 15, the 48-bit frame falls back to the 24-bit RGB path.
        if (setup.__n3ed4e19b575b614c4a9c79dd() >= 15) {
            state.target.DrawImage(ColorModel.Rgb, null, state.frame.__nc2033ba127ba5fba48cdb935(), false);
            state.target.SetStrokeWidth(16);
            state.frame.__n0bf8ba3929680a2df0562cc4(state.CopyChunk, DecodeOptions.Rgb48, DecodeHints.aulp, default, pool);
        } else {
            DrawRgb24(state.target, state.frame, pool);
        }
    }

    static void DrawRgba64(IDrawingSurface surface, ImageFrame2 frame, DecodeOptions format, IPageSetup setup, ArrayPool<byte> pool) {
        var state = new Rgba64CopyState {
            frame = frame,
            target = surface,
            format = format
        };

        // Below a level of 15, the 64-bit frame falls back to the Bgra32 path, which applies its
        // own alpha rules.
        if (setup.__n3ed4e19b575b614c4a9c79dd() >= 15) {
            state.target.DrawImage(ColorModel.Rgb, null, state.frame.__nc2033ba127ba5fba48cdb935(), false);
            state.target.SetStrokeWidth(16);
            state.frame.__n0bf8ba3929680a2df0562cc4(state.CopyChunk, format, DecodeHints.aulv(DecodeHints.aulq, DecodeHints.auku), default, pool);
        } else {
            DrawBgra(state.target, state.frame, DecodeOptions.Bgra32, setup, pool);
        }
    }

    static void DrawCmyk(IDrawingSurface surface, ImageFrame2 frame, ArrayPool<byte> pool) {
        var state = new CmykCopyState {
            target = surface,
            frame = frame
        };

        // An embedded profile is kept only when ibb reports a CMYK colour model; any other profile
        // is dropped and null is passed.
        var profile = state.frame.__nc2033ba127ba5fba48cdb935();
        if (profile != null) {
            var profileReader = new ibb(profile);

            if (profileReader.budr() != ColorModel.Cmyk) {
                profile = null;
            }
        }

        state.target.DrawImage(ColorModel.Cmyk, null, profile, false);
        state.target.SetStrokeWidth(8);
        state.frame.__n0bf8ba3929680a2df0562cc4(state.CopyChunk, DecodeOptions.Cmyk32, null, default, pool);
    }

    /// <summary>
    /// Only the first height × apjr(width × components, bitsPerComponent) bytes of data are
    /// written, so mask bytes stored after the pixels in the same chunk are left out. Predictor 15
    /// is used for 8- and 16-bit data, and 1 for sub-byte data and 1-bit masks.
    /// </summary>
    static void WriteCompressed(IDrawingSurface surface, Span<byte> data, int height, int predictor, int width, int components, int bitsPerComponent) {
        var length = height * SizeHelper.apjr(width * components, bitsPerComponent);
        var deflateStream = new DeflateCompressStream(new ZlibHeader(8, 7, false, 2, 0u), surface.OpenRegion(predictor, bitsPerComponent, width, components), false);

        Stream output = deflateStream;
        if (predictor > 1) {
            // Any predictor above 1 is cast straight to PngFilterKind, and the filter stream sits
            // in front of the deflate stream.
            output = new PngEncodeStream((PngFilterKind)(byte)predictor, width, components, bitsPerComponent, deflateStream, false);
        }

        // Disposing the outermost stream at the end of this block completes the compressed region.
        using (Stream stream = output) {
            BigEndianReader2.axkh(stream, data.Slice(0, length));
        }
    }

    /// <summary>
    /// Holds everything CopyChunk needs for a 32-bit frame, because the decode callback receives
    /// only the chunk.
    /// </summary>
    private sealed class BgraCopyState {
        public ImageFrame2 frame;
        public bool useAlpha;
        public IDrawingSurface target;
        public DecodeOptions format;
        public jva transparency;

        /// <summary>
        /// Offsets are built from chunk.Array, so chunk.Offset is added by hand. The mask starts 4
        /// × width × height bytes in; for example, width 4 and height 3 put 12 alpha bytes at
        /// offset + 48. The mask is written before the colour data.
        /// </summary>
        internal void CopyChunk(ArraySegment<byte> chunk) {
            var width = frame.__n340ff2d6081c18e10392f956();
            var height = frame.__n1436947845479ea5a069846f();
            var maskOffset = chunk.Offset + 4 * width * height;

            if (useAlpha) {
                var layer = target.BeginLayer(8);
                WriteCompressed(layer, new Span<byte>(chunk.Array, maskOffset, width * height), height, 15, width, 1, 8);
                if (format == DecodeOptions.Pbgra32) {
                    layer.Clear();
                }
            } else if (transparency.cgim()) {
                // With no alpha layer, a 1-bit mask of apjr(1, width) bytes per row goes to the
                // surface returned by Save, only when the transparency object reports one through
                // cgim.
                WriteCompressed(target.Save(), new Span<byte>(chunk.Array, maskOffset, SizeHelper.apjr(1, width) * height), height, 1, width, 1, 1);
            }

            // The colour pass is written as three 8-bit components per pixel, starting at the
            // chunk's beginning.
            WriteCompressed(target, chunk, height, 15, width, 3, 8);
        }
    }

    private sealed class Rgb48CopyState {
        public IDrawingSurface target;
        public ImageFrame2 frame;

        internal void CopyChunk(ArraySegment<byte> chunk) {
            WriteCompressed(target, chunk, frame.__n1436947845479ea5a069846f(), 15, frame.__n340ff2d6081c18e10392f956(), 3, 16);
        }
    }

    private sealed class Rgba64CopyState {
        public ImageFrame2 frame;
        public IDrawingSurface target;
        public DecodeOptions format;

        /// <summary>
        /// The 16-bit alpha plane starts 8 × width × height bytes in and is 2 × width × height
        /// long; width 4 and height 3 give 24 bytes at offset + 96.
        /// </summary>
        internal void CopyChunk(ArraySegment<byte> chunk) {
            var width = frame.__n340ff2d6081c18e10392f956();
            var height = frame.__n1436947845479ea5a069846f();

            var layer = target.BeginLayer(16);
            WriteCompressed(layer, new Span<byte>(chunk.Array, chunk.Offset + 8 * width * height, 2 * width * height), height, 15, width, 1, 16);
            if (format == DecodeOptions.Prgba64) {
                layer.Clear();
            }

            WriteCompressed(target, chunk, height, 15, width, 3, 16);
        }
    }

    private sealed class CmykCopyState {
        public IDrawingSurface target;
        public ImageFrame2 frame;

        internal void CopyChunk(ArraySegment<byte> chunk) {
            WriteCompressed(target, chunk, frame.__n1436947845479ea5a069846f(), 15, frame.__n340ff2d6081c18e10392f956(), 4, 8);
        }
    }

    private sealed class Gray16CopyState {
        public IDrawingSurface target;
        public ImageFrame2 frame;

        internal void CopyChunk(ArraySegment<byte> chunk) {
            WriteCompressed(target, chunk, frame.__n1436947845479ea5a069846f(), 15, frame.__n340ff2d6081c18e10392f956(), 1, 16);
        }
    }

    /// <summary>
    /// Decode filter that copies the packed indices to just after themselves and, for 1, 2 and 4
    /// bits, unpacks that copy so every pixel has its own byte.
    /// </summary>
    private sealed class PixelShiftFilter : DecodeHints {
        private readonly int bitDepth;

        public PixelShiftFilter(int bitDepth) {
            this.bitDepth = bitDepth;
        }

        /// <summary>
        /// Each row is given width extra bytes, room for one unpacked byte per pixel.
        /// </summary>
        public override int GetPaddedLength(int width) {
            return SizeHelper.apjr(bitDepth, width) + width;
        }

        public override void ShiftBytes(byte[] buffer, int offset, int width, int height) {
            var length = SizeHelper.apjr(bitDepth, width) * height;
            // Source and destination are adjacent blocks of the same length, so the copy does not
            // overlap itself.
            Buffer.BlockCopy(buffer, offset, buffer, offset + length, length);

            DecodeHints unpacker;
            switch (bitDepth) {
                case 1:
                    unpacker = DecodeHints.aujx;
                    break;
                case 2:
                    unpacker = DecodeHints.auka;
                    break;
                case 4:
                    unpacker = DecodeHints.aukc;
                    break;
                default:
                    unpacker = null;
                    break;
            }

            // An 8-bit depth has no unpacker, because its copy already holds one byte per pixel.
            if (unpacker != null) {
                unpacker.ShiftBytes(buffer, offset + length, width, height);
            }
        }
    }

    /// <summary>
    /// DrawImage is called from CopyChunk rather than before decoding, because the palette to
    /// declare depends on the remapping done on the decoded data.
    /// </summary>
    private sealed class IndexedCopyState {
        public bool hasTransparency;
        public ImageFrame2 frame;
        public int bitDepth;
        public IPageSetup context;
        public IDrawingSurface target;
        public ColorValue2[] palette;
        public byte[] transparencyTable;

        /// <summary>
        /// Returns the colour's alpha when aykj can extract one and 255 otherwise; any alpha below
        /// 255 marks the palette as transparent.
        /// </summary>
        internal byte MapPaletteIndex(ColorValue2 color) {
            if (color.aykj(out byte alpha, out _, out _, out _)) {
                if (alpha != 255) {
                    hasTransparency = true;
                }
                return alpha;
            }
            return 255;
        }

        internal void CopyChunk(ArraySegment<byte> chunk) {
            var width = frame.__n340ff2d6081c18e10392f956();
            var height = frame.__n1436947845479ea5a069846f();

            if (hasTransparency) {
                // The unpacked index copy made by PixelShiftFilter starts right after the packed
                // block of apjr(bitDepth, width) × height bytes.
                var maskOffset = chunk.Offset + SizeHelper.apjr(bitDepth, width) * height;
                if (context.__n3ed4e19b575b614c4a9c79dd() >= 14 && context.__nbfc1fff56d499c0efdcd1402()) {
                    target.DrawImage(ColorModel.Indexed, palette, frame.__nc2033ba127ba5fba48cdb935(), false);
                    target.SetStrokeWidth(bitDepth);
                    // The per-pixel index copy is turned into alpha values in place through
                    // transparencyTable, then written as an 8-bit layer.
                    new gen(transparencyTable).__nf6aabba42ba5a44c3cfd7bad(chunk.Array, maskOffset, width, height);
                    WriteCompressed(target.BeginLayer(8), new Span<byte>(chunk.Array, maskOffset, width * height), height, 15, width, 1, 8);
                } else {
                    var background = context.__n2ff7b1dec46c57dee8adca6c();
                    // Without a background, PenColor.bnpc is used for the remapping, but the
                    // original palette is still declared on the next line.
                    var remapper = new ByteRemapper(palette, transparencyTable, background.GetValueOrDefault(PenColor.bnpc));
                    remapper.ProcessBlock(chunk.Array, maskOffset, width, height);
                    target.DrawImage(ColorModel.Indexed, background.HasValue ? remapper.ExportMappings() : palette, frame.__nc2033ba127ba5fba48cdb935(), false);
                    target.SetStrokeWidth(bitDepth);
                    // A 1-bit mask is written only when the remapper reports an overflow.
                    if (remapper.IsOverflowed()) {
                        WriteCompressed(target.Save(), new Span<byte>(chunk.Array, maskOffset, SizeHelper.apjr(1, width) * height), height, 1, width, 1, 1);
                    }
                }
            } else {
                target.DrawImage(ColorModel.Indexed, palette, frame.__nc2033ba127ba5fba48cdb935(), false);
                target.SetStrokeWidth(bitDepth);
            }

            // The index plane is always written last, with predictor 1 below 8 bits and 15 at 8
            // bits.
            WriteCompressed(target, chunk, height, bitDepth < 8 ? 1 : 15, width, 1, bitDepth);
        }
    }

    private sealed class Rgb24CopyState {
        public IDrawingSurface target;
        public ImageFrame2 frame;

        internal void CopyChunk(ArraySegment<byte> chunk) {
            WriteCompressed(target, chunk, frame.__n1436947845479ea5a069846f(), 15, frame.__n340ff2d6081c18e10392f956(), 3, 8);
        }
    }

    private sealed class Gray1CopyState {
        public IDrawingSurface target;
        public ImageFrame2 frame;
        public int bitDepth;

        internal void CopyChunk(ArraySegment<byte> chunk) {
            // Predictor 1 is used for 1-, 2- and 4-bit grey, and 15 for 8-bit grey.
            WriteCompressed(target, chunk, frame.__n1436947845479ea5a069846f(), bitDepth < 8 ? 1 : 15, frame.__n340ff2d6081c18e10392f956(), 1, bitDepth);
        }
    }
}

sealed class MemoryStreamComparer : System.Collections.Generic.IEqualityComparer<MemoryStream> {
    MemoryStreamComparer() { }

    /// <summary>
    /// The constructor is private, so this shared instance is the only comparer.
    /// </summary>
    public static readonly MemoryStreamComparer Instance = new MemoryStreamComparer();
    /// <summary>
    /// Two different streams count as equal when btvq gives the same array, offset and count, so
    /// the bytes themselves are never compared.
    /// </summary>
    public bool Equals(MemoryStream first, MemoryStream second) => ReferenceEquals(first, second) || (hzg.btvq(first) is var firstBuffer && hzg.btvq(second) is var secondBuffer && firstBuffer.Array == secondBuffer.Array && firstBuffer.Offset == secondBuffer.Offset && firstBuffer.Count == secondBuffer.Count);
    /// <summary>
    /// The hash comes from the backing array's reference, or from the stream itself when btvq gives
    /// no array.
    /// </summary>
    public int GetHashCode([System.Diagnostics.CodeAnalysis.DisallowNull] MemoryStream stream) => hzg.btvq(stream).Array?.GetHashCode() ?? stream.GetHashCode();
}
