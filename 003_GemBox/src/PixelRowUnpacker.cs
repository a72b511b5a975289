/*
 * Converts one decoded scanline of grayscale, gray-alpha, palette, RGB or RGBA samples into a row
 * of generic TPixel values, with a plain and an interlaced variant for each layout. Plain variants
 * fill columns 0 to width-1 from consecutive source samples. Interlaced variants also read
 * consecutive source samples but write columns pixelOffset, pixelOffset+increment, and so on.
 * Depth 16 is read as big-endian ushorts through BinaryPrimitives; other depths read one byte per
 * sample. Writes use Unsafe.Add with no bounds checks, so the caller must supply a row at least
 * header-width long and a scanline that holds every sample read.
 */
using System;
using System.Buffers.Binary;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal static class PixelRowUnpacker {
    /// <summary>
    /// Fills row[0..width) from grayscale samples. When hasTransparency is set, a sample equal to
    /// the transparent key for its depth gets alpha 0 and every other sample gets full alpha.
    /// </summary>
    public static void UnpackGrayscaleRow<TPixel>(in ImageHeader2 header, ReadOnlySpan<byte> scanline, Span<TPixel> row, bool hasTransparency, ColorKey transparentWide, Sample transparentNarrow) where TPixel : unmanaged, IPixel<TPixel> {
        ref byte source = ref MemoryMarshal.GetReference(scanline);
        ref TPixel target = ref MemoryMarshal.GetReference(row);
        TPixel pixel = default;

        // Scale stretches low-depth samples to 0-255: a color count of 4 gives 255/3 = 85, so
        // sample 2 becomes 170, and a count of 256 gives scale 1. The 16-bit branches never use
        // it. Source is read one byte per pixel, so sub-byte samples must already be unpacked one
        // per byte.
        int scale = 255 / (ColorMath2.GetColorCount(header.GetBitDepth()) - 1);
        bool is16Bit = header.GetBitDepth() == 16;

        if (!hasTransparency) {
            for (int i = 0; i < header.GetWidth(); i++) {
                if (is16Bit) {
                    // Each 16-bit sample takes two big-endian bytes at offset i*2, and the ushort
                    // is reinterpreted in place as a ColorKey, which depends on the two having the
                    // same layout.
                    ushort value = BinaryPrimitives.ReadUInt16BigEndian(scanline.Slice((i << 1), 2));
                    pixel.FromGray16(Unsafe.As<ushort, ColorKey>(ref value));
                    Unsafe.Add(ref target, i) = pixel;
                } else {
                    // The product is truncated to a byte; a sample no larger than count-1 scales
                    // to at most 255, e.g. 3*85.
                    byte value = (byte)(Unsafe.Add(ref source, i) * scale);
                    pixel.FromGray8(Unsafe.As<byte, Sample>(ref value));
                    Unsafe.Add(ref target, i) = pixel;
                }
            }
        } else {
            if (is16Bit) {
                GrayAlpha16 grayAlpha = default;
                for (int i = 0; i < header.GetWidth(); i++) {
                    ushort value = BinaryPrimitives.ReadUInt16BigEndian(scanline.Slice((i << 1), 2));
                    grayAlpha.Gray = value;
                    // The 16-bit key is compared with the raw sample, without any scaling.
                    grayAlpha.Alpha = value.Equals(transparentWide.GetPackedValue()) ? ushort.MinValue : ushort.MaxValue;
                    pixel.FromGrayAlpha16(grayAlpha);
                    Unsafe.Add(ref target, i) = pixel;
                }
            } else {
                GrayAlpha8 grayAlpha = default;
                // The key is scaled like the samples so both are compared in 0-255 space; e.g. key
                // 1 at scale 85 becomes 85 and matches only source sample 1.
                byte transparentValue = (byte)(transparentNarrow.GetPackedValue() * scale);
                for (int i = 0; i < header.GetWidth(); i++) {
                    var value = (byte)(Unsafe.Add(ref source, i) * scale);
                    grayAlpha.Gray = value;
                    grayAlpha.Alpha = value.Equals(transparentValue) ? byte.MinValue : byte.MaxValue;
                    pixel.FromGrayAlpha8(grayAlpha);
                    Unsafe.Add(ref target, i) = pixel;
                }
            }
        }
    }

    /// <summary>
    /// Same conversion as UnpackGrayscaleRow for one interlace pass: i walks destination columns
    /// from pixelOffset by increment while j walks packed source samples, e.g. offset 1 and
    /// increment 2 over width 6 write columns 1, 3 and 5 from source samples 0, 1 and 2.
    /// </summary>
    public static void UnpackGrayscaleInterlaced<TPixel>(in ImageHeader2 header, ReadOnlySpan<byte> scanline, Span<TPixel> row, int pixelOffset, int increment, bool hasTransparency, ColorKey transparentWide, Sample transparentNarrow) where TPixel : unmanaged, IPixel<TPixel> {
        ref byte source = ref MemoryMarshal.GetReference(scanline);
        ref TPixel target = ref MemoryMarshal.GetReference(row);
        TPixel pixel = default;

        int scale = 255 / (ColorMath2.GetColorCount(header.GetBitDepth()) - 1);
        bool is16Bit = header.GetBitDepth() == 16;

        if (!hasTransparency) {
            for (int i = pixelOffset, j = 0; i < header.GetWidth(); i += increment, j++) {
                if (is16Bit) {
                    // The source offset uses j, the packed sample count, not the destination
                    // column i.
                    ushort value = BinaryPrimitives.ReadUInt16BigEndian(scanline.Slice((j << 1), 2));
                    pixel.FromGray16(Unsafe.As<ushort, ColorKey>(ref value));
                    Unsafe.Add(ref target, i) = pixel;
                } else {
                    byte value = (byte)(Unsafe.Add(ref source, j) * scale);
                    pixel.FromGray8(Unsafe.As<byte, Sample>(ref value));
                    Unsafe.Add(ref target, i) = pixel;
                }
            }
        } else {
            if (is16Bit) {
                GrayAlpha16 grayAlpha = default;
                for (int i = pixelOffset, j = 0; i < header.GetWidth(); i += increment, j++) {
                    ushort value = BinaryPrimitives.ReadUInt16BigEndian(scanline.Slice((j << 1), 2));
                    grayAlpha.Gray = value;
                    grayAlpha.Alpha = value.Equals(transparentWide.GetPackedValue()) ? ushort.MinValue : ushort.MaxValue;
                    pixel.FromGrayAlpha16(grayAlpha);
                    Unsafe.Add(ref target, i) = pixel;
                }
            } else {
                GrayAlpha8 grayAlpha = default;
                byte transparentValue = (byte)(transparentNarrow.GetPackedValue() * scale);
                for (int i = pixelOffset, j = 0; i < header.GetWidth(); i += increment, j++) {
                    var value = (byte)(Unsafe.Add(ref source, j) * scale);
                    grayAlpha.Gray = value;
                    grayAlpha.Alpha = value.Equals(transparentValue) ? byte.MinValue : byte.MaxValue;
                    pixel.FromGrayAlpha8(grayAlpha);
                    Unsafe.Add(ref target, i) = pixel;
                }
            }
        }
    }

    /// <summary>
    /// Fills row from interleaved gray and alpha samples. The 16-bit path uses a fixed 4-byte
    /// stride (gray then alpha, each big-endian) and ignores bytesPerPixel and bytesPerSample. The
    /// 8-bit path steps by bytesPerPixel and reads alpha bytesPerSample bytes after gray.
    /// </summary>
    public static void UnpackGrayAlphaRow<TPixel>(in ImageHeader2 header, ReadOnlySpan<byte> scanline, Span<TPixel> row, int bytesPerPixel, int bytesPerSample) where TPixel : unmanaged, IPixel<TPixel> {
        ref byte source = ref MemoryMarshal.GetReference(scanline);
        ref TPixel target = ref MemoryMarshal.GetReference(row);
        TPixel pixel = default;

        bool is16Bit = header.GetBitDepth() == 16;

        if (is16Bit) {
            GrayAlpha16 grayAlpha = default;
            for (int i = 0, j = 0; i < header.GetWidth(); i++, j += 4) {
                grayAlpha.Gray = BinaryPrimitives.ReadUInt16BigEndian(scanline.Slice(j, 2));
                grayAlpha.Alpha = BinaryPrimitives.ReadUInt16BigEndian(scanline.Slice(j + 2, 2));
                pixel.FromGrayAlpha16(grayAlpha);
                Unsafe.Add(ref target, i) = pixel;
            }
        } else {
            GrayAlpha8 grayAlpha = default;
            for (int i = 0, j = 0; i < header.GetWidth(); i++, j += bytesPerPixel) {
                grayAlpha.Gray = Unsafe.Add(ref source, j);
                grayAlpha.Alpha = Unsafe.Add(ref source, j + bytesPerSample);
                pixel.FromGrayAlpha8(grayAlpha);
                Unsafe.Add(ref target, i) = pixel;
            }
        }
    }


    /// <summary>
    /// Interlaced form of UnpackGrayAlphaRow: the destination column starts at pixelOffset and
    /// advances by increment, while the source offset advances by one pixel stride for each pixel
    /// written.
    /// </summary>
    public static void UnpackGrayAlphaInterlaced<TPixel>(in ImageHeader2 header, ReadOnlySpan<byte> scanline, Span<TPixel> row, int pixelOffset, int increment, int bytesPerPixel, int bytesPerSample) where TPixel : unmanaged, IPixel<TPixel> {
        ref byte source = ref MemoryMarshal.GetReference(scanline);
        ref TPixel target = ref MemoryMarshal.GetReference(row);
        TPixel pixel = default;

        bool is16Bit = header.GetBitDepth() == 16;

        if (is16Bit) {
            GrayAlpha16 grayAlpha = default;
            for (int i = pixelOffset, j = 0; i < header.GetWidth(); i += increment, j += 4) {
                grayAlpha.Gray = BinaryPrimitives.ReadUInt16BigEndian(scanline.Slice(j, 2));
                grayAlpha.Alpha = BinaryPrimitives.ReadUInt16BigEndian(scanline.Slice(j + 2, 2));
                pixel.FromGrayAlpha16(grayAlpha);
                Unsafe.Add(ref target, i) = pixel;
            }
        } else {
            GrayAlpha8 grayAlpha = default;
            int offset = 0;
            for (int i = pixelOffset; i < header.GetWidth(); i += increment, offset += bytesPerPixel) {
                grayAlpha.Gray = Unsafe.Add(ref source, offset);
                grayAlpha.Alpha = Unsafe.Add(ref source, offset + bytesPerSample);
                pixel.FromGrayAlpha8(grayAlpha);
                Unsafe.Add(ref target, i) = pixel;
            }
        }
    }

    /// <summary>
    /// Maps palette indices to colors. The palette bytes are reinterpreted as 3-byte Rgb24 entries,
    /// and MemoryMarshal.Cast drops any trailing partial entry. An empty palette goes to
    /// ThrowHelper2.ThrowMissingPalette. Indices past the last entry are clamped to it, so with 4
    /// entries index 9 reads entry 3.
    /// </summary>
    public static void UnpackPaletteRow<TPixel>(in ImageHeader2 header, ReadOnlySpan<byte> scanline, Span<TPixel> row, ReadOnlySpan<byte> palette, byte[] paletteAlpha) where TPixel : unmanaged, IPixel<TPixel> {
        if (palette.IsEmpty) {
            ThrowHelper2.ThrowMissingPalette();
        }

        ref byte source = ref MemoryMarshal.GetReference(scanline);
        ref TPixel target = ref MemoryMarshal.GetReference(row);
        TPixel pixel = default;

        ReadOnlySpan<Rgb24> colors = MemoryMarshal.Cast<byte, Rgb24>(palette);
        ref Rgb24 paletteBase = ref MemoryMarshal.GetReference(colors);
        int maxIndex = colors.Length - 1;
        // With a non-empty alpha table, indices at or beyond its length get alpha 255; e.g. a
        // 2-entry table leaves index 3 opaque.
        if (paletteAlpha != null && paletteAlpha.Length != 0) {
            PixelScratch rgba = default;
            ref byte alphaBase = ref paletteAlpha[0];
            for (int i = 0; i < header.GetWidth(); i++) {
                int index = MathHelper.Clamp(Unsafe.Add(ref source, i), 0, maxIndex);
                rgba.SetRgb(Unsafe.Add(ref paletteBase, index));
                rgba.A = paletteAlpha.Length > index ? Unsafe.Add(ref alphaBase, index) : byte.MaxValue;
                pixel.FromRgba32(rgba);
                Unsafe.Add(ref target, i) = pixel;
            }
        } else {
            for (int i = 0; i < header.GetWidth(); i++) {
                // Math.Min clamps only from above, which gives the same result as the clamp in the
                // alpha branch because a byte index is never negative.
                uint index = Unsafe.Add(ref source, i);
                var color = Unsafe.Add(ref paletteBase, (int)Math.Min(index, maxIndex));
                pixel.FromRgb24(color);
                Unsafe.Add(ref target, i) = pixel;
            }
        }
    }


    /// <summary>
    /// Interlaced palette mapping with the same empty-palette check, clamping and alpha rules as
    /// UnpackPaletteRow; j indexes source bytes and i the destination column.
    /// </summary>
    public static void UnpackPaletteInterlaced<TPixel>(in ImageHeader2 header, ReadOnlySpan<byte> scanline, Span<TPixel> row, int pixelOffset, int increment, ReadOnlySpan<byte> palette, byte[] paletteAlpha) where TPixel : unmanaged, IPixel<TPixel> {
        if (palette.IsEmpty) {
            ThrowHelper2.ThrowMissingPalette();
        }

        ref byte source = ref MemoryMarshal.GetReference(scanline);
        ref TPixel target = ref MemoryMarshal.GetReference(row);
        TPixel pixel = default;

        ReadOnlySpan<Rgb24> colors = MemoryMarshal.Cast<byte, Rgb24>(palette);
        ref Rgb24 paletteBase = ref MemoryMarshal.GetReference(colors);
        int maxIndex = colors.Length - 1;
        if (paletteAlpha != null && paletteAlpha.Length != 0) {
            PixelScratch rgba = default;
            ref byte alphaBase = ref paletteAlpha[0];
            for (int i = pixelOffset, j = 0; i < header.GetWidth(); i += increment, j++) {
                int index = MathHelper.Clamp(Unsafe.Add(ref source, j), 0, maxIndex);
                rgba.A = paletteAlpha.Length > index ? Unsafe.Add(ref alphaBase, index) : byte.MaxValue;
                rgba.SetRgb(Unsafe.Add(ref paletteBase, index));
                pixel.FromRgba32(rgba);
                Unsafe.Add(ref target, i) = pixel;
            }
        } else {
            for (int i = pixelOffset, j = 0; i < header.GetWidth(); i += increment, j++) {
                int index = MathHelper.Clamp(Unsafe.Add(ref source, j), 0, maxIndex);
                var color = Unsafe.Add(ref paletteBase, index);
                pixel.FromRgb24(color);
                Unsafe.Add(ref target, i) = pixel;
            }
        }
    }

    /// <summary>
    /// Fills row from RGB samples. With no transparency and a depth below 16, the whole row goes to
    /// FallbackRowReader's bulk Rgb24 conversion; otherwise each pixel is decoded here. A pixel
    /// whose color equals the transparent color for its depth gets alpha 0, and all others get full
    /// alpha.
    /// </summary>
    public static void UnpackRgbRow<TPixel>(Configuration configuration, in ImageHeader2 header, ReadOnlySpan<byte> scanline, Span<TPixel> row, int bytesPerPixel, int bytesPerSample, bool hasTransparency, Rgb48 transparentRgb48, Rgb24 transparentRgb24) where TPixel : unmanaged, IPixel<TPixel> {
        ref TPixel target = ref MemoryMarshal.GetReference(row);
        TPixel pixel = default;
        bool is16Bit = header.GetBitDepth() == 16;

        if (!hasTransparency) {
            if (!is16Bit) {
                // The early return skips the per-pixel loop; in this method, configuration is used
                // only for this bulk call.
                FallbackRowReader<TPixel>.Instance.FromRgb24Bytes(configuration, scanline, row, header.GetWidth());
                return;
            }

            // Samples are R, G and B at offsets j, j+bytesPerSample and j+2*bytesPerSample, each
            // read big-endian; with 6 bytes per pixel, pixel 2 starts at byte 12.
            for (int x = 0, j = 0; x < header.GetWidth(); x++, j += bytesPerPixel) {
                Rgb48 rgb = new Rgb48 {
                    R = BinaryPrimitives.ReadUInt16BigEndian(scanline.Slice(j, bytesPerSample)),
                    G = BinaryPrimitives.ReadUInt16BigEndian(scanline.Slice(j + bytesPerSample, bytesPerSample)),
                    B = BinaryPrimitives.ReadUInt16BigEndian(scanline.Slice(j + 2 * bytesPerSample, bytesPerSample))
                };

                pixel.FromRgb48(rgb);
                Unsafe.Add(ref target, x) = pixel;
            }
        } else {
            if (is16Bit) {
                Rgba64 rgba = default;
                for (int x = 0, j = 0; x < header.GetWidth(); x++, j += bytesPerPixel) {
                    Rgb48 rgb = new Rgb48 {
                        R = BinaryPrimitives.ReadUInt16BigEndian(scanline.Slice(j, bytesPerSample)),
                        G = BinaryPrimitives.ReadUInt16BigEndian(scanline.Slice(j + bytesPerSample, bytesPerSample)),
                        B = BinaryPrimitives.ReadUInt16BigEndian(scanline.Slice(j + 2 * bytesPerSample, bytesPerSample))
                    };
                    rgba.SetRgb(rgb);
                    rgba.A = rgb.Equals(transparentRgb48) ? ushort.MinValue : ushort.MaxValue;

                    pixel.FromRgba64(rgba);
                    Unsafe.Add(ref target, x) = pixel;
                }
            } else {
                PixelScratch rgba = default;
                // This branch reinterprets the scanline as packed 3-byte Rgb24 values and ignores
                // bytesPerPixel, so the 8-bit layout must have no padding between pixels.
                ref Rgb24 sourceBase = ref MemoryMarshal.GetReference(MemoryMarshal.Cast<byte, Rgb24>(scanline));
                for (int x = 0; x < header.GetWidth(); x++) {
                    ref Rgb24 rgb = ref Unsafe.Add(ref sourceBase, x);
                    rgba.SetRgb(rgb);
                    rgba.A = rgb.Equals(transparentRgb24) ? byte.MinValue : byte.MaxValue;
                    pixel.FromRgba32(rgba);
                    Unsafe.Add(ref target, x) = pixel;
                }
            }
        }
    }

    /// <summary>
    /// Interlaced RGB with the same sample layout and transparency rule as UnpackRgbRow, except
    /// that every depth is decoded per pixel here. It writes columns pixelOffset,
    /// pixelOffset+increment, and so on, while the source offset o advances by bytesPerPixel.
    /// </summary>
    public static void UnpackRgbInterlaced<TPixel>(in ImageHeader2 header, ReadOnlySpan<byte> scanline, Span<TPixel> row, int pixelOffset, int increment, int bytesPerPixel, int bytesPerSample, bool hasTransparency, Rgb48 transparentRgb48, Rgb24 transparentRgb24) where TPixel : unmanaged, IPixel<TPixel> {
        ref byte source = ref MemoryMarshal.GetReference(scanline);
        ref TPixel target = ref MemoryMarshal.GetReference(row);
        TPixel pixel = default;

        bool is16Bit = header.GetBitDepth() == 16;

        if (is16Bit) {
            if (!hasTransparency) {
                Rgb48 rgb = default;
                for (int x = pixelOffset, o = 0; x < header.GetWidth(); x += increment, o += bytesPerPixel) {
                    rgb.R = BinaryPrimitives.ReadUInt16BigEndian(scanline.Slice(o, bytesPerSample));
                    rgb.G = BinaryPrimitives.ReadUInt16BigEndian(scanline.Slice(o + bytesPerSample, bytesPerSample));
                    rgb.B = BinaryPrimitives.ReadUInt16BigEndian(scanline.Slice(o + 2 * bytesPerSample, bytesPerSample));
                    pixel.FromRgb48(rgb);
                    Unsafe.Add(ref target, x) = pixel;
                }
            } else {
                Rgb48 rgb = default;
                Rgba64 rgba = default;
                for (int x = pixelOffset, o = 0; x < header.GetWidth(); x += increment, o += bytesPerPixel) {
                    rgb.R = BinaryPrimitives.ReadUInt16BigEndian(scanline.Slice(o, bytesPerSample));
                    rgb.G = BinaryPrimitives.ReadUInt16BigEndian(scanline.Slice(o + bytesPerSample, bytesPerSample));
                    rgb.B = BinaryPrimitives.ReadUInt16BigEndian(scanline.Slice(o + 2 * bytesPerSample, bytesPerSample));
                    rgba.SetRgb(rgb);
                    rgba.A = rgb.Equals(transparentRgb48) ? ushort.MinValue : ushort.MaxValue;
                    pixel.FromRgba64(rgba);
                    Unsafe.Add(ref target, x) = pixel;
                }
            }
        } else {
            if (hasTransparency) {
                PixelScratch rgba = default;
                for (int x = pixelOffset, o = 0; x < header.GetWidth(); x += increment, o += bytesPerPixel) {
                    rgba.R = Unsafe.Add(ref source, o);
                    rgba.G = Unsafe.Add(ref source, o + bytesPerSample);
                    rgba.B = Unsafe.Add(ref source, o + (bytesPerSample << 1));
                    // The transparency test compares this pixel's assembled RGB, so R, G and B
                    // must be set before it.
                    rgba.A = transparentRgb24.Equals(rgba.GetRgb()) ? byte.MinValue : byte.MaxValue;
                    pixel.FromRgba32(rgba);
                    Unsafe.Add(ref target, x) = pixel;
                }
            } else {
                Rgb24 rgb = default;
                for (int x = pixelOffset, o = 0; x < header.GetWidth(); x += increment, o += bytesPerPixel) {
                    rgb.R = Unsafe.Add(ref source, o);
                    rgb.G = Unsafe.Add(ref source, o + bytesPerSample);
                    rgb.B = Unsafe.Add(ref source, o + (bytesPerSample << 1));
                    pixel.FromRgb24(rgb);
                    Unsafe.Add(ref target, x) = pixel;
                }
            }
        }
    }

    /// <summary>
    /// Fills row from RGBA samples. 16-bit pixels are decoded here as four big-endian samples
    /// spaced bytesPerSample apart; every other depth goes, together with the configuration, to
    /// FallbackRowReader's bulk Rgba32 conversion.
    /// </summary>
    public static void UnpackRgbaRow<TPixel>(Configuration configuration, in ImageHeader2 header, ReadOnlySpan<byte> scanline, Span<TPixel> row, int bytesPerPixel, int bytesPerSample) where TPixel : unmanaged, IPixel<TPixel> {
        ref TPixel target = ref MemoryMarshal.GetReference(row);
        TPixel pixel = default;
        if (header.GetBitDepth() == 16) {
            for (int x = 0, j = 0; x < header.GetWidth(); x++, j += bytesPerPixel) {
                Rgba64 rgba = new Rgba64 {
                    R = BinaryPrimitives.ReadUInt16BigEndian(scanline.Slice(j, bytesPerSample)),
                    G = BinaryPrimitives.ReadUInt16BigEndian(scanline.Slice(j + bytesPerSample, bytesPerSample)),
                    B = BinaryPrimitives.ReadUInt16BigEndian(scanline.Slice(j + 2 * bytesPerSample, bytesPerSample)),
                    A = BinaryPrimitives.ReadUInt16BigEndian(scanline.Slice(j + 3 * bytesPerSample, bytesPerSample))
                };

                pixel.FromRgba64(rgba);
                Unsafe.Add(ref target, x) = pixel;
            }
        } else {
            FallbackRowReader<TPixel>.Instance.FromRgba32Bytes(configuration, scanline, row, header.GetWidth());
        }
    }

    /// <summary>
    /// Interlaced RGBA: the source offset o advances by bytesPerPixel for each pixel written, and
    /// sample k of a pixel sits at o + k*bytesPerSample; e.g. with 4 bytes per pixel the third
    /// pixel written reads bytes 8 to 11.
    /// </summary>
    public static void UnpackRgbaInterlaced<TPixel>(in ImageHeader2 header, ReadOnlySpan<byte> scanline, Span<TPixel> row, int pixelOffset, int increment, int bytesPerPixel, int bytesPerSample) where TPixel : unmanaged, IPixel<TPixel> {
        ref byte source = ref MemoryMarshal.GetReference(scanline);
        ref TPixel target = ref MemoryMarshal.GetReference(row);
        TPixel pixel = default;

        bool is16Bit = header.GetBitDepth() == 16;

        if (is16Bit) {
            Rgba64 rgba = default;
            for (int x = pixelOffset, o = 0; x < header.GetWidth(); x += increment, o += bytesPerPixel) {
                rgba.R = BinaryPrimitives.ReadUInt16BigEndian(scanline.Slice(o, bytesPerSample));
                rgba.G = BinaryPrimitives.ReadUInt16BigEndian(scanline.Slice(o + bytesPerSample, bytesPerSample));
                rgba.B = BinaryPrimitives.ReadUInt16BigEndian(scanline.Slice(o + (bytesPerSample << 1), bytesPerSample));
                rgba.A = BinaryPrimitives.ReadUInt16BigEndian(scanline.Slice(o + 3 * bytesPerSample, bytesPerSample));

                pixel.FromRgba64(rgba);
                Unsafe.Add(ref target, x) = pixel;
            }
        } else {
            PixelScratch rgba = default;
            for (int x = pixelOffset, o = 0; x < header.GetWidth(); x += increment, o += bytesPerPixel) {
                rgba.R = Unsafe.Add(ref source, o);
                rgba.G = Unsafe.Add(ref source, o + bytesPerSample);
                rgba.B = Unsafe.Add(ref source, o + (bytesPerSample << 1));
                rgba.A = Unsafe.Add(ref source, o + 3 * bytesPerSample);
                pixel.FromRgba32(rgba);
                Unsafe.Add(ref target, x) = pixel;
            }
        }
    }
}
