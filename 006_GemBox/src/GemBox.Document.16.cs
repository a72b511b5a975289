/*
 * Unrelated internal types share this file. HistogramVolume's helpers index a flattened
 * 33×33×33×33 table of ColorAccumulator moments and combine its corners to total or split
 * rectangular boxes of cells. Pixel-stage classes decode packed 8-bit RGBA into image rows and
 * expand grid values in place. EmbeddedPdfRecord reads embedded byte regions from a metafile
 * record and draws those with the PDF header as PNG images. Other types render a bit-matrix chart,
 * walk linked content elements and size and name stamp annotations.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
#pragma warning disable 109

internal partial struct HistogramVolume<TPixel> : System.IDisposable where TPixel : unmanaged, IPixel<TPixel>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly ExecutionSettings Dimensions => dimensions;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly IPixelStorage Data => data;

    /// <summary>
    /// Passes memory to FrameQuantization.EnsureNotEmpty before handing it out, so that check runs
    /// on every call.
    /// </summary>
    [SpecialName]
    public System.ReadOnlyMemory<TPixel> Memory()
    {
        FrameQuantization.EnsureNotEmpty<TPixel>(memory);
        return memory;
    }

    /// <summary>
    /// Guarded by isDisposed, so a second call does nothing; the flag is set first and each held
    /// object is disposed and then nulled.
    /// </summary>
    public void Dispose()
    {
        if (!isDisposed)
        {
            isDisposed = true;
            ((System.IDisposable)innerSource)?.Dispose();
            ((System.IDisposable)innerBuffer)?.Dispose();
            ((System.IDisposable)innerWriter)?.Dispose();
            innerSource = null;
            innerBuffer = null;
            innerWriter = null;
            workspace?.Dispose();
            workspace = null;
        }
    }

    /// <summary>
    /// Flattens four indices into one with 33 as the stride per axis: the shifts add up to A·35937
    /// + B·1089 + C·33 + D, where 35937 = 33³ and 1089 = 33². For example, (1,0,0,0) gives 35937
    /// and (0,1,0,0) gives 1089.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static int GetIndex(int indexA, int indexB, int indexC, int indexD)
    {
        return ((((((((((indexA << 15)
            + (indexA << 11))
            + (indexB << 10))
            + (indexA << 10))
            + (indexA << 6))
            + (indexB << 5))
            + ((indexA + indexB + indexC) << 5))
            + (indexA + indexB + indexC))
            + indexD));
    }

    /// <summary>
    /// Adds the 16 corners of the box with sign (-1) to the power of the number of start
    /// coordinates used. On a cumulative moments table this gives the total for cells with start
    /// &lt; index &lt;= end on every axis.
    /// </summary>
    private static ColorAccumulator Volume(ref CellBounds cube, System.ReadOnlySpan<ColorAccumulator> moments)
    {
        return (((((((((((((((moments[GetIndex(cube.endA, cube.endB, cube.endC, cube.endD)]
            - moments[GetIndex(cube.endA, cube.endB, cube.endC, cube.startD)])
            - moments[GetIndex(cube.endA, cube.endB, cube.startC, cube.endD)])
            + moments[GetIndex(cube.endA, cube.endB, cube.startC, cube.startD)])
            - moments[GetIndex(cube.endA, cube.startB, cube.endC, cube.endD)])
            + moments[GetIndex(cube.endA, cube.startB, cube.endC, cube.startD)])
            + moments[GetIndex(cube.endA, cube.startB, cube.startC, cube.endD)])
            - moments[GetIndex(cube.endA, cube.startB, cube.startC, cube.startD)])
            - moments[GetIndex(cube.startA, cube.endB, cube.endC, cube.endD)])
            + moments[GetIndex(cube.startA, cube.endB, cube.endC, cube.startD)])
            + moments[GetIndex(cube.startA, cube.endB, cube.startC, cube.endD)])
            - moments[GetIndex(cube.startA, cube.endB, cube.startC, cube.startD)])
            + moments[GetIndex(cube.startA, cube.startB, cube.endC, cube.endD)])
            - moments[GetIndex(cube.startA, cube.startB, cube.endC, cube.startD)])
            - moments[GetIndex(cube.startA, cube.startB, cube.startC, cube.endD)])
            + moments[GetIndex(cube.startA, cube.startB, cube.startC, cube.startD)]);
    }

    /// <summary>
    /// Returns the eight Volume terms that use the start coordinate on the chosen axis (3 = A, 2 =
    /// B, 1 = C, 0 = D). Top(direction, end) + Bottom(direction) equals Volume, so Top at a split
    /// position plus this gives the lower part of the box.
    /// </summary>
    private static ColorAccumulator Bottom(ref CellBounds cube, int direction, System.ReadOnlySpan<ColorAccumulator> moments)
    {
        switch (direction)
        {
            case 3: return (-(moments[GetIndex(cube.startA, cube.endB, cube.endC, cube.endD)])
                + (moments[GetIndex(cube.startA, cube.endB, cube.endC, cube.startD)])
                + (moments[GetIndex(cube.startA, cube.endB, cube.startC, cube.endD)])
                - (moments[GetIndex(cube.startA, cube.endB, cube.startC, cube.startD)])
                + (moments[GetIndex(cube.startA, cube.startB, cube.endC, cube.endD)])
                - (moments[GetIndex(cube.startA, cube.startB, cube.endC, cube.startD)])
                - (moments[GetIndex(cube.startA, cube.startB, cube.startC, cube.endD)])
                + (moments[GetIndex(cube.startA, cube.startB, cube.startC, cube.startD)]));
            case 2: return (-(moments[GetIndex(cube.endA, cube.startB, cube.endC, cube.endD)])
                + (moments[GetIndex(cube.endA, cube.startB, cube.endC, cube.startD)])
                + (moments[GetIndex(cube.endA, cube.startB, cube.startC, cube.endD)])
                - (moments[GetIndex(cube.endA, cube.startB, cube.startC, cube.startD)])
                + (moments[GetIndex(cube.startA, cube.startB, cube.endC, cube.endD)])
                - (moments[GetIndex(cube.startA, cube.startB, cube.endC, cube.startD)])
                - (moments[GetIndex(cube.startA, cube.startB, cube.startC, cube.endD)])
                + (moments[GetIndex(cube.startA, cube.startB, cube.startC, cube.startD)]));
            case 1: return (-(moments[GetIndex(cube.endA, cube.endB, cube.startC, cube.endD)])
                + (moments[GetIndex(cube.endA, cube.endB, cube.startC, cube.startD)])
                + (moments[GetIndex(cube.endA, cube.startB, cube.startC, cube.endD)])
                - (moments[GetIndex(cube.endA, cube.startB, cube.startC, cube.startD)])
                + (moments[GetIndex(cube.startA, cube.endB, cube.startC, cube.endD)])
                - (moments[GetIndex(cube.startA, cube.endB, cube.startC, cube.startD)])
                - (moments[GetIndex(cube.startA, cube.startB, cube.startC, cube.endD)])
                + (moments[GetIndex(cube.startA, cube.startB, cube.startC, cube.startD)]));
            case 0: return (-(moments[GetIndex(cube.endA, cube.endB, cube.endC, cube.startD)])
                + (moments[GetIndex(cube.endA, cube.endB, cube.startC, cube.startD)])
                + (moments[GetIndex(cube.endA, cube.startB, cube.endC, cube.startD)])
                - (moments[GetIndex(cube.endA, cube.startB, cube.startC, cube.startD)])
                + (moments[GetIndex(cube.startA, cube.endB, cube.endC, cube.startD)])
                - (moments[GetIndex(cube.startA, cube.endB, cube.startC, cube.startD)])
                - (moments[GetIndex(cube.startA, cube.startB, cube.endC, cube.startD)])
                + (moments[GetIndex(cube.startA, cube.startB, cube.startC, cube.startD)]));
            // Only directions 0 to 3 are valid; anything else throws.
            default: throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(-1865161811));
        }
    }

    /// <summary>
    /// Has the same eight-corner pattern as the end-coordinate half of Volume, with position placed
    /// on the chosen axis. With position equal to that axis's end it reproduces those eight Volume
    /// terms exactly.
    /// </summary>
    private static ColorAccumulator Top(ref CellBounds cube, int direction, int position, System.ReadOnlySpan<ColorAccumulator> moments)
    {
        switch (direction)
        {
            case 3: return (moments[GetIndex(position, cube.endB, cube.endC, cube.endD)]
                - moments[GetIndex(position, cube.endB, cube.endC, cube.startD)]
                - moments[GetIndex(position, cube.endB, cube.startC, cube.endD)]
                + moments[GetIndex(position, cube.endB, cube.startC, cube.startD)]
                - moments[GetIndex(position, cube.startB, cube.endC, cube.endD)]
                + moments[GetIndex(position, cube.startB, cube.endC, cube.startD)]
                + moments[GetIndex(position, cube.startB, cube.startC, cube.endD)]
                - moments[GetIndex(position, cube.startB, cube.startC, cube.startD)]);
            case 2: return (moments[GetIndex(cube.endA, position, cube.endC, cube.endD)]
                - moments[GetIndex(cube.endA, position, cube.endC, cube.startD)]
                - moments[GetIndex(cube.endA, position, cube.startC, cube.endD)]
                + moments[GetIndex(cube.endA, position, cube.startC, cube.startD)]
                - moments[GetIndex(cube.startA, position, cube.endC, cube.endD)]
                + moments[GetIndex(cube.startA, position, cube.endC, cube.startD)]
                + moments[GetIndex(cube.startA, position, cube.startC, cube.endD)]
                - moments[GetIndex(cube.startA, position, cube.startC, cube.startD)]);
            case 1: return (moments[GetIndex(cube.endA, cube.endB, position, cube.endD)]
                - moments[GetIndex(cube.endA, cube.endB, position, cube.startD)]
                - moments[GetIndex(cube.endA, cube.startB, position, cube.endD)]
                + moments[GetIndex(cube.endA, cube.startB, position, cube.startD)]
                - moments[GetIndex(cube.startA, cube.endB, position, cube.endD)]
                + moments[GetIndex(cube.startA, cube.endB, position, cube.startD)]
                + moments[GetIndex(cube.startA, cube.startB, position, cube.endD)]
                - moments[GetIndex(cube.startA, cube.startB, position, cube.startD)]);
            case 0: return (moments[GetIndex(cube.endA, cube.endB, cube.endC, position)]
                - moments[GetIndex(cube.endA, cube.endB, cube.startC, position)]
                - moments[GetIndex(cube.endA, cube.startB, cube.endC, position)]
                + moments[GetIndex(cube.endA, cube.startB, cube.startC, position)]
                - moments[GetIndex(cube.startA, cube.endB, cube.endC, position)]
                + moments[GetIndex(cube.startA, cube.endB, cube.startC, position)]
                + moments[GetIndex(cube.startA, cube.startB, cube.endC, position)]
                - moments[GetIndex(cube.startA, cube.startB, cube.startC, position)]);
            default: throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(-1865161838));
        }
    }

    private partial struct CellBounds
    {
        /// <summary>
        /// Boxes of any other type, and null, compare unequal.
        /// </summary>
        public override readonly bool Equals(object obj)
        {
            if (obj is CellBounds)
            {
                var other = (CellBounds)obj;
                return Equals(other);
            }
            return false;
        }

        /// <summary>
        /// Two bounds are equal only when all eight coordinates and tag match.
        /// </summary>
        public readonly bool Equals(CellBounds other)
        {
            return ((((((((((startA == other.startA) && (endA == other.endA)) && (startB == other.startB)) && (endB == other.endB)) && (startC == other.startC)) && (endC == other.endC)) && (startD == other.startD)) && (endD == other.endD)) && (tag == other.tag)));
        }

        /// <summary>
        /// Feeds the same nine fields that Equals compares, so equal bounds always hash alike.
        /// </summary>
        public override readonly int GetHashCode()
        {
            var hash = default(HashCombiner);
            hash.Add(startA);
            hash.Add(endA);
            hash.Add(startB);
            hash.Add(endB);
            hash.Add(startC);
            hash.Add(endC);
            hash.Add(startD);
            hash.Add(endD);
            hash.Add(tag);
            return hash.ToHashCode();
        }
    }

    private partial struct ColorAccumulator
    {
        /// <summary>
        /// The parameters are struct copies, so changing left here leaves the caller's value
        /// unchanged; every field is summed pairwise.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ColorAccumulator operator +(ColorAccumulator left, ColorAccumulator right)
        {
            left.SumR += right.SumR;
            left.SumG += right.SumG;
            left.SumB += right.SumB;
            left.SumA += right.SumA;
            left.Count2 += right.Count2;
            left.SumSquares += right.SumSquares;
            return left;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ColorAccumulator operator -(ColorAccumulator left, ColorAccumulator right)
        {
            left.SumR -= right.SumR;
            left.SumG -= right.SumG;
            left.SumB -= right.SumB;
            left.SumA -= right.SumA;
            left.Count2 -= right.Count2;
            left.SumSquares -= right.SumSquares;
            return left;
        }

        /// <summary>
        /// Negates all six fields. Bottom relies on this for its leading negative term.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ColorAccumulator operator -(ColorAccumulator value)
        {
            value.SumR = -value.SumR;
            value.SumG = -value.SumG;
            value.SumB = -value.SumB;
            value.SumA = -value.SumA;
            value.Count2 = -value.Count2;
            value.SumSquares = -value.SumSquares;
            return value;
        }

        /// <summary>
        /// Adds one sample: each channel goes into its sum, Count2 goes up by one, and the squared
        /// length of the four channels is added. For example, a sample (1,2,3,4) adds 30 to
        /// SumSquares.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ColorAccumulator operator +(ColorAccumulator left, ColorSample sample)
        {
            left.SumR += sample.aarh;
            left.SumG += sample.aari;
            left.SumB += sample.aarj;
            left.SumA += sample.aark;
            left.Count2++;
            var full = new System.Numerics.Vector4(sample.aarh, sample.aari, sample.aarj, sample.aark);
            left.SumSquares += System.Numerics.Vector4.Dot(full, full);
            return left;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public readonly System.Numerics.Vector4 ToAverageColor()
        {
            // Divides the sums by Count2 and then by 255. For example, SumR 510 with Count2 2
            // gives 1. This is float division, so a Count2 of zero yields infinite or NaN
            // components instead of an exception.
            return new System.Numerics.Vector4(SumR, SumG, SumB, SumA) / Count2 / 255;
        }
    }
}

internal sealed class Rgba8PixelDecoder<TPixel> : VectorReaderBase<TPixel> where TPixel : unmanaged, IPixel<TPixel>
{
    public Rgba8PixelDecoder() : base()
    {
    }

    /// <summary>
    /// i is never reset per row, so pixels must hold width·height·4 tightly packed bytes, in row
    /// order starting at top.
    /// </summary>
    public override void DecodePixels(System.ReadOnlySpan<byte> pixels, ImageBuffer<TPixel> buffer, int left, int top, int width, int height)
    {
        var imgSourceColorSpace = default(ColorVector2);
        var data = default(TPixel);
        int i, x, y;

        for (y = top, i = 0; y < top + height; y++)
        {
            // Writes only columns left to left + width - 1 of each row.
            var row = buffer.bsjx(y).Slice(left, width);

            for (x = 0; x < row.Length; x++, i += 4)
            {
                // Each byte is scaled to 0..1 (255 → 1, 128 → about 0.502). All four channels,
                // alpha included, go through ColorConverter3.cebx.
                imgSourceColorSpace = ColorConverter3.cebx(new ColorFloat(pixels[i] * (1f / 255f), pixels[i + 1] * (1f / 255f), pixels[i + 2] * (1f / 255f), pixels[i + 3] * (1f / 255f)));
                // Only three components of the converted color are kept, and the fourth is forced
                // to 1, so the stored pixel's alpha is always 1 whatever the input byte was.
                data.__nea68c17ac127d1011702a85d(new System.Numerics.Vector4(imgSourceColorSpace.bmbt, imgSourceColorSpace.bmbu, imgSourceColorSpace.bmbv, 1f));
                row[x] = data;
            }
        }
    }
}

internal sealed partial class PixelGridExpander<TPixel> : SpanElementBase<TPixel> where TPixel : unmanaged, IPixel<TPixel>
{
    public PixelGridExpander(TileDescriptor[] sourceTiles, TileDescriptor[] targetTiles, ushort[] values)
    {
        amwk = new ColorConverter2(sourceTiles, targetTiles);
        amwl = values;
    }

    /// <summary>
    /// Expands a compact per-cell grid in place into one entry per pixel. Both spans must hold at
    /// least the adjusted width·height entries.
    /// </summary>
    private static void ExpandGrid(int width, int height, int cellWidth, int cellHeight, System.Span<byte> opacities, System.Span<byte> values)
    {
        width += MathUtil.auoz(width, cellWidth);
        height += MathUtil.auoz(height, cellHeight);
        // Walks backwards because the source index v never exceeds the destination index u. Every
        // later read therefore lands at or before its own write and never on a slot already
        // overwritten. For example, with width 4 and 2×2 cells, u 7 takes v 1.
        for (int y = height - 1; y >= 0; y--)
        {
            for (int x = width - 1; x >= 0; x--)
            {
                int u = (y * width) + x;
                int v = ((y / cellHeight) * (width / cellWidth)) + (x / cellWidth);
                opacities[u] = opacities[v];
                values[u] = values[v];
            }
        }
    }
}

internal abstract partial class ImageFilterBase<TPixel> : System.IDisposable where TPixel : unmanaged, IPixel<TPixel>
{
    /// <summary>
    /// Filter is derived from anchor once here through Encoder2&lt;TPixel&gt;.cyuq.boxt and is not
    /// recomputed later.
    /// </summary>
    protected ImageFilterBase(ExecutionSettings settings, Anchor anchor, Chunk<TPixel> chunk)
    {
        amwt = settings;
        amwv = chunk;
        amww = anchor;
        amwu = Encoder2<TPixel>.cyuq.boxt(anchor);
    }

    /// <summary>
    /// Returns the settings passed to the constructor.
    /// </summary>
    protected ExecutionSettings GetSource()
    {
        return amwt;
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal Buffer2<TPixel> Filter => amwu;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    protected Chunk<TPixel> Writer => amwv;

    /// <summary>
    /// Returns the anchor passed to the constructor.
    /// </summary>
    protected Anchor GetSettings()
    {
        return amww;
    }

    /// <summary>
    /// Follows the dispose pattern: subclasses put their cleanup in ReleaseResources, and
    /// finalization is then suppressed.
    /// </summary>
    public void Dispose()
    {
        ReleaseResources(true);
        System.GC.SuppressFinalize(this);
    }

    protected virtual void ReleaseResources(bool disposing)
    {
    }
}

internal sealed partial class EmbeddedPdfRecord : PayloadEvent, ILinkRef
{
    public EmbeddedPdfRecord(EmfRecordType recordType, uint recordSize, uint dataSize, BoundingBox3 bounds, byte[][] regions) : base(recordType, recordSize, dataSize, Payload.EMR_COMMENT_MULTIFORMATS)
    {
        components = bounds;
        embeddedPdfs = regions;
    }

    /// <summary>
    /// Copies share the same components value and the same regions array, so copies compare equal
    /// under Equals.
    /// </summary>
    protected EmbeddedPdfRecord(EmbeddedPdfRecord other) : base(other)
    {
        components = other.components;
        embeddedPdfs = other.embeddedPdfs;
    }

    static EmbeddedPdfRecord()
    {
        pdfHeader = new byte[] { 0x25, 0x50, 0x44, 0x46 };
    }

    [SpecialName]
    protected override System.Type GetEntityType()
    {
        return typeof(EmbeddedPdfRecord);
    }

    public BoundingBox3 GetComponents()
    {
        return components;
    }

    public byte[][] GetEmbeddedPdfs()
    {
        return embeddedPdfs;
    }

    /// <summary>
    /// Expects the stream just past the record's first eight bytes; every region offset is measured
    /// from startPosition, eight bytes back.
    /// </summary>
    public static EmbeddedPdfRecord Read(Stream stream, EmfRecordType recordType, uint recordSize, uint dataSize)
    {
        var startPosition = stream.Position - 8L;
        var cbIRData = BoundingBox3.amfp(stream);
        // Clamps the record end to the stream length so a declared size beyond the data cannot
        // widen the bound.
        var recordEnd = System.Math.Min(startPosition + recordSize, stream.Length);
        var cRegions = StreamExtensions6.ReadUInt32(stream);
        // A count larger than the bytes left in the record is rejected before any array is
        // allocated.
        if (cRegions > System.Math.Max(0L, recordEnd - stream.Position))
        {
            throw new InvalidDataException();
        }
        var rgRegionInfo = new EmbeddedObjectEntry[cRegions];
        for (int i = 0; i < cRegions; i++)
        {
            rgRegionInfo[i] = EmbeddedObjectEntry.catz(stream);
        }
        var rgRegions = new byte[cRegions][];
        for (int j = 0; j < cRegions; j++)
        {
            var regionInfo = rgRegionInfo[j];
            var regionOffset = (long)regionInfo.caty();
            var regionSize = (long)rgRegionInfo[j].catx();
            // Each region must lie inside both recordSize and the stream, and offsets and sizes
            // must be non-negative; otherwise InvalidDataException is thrown.
            if (regionOffset < 0 || regionSize < 0 || regionOffset + regionSize > recordSize || startPosition + regionOffset + regionSize > stream.Length)
            {
                throw new InvalidDataException();
            }
            // Seeks per region, so regions may appear in any order or overlap within the record.
            stream.Position = startPosition + regionOffset;
            var region = new byte[regionSize];
            stream.Read(region, 0, region.Length);
            rgRegions[j] = region;
        }
        return new EmbeddedPdfRecord(recordType, recordSize, dataSize, cbIRData, rgRegions);
    }

    /// <summary>
    /// Renders only regions that start with pdfHeader and skips the rest.
    /// </summary>
    public override void __nff746b11ce04fafd0e72961b(EmfRecordVisitor visitor)
    {
        foreach (var region in GetEmbeddedPdfs())
        {
            if (HasPrefix(region, pdfHeader))
            {
                RenderPdf(visitor, region);
            }
        }
    }

    /// <summary>
    /// Returns false for data shorter than the prefix; otherwise it compares byte by byte from the
    /// start.
    /// </summary>
    private static bool HasPrefix(byte[] data, byte[] prefix)
    {
        if (data.Length < prefix.Length)
        {
            return false;
        }
        for (int i = 0; i < prefix.Length; i++)
        {
            if (data[i] != prefix[i])
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Converts the embedded document to an in-memory PNG and draws it at the origin. The streams
    /// are disposed together once drawing ends.
    /// </summary>
    private void RenderPdf(EmfRecordVisitor visitor, byte[] pdfData)
    {
        using (var pdfStream = new MemoryStream(pdfData))
        {
            using (var image = new MemoryStream())
            {
                using (var document = PdfDocument2.cttj(pdfStream))
                {
                    // The drawn size comes from the first element of document.ctrp(), so a
                    // document without one fails here.
                    var destSize = document.ctrp()[0].xkj().ToSize();

                    var options = new ImageEncoderOptions();
                    // Sets the PNG format, and 96 through azfn and azfo, before cttq writes the
                    // image into the stream.
                    options.azeq(ImageFormat3.Png);
                    options.azfn(96d);
                    options.azfo(96d);
                    document.cttq(image, options);

                    // Writing leaves the stream at its end, so it is rewound before ImageWriter
                    // reads it.
                    image.Position = 0;

                    var destImage = new ImageWriter();
                    destImage.afpy(image);
                    destImage.afpz(FrameMetadata2.Png);
                    destImage.afqa(image);
                    destImage.afqc(image);
                    destImage.arbe(destSize);

                    visitor.ctwr().DrawImage(destImage, new Bounds(System.Numerics.Vector2.Zero, destSize));
                }
            }
        }
    }

    /// <inheritdoc/>
    public override string ToString()
    {
        var toStringResult = new StringBuilder(ResourceStrings.GetString(-1865243535));
        toStringResult.Append(ResourceStrings.GetString(-1865244562));
        // Adds a space before the closing brace only when the member text was written.
        if (__n50beac722ec7c316f738c403(toStringResult))
        {
            toStringResult.Append(' ');
        }
        toStringResult.Append('}');
        return toStringResult.ToString();
    }

    /// <inheritdoc/>
    protected override bool __n50beac722ec7c316f738c403(System.Text.StringBuilder builder)
    {
        // Adds a separator only when the base wrote content of its own.
        if (base.__n50beac722ec7c316f738c403(builder))
        {
            builder.Append(ResourceStrings.GetString(-1865244128));
        }
        builder.Append(ResourceStrings.GetString(-1865243564));
        builder.Append(GetComponents().ToString());
        builder.Append(ResourceStrings.GetString(-1865243584));
        builder.Append(GetEmbeddedPdfs());
        return true;
    }

    public static bool operator !=(EmbeddedPdfRecord left, EmbeddedPdfRecord right)
    {
        return !(left == right);
    }

    public static bool operator ==(EmbeddedPdfRecord left, EmbeddedPdfRecord right)
    {
        // Reference-equal operands, including two nulls, are equal; otherwise a non-null left
        // decides through Equals.
        return (ReferenceEquals(left, right)) || ((left is not null) && (left.Equals(right)));
    }

    /// <inheritdoc/>
    public override int GetHashCode()
    {
        // Hashes the base hash with components and the regions array, the same fields Equals
        // compares.
        int hashCode = base.GetHashCode() * -1521134295 + EqualityComparer<BoundingBox3>.Default.GetHashCode(components);
        hashCode = hashCode * -1521134295 + EqualityComparer<byte[][]>.Default.GetHashCode(embeddedPdfs);
        return hashCode;
    }

    /// <inheritdoc/>
    public override bool Equals(object obj)
    {
        return Equals(obj as EmbeddedPdfRecord);
    }

    /// <inheritdoc/>
    public sealed override bool Equals(PayloadEvent other)
    {
        // Sends every comparison through the typed Equals overload.
        return Equals((object)other);
    }

    /// <inheritdoc/>
    public bool Equals(EmbeddedPdfRecord other)
    {
        // The regions array is compared with the default comparer, which for arrays means
        // reference identity. Records read separately from identical bytes are unequal unless they
        // share the array.
        return (ReferenceEquals(this, other)) || ((base.Equals((PayloadEvent)other))
                && (EqualityComparer<BoundingBox3>.Default.Equals(components, other.components))
                && (EqualityComparer<byte[][]>.Default.Equals(embeddedPdfs, other.embeddedPdfs)));
    }

    /// <inheritdoc/>
    public override EmfRecord CreateCopy()
    {
        return new EmbeddedPdfRecord(this);
    }
}

internal sealed partial class PathRenderingHost : ProcessorContext, ImageFilter
{
    private sealed partial class Surface<TPixel> : ProjectedLayer<TPixel> where TPixel : unmanaged, IPixel<TPixel>
    {
        public Surface(ExecutionSettings settings, PathRenderingHost host, Image<TPixel> image, Context context) : base(settings, host, image, context)
        {
            anbz = host;
        }

        /// <summary>
        /// Points the surface at the host's anby before PathPainter2.cbyr draws anbx onto it with
        /// the host's target shape type.
        /// </summary>
        protected override void ExecuteSetup()
        {
            var shapeType = anbz.GetTarget();
            SetSurface(anbz.anby);
            PathPainter2.cbyr(GetSurface(), anbz.anbx, shapeType);
        }

        protected override void Release()
        {
            // Clears the surface before the base release runs.
            SetSurface(null);
            base.Release();
        }
    }
}

internal sealed partial class ScatterPlotRenderer : DrawableBase2<BarcodeElement2>
{
    public ScatterPlotRenderer(BarcodeElement2 doc) : base(doc, new DefaultDrawOptions())
    {
        var qrCodeGenerator = new ChartFactory();
        // Builds the matrix from the text once, in the constructor, so later changes to doc are
        // not reflected in the chart.
        var result = qrCodeGenerator.cayt(doc.Text(), ToQualityLevel(doc.Padding()), false, false, ChartFactory.ChartOrdering.Default, -1);
        chart = new BitMatrixRenderer(result);
        chart.SetMargin(4);
        // Cell height grows linearly with Size: a Size of 100 gives 2.85.
        chart.SetCellHeight(2.85 * doc.Size() / 100);
        chart.SetBackgroundColor(doc.Background());
        chart.SetCellColor(doc.Foreground());
    }

    /// <summary>
    /// Maps a level value to a correction level. Level 2 maps to Q and level 3 to H, and every
    /// value outside 0..3 falls back to Q.
    /// </summary>
    private static QualityLevel ToQualityLevel(int level)
    {
        switch (level)
        {
            case 0:
                return QualityLevel.L;
            case 1:
                return QualityLevel.M;
            case 2:
                return QualityLevel.Q;
            case 3:
                return QualityLevel.H;
            default:
                return QualityLevel.Q;
        }
    }

    /// <summary>
    /// Computes only the chart's size and passes it to ajet as bounds at the origin; drawing
    /// happens in DrawOverlay.
    /// </summary>
    protected override void DrawContent(DrawContext2 context, ExtentHolder extent, DrawOptions2 options, Bounds bounds, bool flag)
    {
        var size = chart.ComputeSize();
        ajet(new Bounds(System.Numerics.Vector2.Zero, size));
    }

    protected override void DrawOverlay(DrawingContextBase drawingContext, DrawContext2 context, ExtentHolder extent)
    {
        chart.Draw(drawingContext, ajez().baip());
    }
}

internal sealed partial class OptionalIdFilterStage<TPixel> : VectorReaderBase<TPixel> where TPixel : unmanaged, IPixel<TPixel>
{
    /// <summary>
    /// Stores the optional value and the alpha flag unchanged.
    /// </summary>
    public OptionalIdFilterStage(gid? data, bool containsAlphaInfo) : base()
    {
        ancs = data;
        ancr = containsAlphaInfo;
    }
}

internal sealed partial class ContentElementWrapper : ElementCollectionBase<Element6>
{
    internal ContentElementWrapper(ContentGroup cell)
    {
        content = cell;
    }

    public ContentGroup GetContent()
    {
        return content;
    }

    /// <inheritdoc/>
    [SpecialName]
    private protected override ContentBase GetOwner()
    {
        return GetContent();
    }

    /// <inheritdoc/>
    private protected override void Attach(Element6 element)
    {
        // Attaching points the element's cflu at this wrapper; Detach sets it back to null.
        element.cflu(this);
    }

    /// <inheritdoc/>
    private protected override void Detach(Element6 element)
    {
        element.cflu(null);
    }

    /// <summary>
    /// Follows the czai chain through each ContentGroup's Elements until it reaches a BoundaryLink,
    /// and returns null when the chain ends first. A link that is neither type makes the cast
    /// throw.
    /// </summary>
    public BoundaryLink FindFirstImage()
    {
        var parent = czai;
        var prev = parent as BoundaryLink;

        while (parent is not null && prev is null)
        {
            parent = ((ContentGroup)parent).Elements.czai;
            prev = parent as BoundaryLink;
        }
        return prev;
    }

    /// <summary>
    /// Mirrors FindFirstImage, following czak instead of czai.
    /// </summary>
    public BoundaryLink FindLastImage()
    {
        var parent = czak;
        var next = parent as BoundaryLink;

        while (parent is not null && next is null)
        {
            parent = ((ContentGroup)parent).Elements.czak;
            next = parent as BoundaryLink;
        }
        return next;
    }
}

internal sealed partial class OptionalIdSampleStage<TPixel> : SpanElementBase<TPixel> where TPixel : unmanaged, IPixel<TPixel>
{
    public OptionalIdSampleStage(gid? data, bool containsAlphaInfo) : base()
    {
        anfa = data;
        anez = containsAlphaInfo;
    }
}

internal sealed partial class OptionalIdBlendStage<TPixel> : SpanElementBase<TPixel> where TPixel : unmanaged, IPixel<TPixel>
{
    public OptionalIdBlendStage(gid? data, bool containsAlphaInfo) : base()
    {
        anfc = data;
        anfb = containsAlphaInfo;
    }
}

internal sealed class RgbConverterFactory<TPixel> : hgx<TPixel> where TPixel : unmanaged, IPixel<TPixel>
{
    public RgbConverterFactory(ExecutionSettings settings) : base(settings)
    {
    }

    /// <summary>
    /// Ignores options; the source is always RGB at the texture's bit depth.
    /// </summary>
    protected override PixelSourceFactory CreateColorSource(TextureData texture, flz options)
    {
        return PixelSourceFactory.cxgx(jzx.RGB, texture.GetBitDepth());
    }
}

internal sealed partial class PageSizeSetting : AnnotationBase
{
    static PageSizeSetting()
    {
        // Describes one optional name entry from PDF 1.0. The factory registered below lets
        // existing dictionaries be wrapped as this type.
        stampDescriptor = new PdfKeyDescriptor(ResourceStrings.GetString(-1864922572), PdfObjectType2.Name, 413, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));

        DataSource2.bnmd(TypeFactory.axri<PageSizeSetting>((PdfDictionary dictionary) =>
        {
            return new PageSizeSetting(dictionary);
        }));
    }

    private PageSizeSetting(PdfDictionary dictionary) : base(dictionary)
    {
    }

    /// <summary>
    /// Starts from an empty dictionary; the override then sets the stamp kind and the bounds.
    /// </summary>
    internal static PageSizeSetting Create(BoundingBox2 bounds)
    {
        var result = new PageSizeSetting(PdfDictionary.Create());
        result.__n261a26a857acbe9fc60148c4(bounds);
        return result;
    }

    /// <inheritdoc/>
    private protected override void __n261a26a857acbe9fc60148c4(BoundingBox2 bounds)
    {
        ccyk(AnnotationFlagKind.Stamp);
        ccyp(bounds);
    }

    /// <inheritdoc/>
    [SpecialName]
    public override AnnotationFlagKind __n9cedaf476ab082294e24ed55()
    {
        return AnnotationFlagKind.Stamp;
    }

    public StampAnnotation GetAnnotation()
    {
        // Created on first use and cached, so each call returns the same wrapper.
        return annotation ?? (annotation = new StampAnnotation(this));
    }

    /// <inheritdoc/>
    [SpecialName]
    private protected override AnnotationBase2 GetActionCore()
    {
        return GetAnnotation();
    }

    internal void SetStatus(PageScaleMode status)
    {
        // None stores AnnotationBase2.beyl, Draft stores null, and any other mode stores the
        // converted name.
        PropertyStore.SetInheritableValue(stampDescriptor, status != PageScaleMode.None ? status != PageScaleMode.Draft ? EnumConverter.aqzf(status) : null : AnnotationBase2.beyl);
    }

    public PdfVersionNumber GetVersion()
    {
        return audu();
    }

    /// <inheritdoc/>
    private protected override bool IsSupported(PdfVersionNumber version)
    {
        // The range Version17 through Version19 is inclusive, by the enum's numeric values.
        return (int)version >= (int)PdfVersionNumber.Version17 && (int)version <= (int)PdfVersionNumber.Version19;
    }

    /// <summary>
    /// For a mode other than None, starts from the catalog size and scales it to fit while keeping
    /// its aspect ratio, using only the dimensions that are positive. With no positive dimension
    /// the catalog size is returned unchanged.
    /// </summary>
    internal static PageDimensions ComputeFitSize(ref double x, ref double y, double width, double height, PageScaleMode mode)
    {
        PageDimensions result;

        if (mode != PageScaleMode.None)
        {
            result = PageSizeCatalog.boho(PageSizeCatalog.bohm(mode));
            if (width > 0 && height > 0)
            {
                var widthRatio = width / result.Width();
                var heightRatio = height / result.Height();

                // The smaller ratio wins and the slack on the other axis is split evenly. For
                // example, a 100×200 catalog size in a 50×50 box gives ratios 0.5 and 0.25, so the
                // result is 25×50 and x moves by 12.5.
                if (widthRatio < heightRatio)
                {
                    result = new(width, widthRatio * result.Height());
                    y += (height - result.Height()) / 2;
                }
                else if (heightRatio < widthRatio)
                {
                    result = new(heightRatio * result.Width(), height);
                    x += (width - result.Width()) / 2;
                }
                else
                {
                    result = new(width, height);
                }
            }
            else if (width > 0)
            {
                result = new(width, width / result.Width() * result.Height());
            }
            else if (height > 0)
            {
                result = new(height / result.Height() * result.Width(), height);
            }
        }
        else
        {
            // Without a mode both dimensions are required and x and y stay as given.
            if (width <= 0)
            {
                throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(-1864695824), width, StringFormatter.ameh(0));
            }
            if (height <= 0)
            {
                throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(-1864695835), height, StringFormatter.ameh(0));
            }
            result = new(width, height);
        }

        return result;
    }

    internal static string FormatName(PageScaleMode mode)
    {
        string annotationIconText = mode.ToString();

        // At most one prefix is removed; the character counts 16, 8 and 7 must match the lengths
        // of their resource strings.
        if (annotationIconText.StartsWith(ResourceStrings.GetString(-1864695830), System.StringComparison.Ordinal))
        {
            annotationIconText = annotationIconText.Substring(16);
        }
        else if (annotationIconText.StartsWith(ResourceStrings.GetString(-1864695869), System.StringComparison.Ordinal))
        {
            annotationIconText = annotationIconText.Substring(8);
        }
        else if (annotationIconText.StartsWith(ResourceStrings.GetString(-1864696268), System.StringComparison.Ordinal))
        {
            annotationIconText = annotationIconText.Substring(7);
        }

        //add spaces between capitalized words
        bool hasUpperCase = false;
        // Scans first so a string with no capitals after index 0 is returned without building a
        // new one.
        for (int i = 1; i < annotationIconText.Length; i++)
        {
            if (char.IsUpper(annotationIconText[i]))
            {
                hasUpperCase = true;
                break;
            }
        }
        if (hasUpperCase)
        {
            var buffer = StringBuilderPool.btwh(16);
            buffer.Append(annotationIconText[0]);
            for (int i = 1; i < annotationIconText.Length; i++)
            {
                char ch = annotationIconText[i];
                // Each capital gets its own space, so consecutive capitals split too: "ABC"
                // becomes "A B C".
                if (char.IsUpper(ch))
                {
                    buffer.Append(' ');
                }
                buffer.Append(ch);
            }
            annotationIconText = StringBuilderPool.btwj(buffer);
        }

        return annotationIconText;
    }

    /// <inheritdoc/>
    internal override Annotation CreateFrom(BoundingBox2 bounds)
    {
        return Create(bounds);
    }

    /// <inheritdoc/>
    internal override void CopyFrom(Annotation source)
    {
        base.CopyFrom(source);
        // The cast throws when source is not a PageSizeSetting.
        CopyFrom((PageSizeSetting)source);
    }

    private void CopyFrom(PageSizeSetting source)
    {
        // Copies only the stamp entry; the base call has already copied the rest.
        PropertyStore.SetInheritableValue(stampDescriptor, source.PropertyStore.GetInheritableValue(stampDescriptor));
    }

    [Serializable]
    private sealed partial class DefaultFactory
    {
        static DefaultFactory()
        {
            // One shared instance is created when the type is first used.
            instance = new PageSizeSetting.DefaultFactory();
        }

        public DefaultFactory()
        {
        }

        internal PageSizeSetting Create(PdfDictionary dictionary)
        {
            return new PageSizeSetting(dictionary);
        }
    }
}
