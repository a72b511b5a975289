/*
 * Decodes raster images through a Skia codec into frames, pixel formats and GIF timing metadata,
 * and can re-encode one frame as a standalone PNG-backed source. Also reads an EMF record that
 * carries a bounding box, and shades mesh triangles per pixel, either by barycentric weights on a
 * straight three-edge patch or by casting a ray from the patch center to the nearest edge and
 * blending toward the center color. An ink annotation keeps an editable path list that it parses
 * lazily from, and writes back to, two PDF ink arrays. Packed RGB bit fields are expanded into
 * normalized pixels row by row.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Numerics;
using System.Runtime.InteropServices;
using SkiaSharp;

internal sealed partial class SkiaCodecSource : ImageEncoder3 {
    /// <summary>
    /// Frame source backed by a SkiaSharp codec and the encoded data it reads from; both are owned
    /// and released together by Dispose.
    /// </summary>
    private sealed class SkiaFrameSource : FrameSourceBase<PixelFormatKey> {
        /// <summary>
        /// Skia formats missing from this map report ImageFormat2.Unknown through FormatOf.
        /// </summary>
        private static readonly Dictionary<SKEncodedImageFormat, ImageFormat2> FormatMap;
        /// <summary>
        /// Static, so every instance returns the same set from ActiveKeys.
        /// </summary>
        private static readonly HashSet<FrameSourceBase<PixelFormatKey>.Key> ActiveKeys2;

        private SKData encodedData;
        private SKCodec codec;

        static SkiaFrameSource() {
            FormatMap = new Dictionary<SKEncodedImageFormat, ImageFormat2>() {
                    { SKEncodedImageFormat.Bmp, ImageFormat2.Bmp },
                    { SKEncodedImageFormat.Gif, ImageFormat2.Gif },
                    { SKEncodedImageFormat.Ico, ImageFormat2.Icon },
                    { SKEncodedImageFormat.Jpeg, ImageFormat2.Jpeg },
                    { SKEncodedImageFormat.Png, ImageFormat2.Png },
                };
            ActiveKeys2 = new HashSet<FrameSourceBase<PixelFormatKey>.Key>();
        }

        internal SkiaFrameSource(Stream a, ImageFormat2 b, SKData c, SKCodec d) : base(a, b) {
            encodedData = c;
            codec = d;
        }

        internal static ImageFormat2 FormatOf(SKCodec a) {
            if (FormatMap.TryGetValue(a.EncodedFormat, out var b))
                return b;

            return ImageFormat2.Unknown;
        }

        /// <summary>
        /// Once Dispose has cleared the codec, every accessor below throws ObjectDisposedException
        /// instead of failing on a null reference.
        /// </summary>
        private SKCodec GetCodec() {
            return codec ?? throw new ObjectDisposedException(ResourceStrings.GetString(-1864927206));
        }

        /// <summary>
        /// Reports at least one frame even when the codec's frame count is zero.
        /// </summary>
        protected override int CountFrames() {
            return Math.Max(GetCodec().FrameCount, 1);
        }

        protected override IDictionary<PixelFormatKey, DecodeOptions> GetFormatMap() {
            return SkiaCodecSource.PixelFormatMap;
        }

        protected override ValueDictionary<DecodeOptions, PixelFormatKey> GetLookupTable() {
            return SkiaCodecSource.PixelFormatLookup;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected override HashSet<FrameSourceBase<PixelFormatKey>.Key> ActiveKeys {
            get {
                return ActiveKeys2;
            }
        }

        /// <summary>
        /// The frame index is ignored: every frame reports the codec's full image size.
        /// </summary>
        protected override void GetDimensions(int a, out int b, out int c) {
            var d = GetCodec().Info;

            b = d.Width;
            c = d.Height;
        }

        /// <summary>
        /// NaN on both axes means the codec supplies no resolution.
        /// </summary>
        protected override void GetResolution(int a, out double b, out double c) {
            b = double.NaN;
            c = double.NaN;
        }

        /// <summary>
        /// Same pixel format for every frame, taken from the codec's native color and alpha types.
        /// </summary>
        protected override PixelFormatKey GetPixelFormat(int a) {
            var b = GetCodec().Info;

            return new PixelFormatKey(b.ColorType, b.AlphaType);
        }

        protected override ColorValue2[] GetEmbeddedChunks(int a) {
            return null;
        }

        /// <summary>
        /// JPEG and PNG are parsed from the raw stream by their own readers; every other format
        /// falls back to the ICC profile held by the codec's color space.
        /// </summary>
        protected override byte[] ReadEmbeddedBytes(int a) {
            var b = GetFormat();

            if (b == ImageFormat2.Jpeg) {
                using (var c = new CodestreamReader(GetStream()))
                    return c.ReadEmbeddedBytes();
            }

            if (b == ImageFormat2.Png) {
                using (var d = new PngChunkReader(GetStream()))
                    return d.ReadEmbeddedBytes();
            }

            return GetIccProfile();
        }

        /// <summary>
        /// Returns null for a missing or sRGB color space and for an empty profile; otherwise the
        /// native profile bytes are copied into a managed array while the profile object is still
        /// alive inside the using block.
        /// </summary>
        private byte[] GetIccProfile() {
            var a = GetCodec().Info.ColorSpace;

            if (a != null && !a.IsSrgb) {
                using (var b = a.ToProfile()) {
                    var c = b.Size;

                    if (c > 0L) {
                        var d = new byte[c];

                        Marshal.Copy(b.Buffer, d, 0, d.Length);

                        return d;
                    }
                }
            }

            return null;
        }

        internal override ImageMetadata GetMetadata() {
            var a = GetCodec();
            var b = new ImageMetadata();

            if (GetFormat() == ImageFormat2.Gif) {
                var c = new HeaderBlock();

                // The header version gets the repetition count plus one, cast to ushort: a count
                // of -1 becomes 0 and a count of 2 becomes 3.
                c.SetVersion((ushort)(a.RepetitionCount + 1));
                b.AddBlock(c);
            }

            return b;
        }

        internal override FrameMetadata GetMetadata(int a) {
            var b = GetCodec();

            // Indices at or past the codec's frame count yield null, so with a reported count of
            // zero, index 0 returns null even though CountFrames reports one frame.
            if (b.FrameCount <= a)
                return null;

            var c = b.FrameInfo[a];
            var d = new FrameMetadata();

            if (GetFormat() == ImageFormat2.Gif) {
                var e = new TrackOptions();

                // Disposal method and duration come from Skia's per-frame info; the duration is in
                // milliseconds.
                e.SetMode(c.DisposalMethod);
                e.SetDuration(TimeSpan.FromMilliseconds(c.Duration));
                d.SetTrackOptions(e);
            }

            return d;
        }

        protected override int GetBitsPerPixel(PixelFormatKey a) {
            return SkiaExtensions.GetBytesPerPixel(a.ColorType) * 8;
        }

        /// <summary>
        /// Decodes frame a straight into the caller's segment in the requested pixel format,
        /// optionally clipped to the region in d; the pooled buffer e is used only on the fallback
        /// path.
        /// </summary>
        protected override bool TryReadPixels(int a, ArraySegment<byte> b, PixelFormatKey c, ConversionOptions d, ArrayPool<byte> e) {
            SKCodecResult f;

            var g = GetCodec();
            var h = g.Info;

            IntPtr l;

            // Pinning keeps the managed array fixed while native Skia code writes through the
            // pointer l.
            using (PinnedBuffer.Pin(b.Array, b.Offset, out l)) {
                h = h.WithColorType(c.ColorType).WithAlphaType(c.AlphaType);

                var m = new SKCodecOptions(SKZeroInitialized.Yes);

                // The subset rectangle uses exclusive right and bottom edges, so x=10 with width
                // 20 becomes left 10, right 30.
                if (!d.IsFullFrame())
                    m.Subset = new SKRectI(d.GetX(), d.GetY(), d.GetX() + d.GetWidth(), d.GetY() + d.GetHeight());

                // Frame 0 is the option's default, so the index is only set for later frames.
                if (a != 0)
                    m.FrameIndex = a;

                f = g.GetPixels(h, l, m);

                // Skia may reject a subset for some formats; then the whole frame is decoded into
                // a rented buffer and only the requested region is copied out.
                if (f == SKCodecResult.Unimplemented && m.HasSubset) {
                    var
                        j = SkiaExtensions.GetBytesPerPixel(c.ColorType) * 8,
                        k = h.Width,
                        n = SizeHelper.GetStride(j, k) * h.Height;

                    // Size is stride times full height, for example stride from 32 bits per pixel
                    // and the codec width, times the codec height.
                    var i = e.Rent(n);

                    try {
                        using (PinnedBuffer.Pin(i, 0, out l)) {
                            // The subset is cleared so the second call decodes the full frame; l
                            // now points at the rented buffer.
                            m.Subset = null;

                            f = g.GetPixels(h, l, m);

                            if (f == SKCodecResult.Success)
                                PixelCopier.CopyRegion(i, 0, b.Array, b.Offset, k, d, j);
                        }
                    }
                    finally {
                        // The rented buffer goes back to the pool uncleared, even when decoding
                        // failed.
                        e.Return(i, false);
                    }
                }
            }

            return f == SKCodecResult.Success;
        }

        /// <summary>
        /// Builds an independent source for one frame: it decodes frame a in the pixel format
        /// matching b, re-encodes it as PNG and opens a new codec over that PNG; returns null when
        /// no format matches or any step fails.
        /// </summary>
        internal override ImageReaderBase TryCreateFrame(int a, DecodeOptions b) {
            if (!SkiaCodecSource.PixelFormatLookup.TryGetValue(b, out CacheEntry<PixelFormatKey> j))
                return null;

            var e = j.Value;
            var c = GetCodec();
            var i = c.Info.WithColorType(e.ColorType);

            // The bitmap is only a staging surface; once encoded, the new source holds just the
            // PNG data and its codec.
            using (var d = new SKBitmap(i.WithAlphaType(e.AlphaType))) {
                if (c.GetPixels(d.Info, d.GetPixels(), new SKCodecOptions(a)) != SKCodecResult.Success)
                    return null;

                using (var g = d.PeekPixels()) {
                    var h = g.Encode(default(SKPngEncoderOptions));
                    var k = SKCodec.Create(h);

                    // The encoded data is disposed here only because no codec took it; on success
                    // both go to the new source, which disposes them.
                    if (k is null) {
                        h.Dispose();
                        return null;
                    }

                    // The new source shares this stream and reports this source's format, not PNG.
                    return new SkiaFrameSource(GetStream(), GetFormat(), h, k);
                }
            }
        }

        /// <summary>
        /// Codec and data are released together and nulled, so a second Dispose skips straight to
        /// the base.
        /// </summary>
        public override void Dispose() {
            if (codec != null) {
                codec.Dispose();
                codec = null;

                encodedData.Dispose();
                encodedData = null;
            }

            base.Dispose();
        }
    }
}

/// <summary>
/// EMF record whose payload is a single bounding box read right after the record type and size.
/// </summary>
internal sealed record ResourceReference : EmfRecord {
    private ResourceReference(EmfRecordType a, uint b, BoundingBox3 c) : base(a, b) {
        Payload = c;
    }

    public BoundingBox3 Payload { get; }

    public static ResourceReference FromStream(Stream a, EmfRecordType b, uint c) {
        var d = BoundingBox3.Read(a);

        return new ResourceReference(b, c, d);
    }
}

internal sealed partial class MeshShaderHost : Fill {
    private sealed partial class TriangleShader<T0> : ImageFilterBase<T0> where T0 : unmanaged, IPixel<T0> {
        /// <summary>
        /// Returns the shaded color at integer pixel (a, b), or emptyPixel when it lies outside the
        /// patch.
        /// </summary>
        internal T0 SampleColor(int a, int b) {
            var c = new Vector2(a, b);

            // The center pixel returns at once; normalizing the zero vector below would otherwise
            // produce NaN.
            if (c == center)
                return centerPixel;

            // Straight three-edge patches use barycentric interpolation of the vertex colors;
            // curved or other patches use the ray path below.
            if (edges.Count == 3 && !isCurved) {
                if (!IsInsideTriangle(edges[0].GetStart(), edges[1].GetStart(), edges[2].GetStart(), c, out var f, out var g))
                    return emptyPixel;

                // Weights: f for edges[0]'s end color, g for edges[2]'s start color, and the rest
                // for edges[0]'s start color; with weights 0.2 and 0.3 the first vertex gets 0.5.
                var
                    h = ((1f - f - g) * edges[0].GetStartColor()) + (f * edges[0].GetEndColor()) + (g * edges[2].GetStartColor());

                var o = default(T0);

                o.FromVector4(h);

                return o;
            }

            // The ray starts at the pixel and runs rayLength outward, away from the center, so it
            // can cross the patch boundary.
            var
                i = Vector2.Normalize(c - center),
                j = c + (i * rayLength);

            var k = FindIntersection((Coordinate)c, (Coordinate)j);

            if (!k.HasValue)
                return emptyPixel;

            var d = k.Value.Item2;
            var l = k.Value.Item1.GetColorAt((Coordinate)d);

            float e;

            // The blend factor is the pixel's distance from the hit point over the hit's distance
            // from the center: center (0,0), pixel (3,0), hit (4,0) gives 1/4, so 75% edge color
            // and 25% center color.
            var o2 = MeshShaderHost.Distance((Coordinate)d, (Coordinate)center);

            // A zero distance falls back to the pure edge color instead of dividing by zero.
            if (o2 > 0f) {
                e = MeshShaderHost.Distance((Coordinate)d, (Coordinate)c) / o2;
            }
            else {
                e = 0f;
            }

            var
                p = Vector4.Lerp(l, centerColor, e);

            var n = default(T0);

            n.FromVector4(p);

            return n;
        }

        /// <summary>
        /// Shades one row segment: a holds coverage for pixels starting at x=b on row c, scaled by
        /// the layer opacity, and the results are blended into the same row in place.
        /// </summary>
        public override void FillPixels(Span<float> a, int b, int c) {
            var d = scratch.GetAmounts().Slice(0, a.Length);
            var e = scratch.GetColors().Slice(0, a.Length);
            var f = GetSettings().GetOpacity();

            // Opacity below 1 scales each coverage value; otherwise coverage is copied unchanged.
            if (f < 1f) {
                for (var g = 0; g < a.Length; g++) {
                    d[g] = a[g] * f;
                    e[g] = SampleColor(b + g, c);
                }
            }
            else {
                for (var h = 0; h < a.Length; h++) {
                    d[h] = a[h];
                    e[h] = SampleColor(b + h, c);
                }
            }

            // The destination row is both blend source and target, so results replace the existing
            // pixels.
            var i = Writer.Buffer.GetRow(c).Slice(b, a.Length);

            Filter.Blend(GetSource(), i, i, e, d);
        }

        /// <summary>
        /// The disposed flag makes repeated calls harmless; the scratch buffers are freed only on
        /// an explicit dispose.
        /// </summary>
        protected override void ReleaseResources(bool a) {
            if (disposed)
                return;

            base.ReleaseResources(a);

            if (a)
                scratch.Dispose();

            disposed = true;
        }

        private (MeshEdge, Vector2)? FindIntersection(Coordinate a, Coordinate b) {
            // g receives each edge's candidate hit by ref; f keeps the best so far, compared only
            // after a first hit exists.
            var g = default(Vector2);
            var f = default(Vector2);

            MeshEdge d = null;

            // Every edge is tested and the hit closest to a wins.
            foreach (var e in edges) {
                if (e.TryIntersect((Vector2)a, (Vector2)b, ref g) && (d == null || Vector2.DistanceSquared((Vector2)a, g) < Vector2.DistanceSquared((Vector2)a, f))) {
                    d = e;
                    f = g;
                }
            }

            if (d == null)
                return null;

            return (d, f);
        }

        /// <summary>
        /// Returns false when d lies outside triangle a, b, c; otherwise e and f are d's weights
        /// for b and c, so that d − a = e(b − a) + f(c − a).
        /// </summary>
        private static bool IsInsideTriangle(Vector2 a, Vector2 b, Vector2 c, Vector2 d, out float e, out float f) {
            Vector2
                g = b - a,
                m = c - b,
                h = a - c,
                i = d - a,
                n = d - b,
                o = d - c;

            Vector3
                k = Vector3.Cross(new Vector3(g.X, g.Y, 0f), new Vector3(i.X, i.Y, 0f)),
                l = Vector3.Cross(new Vector3(m.X, m.Y, 0f), new Vector3(n.X, n.Y, 0f)),
                p = Vector3.Cross(new Vector3(h.X, h.Y, 0f), new Vector3(o.X, o.Y, 0f));

            // Each cross product's z component tells which side of an edge d lies on; d is
            // rejected when the pair products have opposite signs, while a zero product, as for a
            // point on an edge line, does not reject.
            if (Math.Sign(Vector3.Dot(k, l)) * Math.Sign(Vector3.Dot(k, p)) == -1 || Math.Sign(Vector3.Dot(k, l)) * Math.Sign(Vector3.Dot(l, p)) == -1) {
                e = 0f;
                f = 0f;

                return false;
            }

            // Solves the 2×2 normal equations; for a=(0,0), b=(10,0), c=(0,10), d=(2,3) this gives
            // q=r=100, j=0, s=20, t=30, u=10000, so e=0.2 and f=0.3.
            float
                q = Vector2.Dot(g, g),
                j = -Vector2.Dot(g, h),
                r = Vector2.Dot(h, h),
                s = Vector2.Dot(i, g),
                t = -Vector2.Dot(i, h);

            var u = q * r - j * j;

            e = (r * s - j * t) / u;
            f = (q * t - j * s) / u;

            return true;
        }
    }
}

/// <summary>
/// Ink annotation whose strokes live in a lazily built PathList; Refresh writes them back to the
/// PDF 1.0 ink list and, when needed, to the PDF 2.0 array.
/// </summary>
internal sealed class InkAnnotation : AnnotationBase, IShapeFormatting {
    /// <summary>
    /// Set to true by the static constructor; unless SetRegisteredFlag turns it off, Refresh always
    /// writes the second array.
    /// </summary>
    private static bool IsRegistered;
    private static readonly PdfKeyDescriptor InkListEntry;
    private static readonly PdfKeyDescriptor InkListV2Entry;

    private InkHandler inkHandler;
    private PathList paths;
    private int version;
    private int savedVersion;

    /// <summary>
    /// Registers a factory with DataSource2 so dictionaries of this annotation type are wrapped as
    /// InkAnnotation.
    /// </summary>
    static InkAnnotation() {
        IsRegistered = true;
        InkListEntry = new PdfKeyDescriptor(ResourceStrings.GetString(-1864697639), PdfObjectType2.Array, 413, PdfVersion.PDF_1_0, PdfRequirement.Required, null);
        InkListV2Entry = new PdfKeyDescriptor(ResourceStrings.GetString(-1864919822), PdfObjectType2.Array, 0, PdfVersion.PDF_2_0, PdfRequirement.Optional, null);
        DataSource2.Register(TypeFactory.Create<InkAnnotation>(a => new InkAnnotation(a)));
    }

    private InkAnnotation(PdfDictionary a) : base(a) {
    }

    internal static bool IsRegisteredFlag() {
        return IsRegistered;
    }

    internal static void SetRegisteredFlag(bool a) {
        IsRegistered = a;
    }

    internal static InkAnnotation Create(BoundingBox2 a) {
        var b = new InkAnnotation(PdfDictionary.Create());

        b.Initialize(a);

        return b;
    }

    private protected override void Initialize(BoundingBox2 a) {
        SetSubtype(AnnotationFlagKind.Ink);
        SetRectangle(a);
        SetInkList(PdfArray.CreateEmpty());
    }

    public override AnnotationFlagKind GetKind() {
        return AnnotationFlagKind.Ink;
    }

    public InkHandler GetInkHandler() {
        return inkHandler ?? (inkHandler = new InkHandler(this));
    }

    private PdfArray GetInkList() {
        return (PdfArray)PropertyStore.GetInheritableValue(InkListEntry);
    }

    private void SetInkList(PdfArray a) {
        PropertyStore.SetInheritableValue(InkListEntry, a);
    }

    private PdfArray GetInkListV2() {
        return (PdfArray)PropertyStore.GetInheritableValue(InkListV2Entry);
    }

    private void SetInkListV2(PdfArray a) {
        PropertyStore.SetInheritableValue(InkListV2Entry, a);
    }

    internal bool HasInkListV2() {
        return PropertyStore.ContainsKey(InkListV2Entry.GetKey());
    }

    /// <summary>
    /// The PDF 2.0 array is preferred when present, because it is parsed with ParseInkListV2;
    /// otherwise the ink list is parsed.
    /// </summary>
    public PathList GetPathData() {
        if (paths == null) {
            var a = GetInkListV2();

            paths = a != null ? PathList.ParseInkListV2(this, a, false) : PathList.ParseInkList(this, GetInkList(), false);
        }

        return paths;
    }

    /// <summary>
    /// Figures are cloned so the caller's list stays separate; the forced Refresh writes both
    /// arrays at once.
    /// </summary>
    internal void SetPathData(PathList a) {
        if (paths == null) {
            paths = a != null ? new PathList(this, a.CloneFigures()) : new PathList(this);
        }
        else {
            paths.Clear();

            if (a != null) {
                for (var b = 0; b < a.Count; b++)
                    paths.Add(a[b].Clone());
            }
        }

        Refresh(true);
    }

    public InkAnnotation AddPoint(Point2D a) {
        return AddPointWithFlag(a, false);
    }

    public InkAnnotation AddPoint(double a, double b) {
        return AddPointWithFlag(new Point2D(a, b), false);
    }

    /// <summary>
    /// Starts a new figure at a; the line, curve and arc builders below append to the most recent
    /// figure, so one must exist first.
    /// </summary>
    internal InkAnnotation AddPointWithFlag(Point2D a, bool b) {
        GetPathData().Add(new PathShape2(a, b));

        return this;
    }

    internal InkAnnotation AddPointWithFlag(double a, double b, bool c) {
        return AddPointWithFlag(new Point2D(a, b), c);
    }

    /// <summary>
    /// The builders change only the in-memory PathList; the PDF arrays change on Refresh.
    /// </summary>
    public InkAnnotation AddLine(Point2D a) {
        GetPathData().GetLast().GetSegments().Add(new PairedValue(a));

        return this;
    }

    public InkAnnotation AddLine(double a, double b) {
        return AddLine(new Point2D(a, b));
    }

    public InkAnnotation AddCurve(Point2D a, Point2D b, Point2D c) {
        GetPathData().GetLast().GetSegments().Add(new PairedValue(a, b, c));

        return this;
    }

    public InkAnnotation AddCurve(double a, double b, double c, double d, double e, double f) {
        return AddCurve(new Point2D(a, b), new Point2D(c, d), new Point2D(e, f));
    }

    /// <summary>
    /// The first flag is inverted before reaching ArcTo.
    /// </summary>
    public InkAnnotation AddArc(PageDimensions a, Point2D b, bool c, bool d, double e) {
        GetPathData().CreateSink().ArcTo(new SizeD(a.Width(), a.Height()), b.ToVector2(), !c, d, e, true, false);

        return this;
    }

    public InkAnnotation AddArc(double a, double b, double c, double d, bool e, bool f, double g) {
        return AddArc(new PageDimensions(a, b), new Point2D(c, d), e, f, g);
    }

    internal InkAnnotation CloseSubpath() {
        GetPathData().GetLast().SetIsClosed(true);

        return this;
    }

    internal InkAnnotation AddQuadrant(Point2D a, PageDimensions b) {
        GetPathData().Add(new PathShape2(a, b.Width(), b.Height(), true));

        return this;
    }

    internal InkAnnotation AddQuadrant(double a, double b, double c, double d) {
        return AddQuadrant(new Point2D(a, b), new PageDimensions(c, d));
    }

    internal InkAnnotation AddEllipse(Point2D a, PageDimensions b) {
        GetPathData().CreateSink().AddEllipse(a.ToVector2(), new SizeD(b.Width(), b.Height()), true, true);

        return this;
    }

    internal InkAnnotation AddEllipse(double a, double b, double c, double d) {
        return AddEllipse(new Point2D(a, b), new PageDimensions(c, d));
    }

    private protected override AnnotationBase2 GetActionCore() {
        return GetInkHandler();
    }

    internal override Annotation CreateFrom(BoundingBox2 a) {
        return Create(a);
    }

    internal override void CopyFrom(Annotation a) {
        base.CopyFrom(a);
        CopyFrom((InkAnnotation)a);
    }

    /// <summary>
    /// Within one document the arrays are deep-cloned; across documents they are resolved into the
    /// target document.
    /// </summary>
    private void CopyFrom(InkAnnotation a) {
        var b = a.GetInkList();
        var c = a.GetInkListV2();
        var d = OwnerDocument;

        if (object.ReferenceEquals(d, a.OwnerDocument)) {
            SetInkList((PdfArray)b.DeepClone(true));
            SetInkListV2((PdfArray)c?.DeepClone(true));

            return;
        }

        SetInkList((PdfArray)AnnotationExtensions.ResolveObject(b, d));
        SetInkListV2(c != null ? (PdfArray)AnnotationExtensions.ResolveObject(c, d) : null);
    }

    /// <summary>
    /// Writes only when forced or when the version has changed since the last write; returns
    /// whether it wrote.
    /// </summary>
    internal bool Refresh(bool a) {
        if (a || savedVersion != version) {
            var b = GetPathData();

            SetInkList(b.ToPathData(0.25));
            // The second array gets the path itself when it has segments, already exists or the
            // registered flag is set; otherwise null is passed.
            SetInkListV2(b.HasSegments() || PropertyStore.ContainsKey(InkListV2Entry.GetKey()) || IsRegisteredFlag() ? b.ToArray() : null);

            savedVersion = version;

            return true;
        }

        return false;
    }

    PaintTarget IShapeFormatting.GetPaintTarget() {
        return PaintTarget.Stroke;
    }

    FillMode IShapeFormatting.GetOutline() {
        return FillMode.NonzeroWindingNumber;
    }

    void IShapeFormatting.SetOutline(FillMode a) {
        throw new NotSupportedException();
    }

    FillMode IShapeFormatting.GetFill() {
        return FillMode.NonzeroWindingNumber;
    }

    void IShapeFormatting.SetFill(FillMode a) {
        throw new NotSupportedException();
    }

    LineCapStyle IShapeFormatting.GetShadow() {
        return LineCapStyle.Round;
    }

    /// <summary>
    /// Bumps the version so the next unforced Refresh rewrites the arrays, and marks the handler
    /// dirty.
    /// </summary>
    void IShapeFormatting.Clear2() {
        version++;
        GetInkHandler().MarkDirty();
    }
}

internal abstract class SpanElementBase<T0> where T0 : unmanaged, IPixel<T0> {
}

/// <summary>
/// Expands packed RGB bit fields into pixels with alpha fixed at 1.
/// </summary>
internal sealed class RgbSpanDecoder<T0> : VectorReaderBase<T0> where T0 : unmanaged, IPixel<T0>
{
    /// <summary>
    /// Despite their names, these fields hold each channel's bit width.
    /// </summary>
    private readonly int _redShift;
    private readonly int _greenShift;
    private readonly int _blueShift;

    private readonly float _redMax;
    private readonly float _greenMax;
    private readonly float _blueMax;

    public RgbSpanDecoder(BitFieldLayout a) {
        _redShift = a.RedBits;
        _greenShift = a.GreenBits;
        _blueShift = a.BlueBits;

        // Maximum channel value: 5 bits gives 31, so a raw 16 decodes to about 0.516.
        _redMax = (1 << _redShift) - 1f;
        _greenMax = (1 << _greenShift) - 1f;
        _blueMax = (1 << _blueShift) - 1f;
    }

    /// <summary>
    /// Fills e pixels per row, starting at column c, for f rows starting at row d, reading red,
    /// green and blue in that order for each pixel.
    /// </summary>
    public override void DecodeRows(ReadOnlySpan<byte> a, ImageBuffer<T0> b, int c, int d, int e, int f) {
        float g, h, i;

        T0 j = default;

        Span<T0> k;

        var l = new BitReader4(a);

        for (var m = d; m < d + f; m++) {
            k = b.GetRow(m).Slice(c, e);

            for (var n = 0; n < k.Length; n++) {
                g = l.ReadBits(_redShift) / _redMax;
                h = l.ReadBits(_greenShift) / _greenMax;
                i = l.ReadBits(_blueShift) / _blueMax;

                j.FromVector4(new Vector4(g, h, i, 1f));

                k[n] = j;
            }

            // Each row starts on a byte boundary, so padding bits after the last pixel are
            // skipped.
            l.AlignToByte();
        }
    }
}
