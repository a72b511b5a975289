internal sealed partial class HistogramSampler<T0> : KernelBase<T0> where T0 : unmanaged, IPixel<T0> {
    /// <summary>
    /// Levels must lie in 2..100 inclusive, and both guards share one message key. The check runs
    /// before ajfs is stored, so every histogram built from this level count has between 2 and 100
    /// bins. The base constructor receives every argument except levels.
    /// </summary>
    public HistogramSampler(RenderContext2 gLRenderContext, int size, bool useAbsoluteUV, int index, int levels, Canvas3<T0> gLTextureHandle, BoxRect type) : base(gLRenderContext, size, useAbsoluteUV, index, gLTextureHandle, type) {
        Guard.AtLeast(levels, 2, StringTable.bvwc(-1060756013));
        Guard.AtMost(levels, 100, StringTable.bvwc(-1060756013));
        ajfs = levels;
    }

    /// <summary>
    /// Returns the level count that the constructor checked and stored.
    /// </summary>
    private int GetLevelCount()
    {
        return ajfs;
    }

    /// <summary>
    /// Fills colors with length pixels of row y, starting at column left, converted to Vector4.
    /// Rows and columns outside the surface are mirrored back inside it. There are three column
    /// paths: start left of the surface, run past the right edge, or lie fully inside, which uses
    /// bulk conversion.
    /// </summary>
    private void ReadRow(ImageSource2<T0> surface, System.Span<System.Numerics.Vector4> colors, int left, int y, int length, RenderContext2 gLRenderContext)
    {
        int x;
        int index;
        T0 pixel;
        // A negative row goes through AlphaPremultiplier.acyk. A row at or past surface.bzgt() is
        // reflected as bzgt() - overflow - 1. For example, with bzgt() = 10 and y = 12, overflow
        // is 2 and the row read is 7. Row 10 maps to 9, so the edge row is repeated.
        if (y < 0)
        {
            y = AlphaPremultiplier.acyk(y);
        }
        else
        {
            if (y >= surface.bzgt())
            {
                int overflow = y - surface.bzgt();
                y = surface.bzgt() - overflow - 1;
            }
        }
        // When the run starts left of the surface, each column is mapped on its own through
        // AlphaPremultiplier.acyk. Reading goes one pixel at a time through the surface indexer,
        // not through ConvertRow.
        if (left < 0)
        {
            // Zeroing first means any entries of colors past length stay zero, because the loop
            // writes only the first length slots.
            colors.Clear();
            index = 0;
            for (x = left; x < left + length; x++)
            {
                ref System.Numerics.Vector4 reference = ref colors[index];
                pixel = surface[AlphaPremultiplier.acyk(x), y];
                reference = pixel.__nafa0b46c0af26cfea84d2314();
                index++;
            }
        }
        else
        {
            // The run starts inside but ends past surface.bzgr(). Columns in range are read
            // directly, and columns at or beyond bzgr() are mirrored as bzgr() - overflow - 1. For
            // example, with bzgr() = 8, column 9 has overflow 1 and reads column 6.
            if (left + length > surface.bzgr())
            {
                colors.Clear();
                index = 0;
                for (x = left; x < left + length; x++)
                {
                    if (x >= surface.bzgr())
                    {
                        int overflow = x - surface.bzgr();
                        ref System.Numerics.Vector4 reference2 = ref colors[index];
                        pixel = surface[surface.bzgr() - overflow - 1, y];
                        reference2 = pixel.__nafa0b46c0af26cfea84d2314();
                    }
                    else
                    {
                        ref System.Numerics.Vector4 reference3 = ref colors[index];
                        pixel = surface[x, y];
                        reference3 = pixel.__nafa0b46c0af26cfea84d2314();
                    }
                    index++;
                }
            }
            else
            {
                // The whole run lies inside the surface, so the row slice is converted in one call
                // instead of by per-pixel indexing.
                ConvertRow(surface.cfrv, colors, left, y, length, gLRenderContext);
            }
        }
    }

    /// <summary>
    /// Takes row y from the buffer via nyb, slices [left, left + length) and hands it to
    /// ScanlineConverter's cfzd converter, which writes the Vector4 values into colors. Span.Slice
    /// throws ArgumentOutOfRangeException if that range runs past the row, so callers must pass an
    /// in-bounds run, as ReadRow does.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private void ConvertRow(ImageBuffer<T0> buffer, System.Span<System.Numerics.Vector4> colors, int left, int y, int length, RenderContext2 gLRenderContext)
    {
        ScanlineConverter<T0>.cfzd.__nafa0b46c0af26cfea84d2314(gLRenderContext, (System.ReadOnlySpan<T0>)buffer.nyb(y).Slice(left, length), colors);
    }

    /// <summary>
    /// For each of count colors starting at colorStart, picks a bin with
    /// PixelMath.LuminanceIndex(color, levels) and increments that bin. Unsafe.Add does no bounds
    /// checks. So histogram must refer to enough ints to cover every index LuminanceIndex returns,
    /// and colorStart must have count elements after it.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private unsafe void AddToHistogram(ref System.Numerics.Vector4 colorStart, ref int histogram, int levels, int count)
    {
        // The counter is nint so it matches the native-sized offset overload of Unsafe.Add.
        nint i;
        for (i = 0; i < count; i++)
        {
            ref int reference = ref System.Runtime.CompilerServices.Unsafe.Add(ref histogram, PixelMath.LuminanceIndex(ref System.Runtime.CompilerServices.Unsafe.Add(ref colorStart, i), levels));
            reference++;
        }
    }

    /// <summary>
    /// Mirror of AddToHistogram that decrements instead of increments. Calling it with the same
    /// colors, levels and count after AddToHistogram exactly undoes those increments. The same
    /// no-bounds-check rules apply.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private void RemoveFromHistogram(ref System.Numerics.Vector4 colorStart, ref int histogram, int levels, int count)
    {
        int i;
        for (i = 0; i < count; i++)
        {
            ref int reference = ref System.Runtime.CompilerServices.Unsafe.Add(ref histogram, PixelMath.LuminanceIndex(ref System.Runtime.CompilerServices.Unsafe.Add(ref colorStart, i), levels));
            reference--;
        }
    }

    private readonly partial struct SamplerContext
    {
        /// <summary>
        /// Captures everything one sampling pass needs. The struct is readonly, so these fields can
        /// be assigned only here and stay fixed for the life of each copy.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public SamplerContext(RenderContext2 gLRenderContext, HistogramSampler<T0> sampler, ImageSource2<T0> surface, MemoryPool memoryPool, ImageBuffer<T0> buffer, HistogramSampler<T0>.SampleRange range, int width, int height, bool useAbsoluteUV)
        {
            ajfy = gLRenderContext;
            ajfz = sampler;
            ajga = surface;
            ajgb = memoryPool;
            ajgc = buffer;
            ajgd = range;
            ajge = width;
            ajgf = height;
            ajgg = useAbsoluteUV;
        }
    }

    private sealed partial class SampleRange
    {
        /// <summary>
        /// Holds five integers for a range. The count parameter goes into ajgk and stride into
        /// ajgl, which is not the parameter order. Each getter below reads its own field: GetCount
        /// reads ajgk, GetStride reads ajgl, GetOffset reads ajgm.
        /// </summary>
        public SampleRange(int start, int end, int stride, int offset, int count)
        {
            ajgi = start;
            ajgj = end;
            ajgl = stride;
            ajgm = offset;
            ajgk = count;
        }

        public int GetStartIndex()
        {
            return ajgi;
        }

        public int GetEndIndex()
        {
            return ajgj;
        }

        public int GetCount()
        {
            return ajgk;
        }

        public int GetStride()
        {
            return ajgl;
        }

        public int GetOffset()
        {
            return ajgm;
        }
    }
}

/// <summary>
/// Streams pixel spans out as bytes. The base class hands each span of T0 to ProcessSpan, which
/// converts it into the destination byte span.
/// </summary>
internal sealed class SpanStreamFilter<T0> : StreamFilterBase<T0> where T0 : unmanaged, IPixel<T0> {
    public SpanStreamFilter(ImageSource2<T0> surface, MemoryPool memoryPool, RenderContext2 gLRenderContext, ColorOptions options) : base(surface, memoryPool, gLRenderContext, options)
    {
    }

    /// <summary>
    /// A constant of 8 that does not depend on T0.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override int ElementSize()
    {
        return 8;
    }

    /// <summary>
    /// Converts src.Length pixels from src into dest through ScanlineConverter's bzwc, using the
    /// settings returned by caub(). dest must already be sized by the caller for that many
    /// elements.
    /// </summary>
    protected override void ProcessSpan(System.Span<T0> src, System.Span<byte> dest)
    {
        ScanlineConverter<T0>.cfzd.bzwc(caub(), (System.ReadOnlySpan<T0>)src, dest, src.Length);
    }
}

internal sealed partial class BuiltInPropertiesWriter : DocumentPropertiesBase {
    /// <summary>
    /// The base receives the package from presentation.awkt(), while the document itself is kept in
    /// ajpl for reading its properties.
    /// </summary>
    public BuiltInPropertiesWriter(PresentationExporter presentation) : base(presentation.awkt())
    {
        ajpl = presentation.GetDocument();
    }

    /// <summary>
    /// Exposes the document's built-in property collection that BuildProperties enumerates.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override object GetBuiltInProperties()
    {
        return ajpl.DocumentProperties.BuiltIn;
    }

    /// <summary>
    /// Walks each built-in property of the document and routes its string value to the matching ecp
    /// setter. Keys with no case here are skipped, so only the listed properties reach the output.
    /// </summary>
    protected override ecp BuildProperties()
    {
        ecp output = new ecp();
        foreach (System.Collections.Generic.KeyValuePair<GemBox.Presentation.BuiltInDocumentProperty, string> keyValue in ajpl.DocumentProperties.BuiltIn)
        {
            System.DateTimeOffset result;
            System.Nullable<System.DateTimeOffset> missing;
            GemBox.Presentation.BuiltInDocumentProperty key = keyValue.Key;
            switch (key)
            {
                case GemBox.Presentation.BuiltInDocumentProperty.Title:
                    output.armp(keyValue.Value);
                    break;
                case GemBox.Presentation.BuiltInDocumentProperty.Author:
                    output.armf(keyValue.Value);
                    break;
                case GemBox.Presentation.BuiltInDocumentProperty.Subject:
                    output.armn(keyValue.Value);
                    break;
                case GemBox.Presentation.BuiltInDocumentProperty.Comments:
                    output.armh(keyValue.Value);
                    break;
                // The three date properties share one pattern. DateTimeOffset.TryParse uses the
                // current culture, and text it cannot parse becomes null instead of an exception.
                // For example, "not a date" passes null to armr.
                case GemBox.Presentation.BuiltInDocumentProperty.DateContentCreated:
                    {
                        System.Nullable<System.DateTimeOffset> value;
                        if (!System.DateTimeOffset.TryParse(keyValue.Value, out result))
                        {
                            // default of a nullable DateTimeOffset is null, which marks the date
                            // as absent.
                            missing = default(System.Nullable<System.DateTimeOffset>);
                            value = missing;
                        }
                        else
                        {
                            value = new System.Nullable<System.DateTimeOffset>(result);
                        }
                        output.armr(value);
                        break;
                    }
                case GemBox.Presentation.BuiltInDocumentProperty.DateLastSaved:
                    {
                        System.Nullable<System.DateTimeOffset> value2;
                        if (!System.DateTimeOffset.TryParse(keyValue.Value, out result))
                        {
                            missing = default(System.Nullable<System.DateTimeOffset>);
                            value2 = missing;
                        }
                        else
                        {
                            value2 = new System.Nullable<System.DateTimeOffset>(result);
                        }
                        output.armt(value2);
                        break;
                    }
                case GemBox.Presentation.BuiltInDocumentProperty.DateLastPrinted:
                    {
                        System.Nullable<System.DateTimeOffset> value3;
                        if (!System.DateTimeOffset.TryParse(keyValue.Value, out result))
                        {
                            missing = default(System.Nullable<System.DateTimeOffset>);
                            value3 = missing;
                        }
                        else
                        {
                            value3 = new System.Nullable<System.DateTimeOffset>(result);
                        }
                        output.arlz(value3);
                        break;
                    }
                case GemBox.Presentation.BuiltInDocumentProperty.Category:
                    output.arls(keyValue.Value);
                    break;
                case GemBox.Presentation.BuiltInDocumentProperty.Status:
                    output.arlu(keyValue.Value);
                    break;
                // Splitting with StringSplitOptions.None keeps empty entries. For example, "a;;b"
                // adds "a", "" and "b" in that order, each through arlv().arnb.
                case GemBox.Presentation.BuiltInDocumentProperty.Keywords:
                    string[] keywords = keyValue.Value.Split(Delimiters.SemicolonChar, System.StringSplitOptions.None);
                    foreach (string s in keywords)
                    {
                        output.arlv().arnb(s);
                    }
                    break;
                case GemBox.Presentation.BuiltInDocumentProperty.LastSavedBy:
                    output.arlx(keyValue.Value);
                    break;
            }
        }
        return output;
    }
}

internal sealed partial class EmbeddedFileHandler : FileHandlerBase {
    public EmbeddedFileHandler()
    {
    }

    /// <summary>
    /// Returns null until OpenFile, CreateNew or OpenOrCreate stores an entry.
    /// </summary>
    public FileLinkEntry GetPackage()
    {
        return ajpw;
    }

    private void SetPackage(FileLinkEntry value)
    {
        ajpw = value;
    }

    /// <summary>
    /// Returns null when no entry exists. Otherwise it returns the parent path, which SetFileName
    /// and OpenFile set to the full path they were given.
    /// </summary>
    internal string GetPackageName()
    {
        return GetPackage()?.GetParentPath();
    }

    /// <summary>
    /// Does nothing when no entry exists. The file name gets only the last path segment, while the
    /// parent path and TargetPath get the full string. For example, "folder/a.bin" gives the file
    /// name "a.bin".
    /// </summary>
    internal void SetFileName([System.Diagnostics.CodeAnalysis.DisallowNull] string newOleFilePath)
    {
        if (GetPackage() == null)
        {
            return;
        }
        GetPackage().SetFileName(System.IO.Path.GetFileName(newOleFilePath));
        GetPackage().SetParentPath(newOleFilePath);
        GetPackage().TargetPath = newOleFilePath;
    }

    /// <summary>
    /// Always builds a new entry, replacing any earlier one, with kind File and names taken from
    /// newOleFilePath. akzq(previous) runs only when the flag is set.
    /// </summary>
    public void OpenFile(Document3 previous, ContentRecord package, string newOleFilePath, bool checkForModifiedStreamAndSave)
    {
        FileLinkEntry value = new FileLinkEntry(package);
        value.SetFileName(System.IO.Path.GetFileName(newOleFilePath));
        value.SetParentPath(newOleFilePath);
        value.SetKind(EntryKind2.File);
        SetPackage(value);
        if (checkForModifiedStreamAndSave)
        {
            akzq(previous);
        }
    }

    /// <summary>
    /// The new entry gets no file name or path before akzr is called with it.
    /// </summary>
    public void CreateNew(Document3 previous, ContentRecord package)
    {
        FileLinkEntry value = new FileLinkEntry(package);
        SetPackage(value);
        akzr(previous, GetPackage(), StringTable.bvwc(-1060936524));
    }

    /// <summary>
    /// The entry is stored first so that akzs can use it. When akzs returns false, OpenFile
    /// replaces that entry with a new one that carries the file name and path.
    /// </summary>
    public void OpenOrCreate(Document3 previous, ContentRecord package, string newOleFilePath, bool checkForModifiedStreamAndSave)
    {
        SetPackage(new FileLinkEntry(package));
        if (!akzs(previous, GetPackage(), StringTable.bvwc(-1060936524)))
        {
            OpenFile(previous, package, newOleFilePath, checkForModifiedStreamAndSave);
        }
    }

    /// <summary>
    /// With no entry nothing is written. Otherwise the entry is passed to akzq as an
    /// IPendingOperation together with the same string key that CreateNew and OpenOrCreate use.
    /// </summary>
    public override void SaveTo(Document3 previous)
    {
        if (GetPackage() != null)
        {
            akzq(previous, (IPendingOperation)GetPackage(), StringTable.bvwc(-1060936524));
        }
    }

    /// <summary>
    /// Order: the entry is renamed first, then its data is replaced with the result of
    /// FileOpener.bzqn on the stream, and only then does akzq(previous) run. With no entry the
    /// stream is ignored.
    /// </summary>
    public void WriteStream(Document3 previous, System.IO.MemoryStream stream, string newOleFilePath)
    {
        if (GetPackage() == null)
        {
            return;
        }
        SetFileName(newOleFilePath);
        GetPackage().SetData(FileOpener.bzqn(stream));
        akzq(previous);
    }
}

internal sealed partial class MeshInterpolator : EquatableBase {
    private sealed partial class TriangleInterpolator<T0> : ProcessorBase<T0> where T0 : unmanaged, IPixel<T0> {
        /// <summary>
        /// Returns the colour at pixel (x, y). The point ajtj yields ajto directly. With three
        /// edges and ajtl false, the colour comes from barycentric weights, and points outside the
        /// triangle give ajtp. Otherwise a ray is cast from the point away from ajtj, and the
        /// colour is blended between the nearest edge hit and ajtk.
        /// </summary>
        internal T0 InterpolateAt(int x, int y)
        {
            System.Numerics.Vector2 vector = new System.Numerics.Vector2(x, y);
            // Besides returning ajto, this check prevents normalising a zero vector below, since
            // Vector2.Normalize of (0, 0) produces NaN components.
            if (vector == ajtj)
            {
                return ajto;
            }
            if (ajtn.Count == 3 && !ajtl)
            {
                if (!MeshInterpolator.TriangleInterpolator<T0>.TryGetBarycentric(ajtn[0].ajui(), ajtn[1].ajui(), ajtn[2].ajui(), vector, out var alpha, out var beta))
                {
                    return ajtp;
                }
                // The three weights, 1 - alpha - beta, alpha and beta, sum to 1. The blended
                // Vector4 is then loaded into a default T0 through __n92c549969775f4b17ce6bdd0.
                System.Numerics.Vector4 color = (1f - alpha - beta) * ajtn[0].ajuk() + alpha * ajtn[0].ajul() + beta * ajtn[2].ajuk();
                T0 val = default(T0);
                val.__n92c549969775f4b17ce6bdd0(color);
                return val;
            }
            // The ray runs from the point in the direction away from ajtj, and ajtm scales its
            // length.
            System.Numerics.Vector2 direction = System.Numerics.Vector2.Normalize(vector - ajtj);
            System.Numerics.Vector2 rayEnd = vector + direction * ajtm;
            // No edge crossing on the ray means no edge colour to blend from, so ajtp is returned.
            System.ValueTuple<MeshInterpolator.cwy, System.Numerics.Vector2>? valueTuple = FindEdgeHit((Metrics)vector, (Metrics)rayEnd);
            if (!valueTuple.HasValue)
            {
                return ajtp;
            }
            System.Numerics.Vector2 item = valueTuple.Value.Item2;
            System.Numerics.Vector4 edgeColor = valueTuple.Value.Item1.ajun((Metrics)item);
            float edgeDistance = MeshInterpolator.ajtc((Metrics)item, (Metrics)ajtj);
            // amount is ajtc(hit, point) divided by ajtc(hit, ajtj). If those return 4 and 10,
            // amount is 0.4, and Lerp gives 60% of the edge colour plus 40% of ajtk. A zero
            // divisor gives amount 0, so the result is the pure edge colour rather than a division
            // by zero.
            float amount = ((edgeDistance > 0f) ? (MeshInterpolator.ajtc((Metrics)item, (Metrics)vector) / edgeDistance) : 0f);
            System.Numerics.Vector4 color3 = System.Numerics.Vector4.Lerp(edgeColor, ajtk, amount);
            T0 val2 = default(T0);
            val2.__n92c549969775f4b17ce6bdd0(color3);
            return val2;
        }

        /// <summary>
        /// Shades a run of opacities.Length pixels starting at (px, py). It computes each pixel's
        /// blend amount and interpolated colour into scratch buffers from ajtq. Then it blends the
        /// run into the target row through cfih.
        /// </summary>
        public override void ComputeValues(System.Span<float> opacities, int px, int py)
        {
            // The scratch buffers are cut to the run length, so Slice throws if ajtq's buffers are
            // shorter than the run.
            System.Span<float> amounts = ajtq.bhjx().Slice(0, opacities.Length);
            System.Span<T0> colors = ajtq.bhjy().Slice(0, opacities.Length);
            float opacity = aiwz().xey();
            // Below full opacity, each amount is scaled by it. At 1 or above, the raw opacities
            // are used and the multiply is skipped.
            if (opacity < 1f)
            {
                for (int i = 0; i < opacities.Length; i++)
                {
                    amounts[i] = opacities[i] * opacity;
                    colors[i] = InterpolateAt(px + i, py);
                }
            }
            else
            {
                for (int i = 0; i < opacities.Length; i++)
                {
                    amounts[i] = opacities[i];
                    colors[i] = InterpolateAt(px + i, py);
                }
            }
            // The destination row slice serves both as the output and as the background read by
            // the blend, so blending happens in place.
            System.Span<T0> destination = cfii.cfrv.nyb(py);
            destination = destination.Slice(px, opacities.Length);
            cfih.__n67818085b84982304ab9570f(aiww(), destination, (System.ReadOnlySpan<T0>)destination, (System.ReadOnlySpan<T0>)colors, (System.ReadOnlySpan<float>)amounts);
        }

        /// <summary>
        /// ajtr makes repeated calls no-ops. ajtq is released only on the disposing path, and the
        /// flag is set even when disposing is false.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!ajtr)
            {
                base.Dispose(disposing);
                if (disposing)
                {
                    ajtq.Dispose();
                }
                ajtr = true;
            }
        }

        private System.ValueTuple<MeshInterpolator.cwy, System.Numerics.Vector2>? FindEdgeHit(Metrics p1, Metrics p2)
        {
            MeshInterpolator.cwy hitEdge = null;
            System.Numerics.Vector2 hit = default(System.Numerics.Vector2);
            System.Numerics.Vector2 result = default(System.Numerics.Vector2);
            // Every edge is tested and the hit closest to p1 wins. No hit returns null, and the
            // caller then uses ajtp.
            foreach (MeshInterpolator.cwy edge in ajtn)
            {
                System.Numerics.Vector2 vector = (System.Numerics.Vector2)p1;
                System.Numerics.Vector2 vector2 = (System.Numerics.Vector2)p2;
                // edge.ajum tests the segment from p1 to p2 and writes any crossing into hit.
                // Squared distances keep the same order as distances without a square root. The
                // hitEdge null test lets the first hit win, although result still holds its
                // default value.
                if (edge.ajum(vector, vector2, ref hit) && (hitEdge == null || System.Numerics.Vector2.DistanceSquared(vector, hit) < System.Numerics.Vector2.DistanceSquared(vector, result)))
                {
                    hitEdge = edge;
                    result = hit;
                }
            }
            if (hitEdge == null)
            {
                return null;
            }
            return new System.ValueTuple<MeshInterpolator.cwy, System.Numerics.Vector2>(hitEdge, result);
        }

        /// <summary>
        /// Three cross products pair each edge vector with the vector from that edge's start to p3,
        /// and only their z parts are non-zero. Opposite signs mean p3 lies on different sides of
        /// two edges, so it is outside. A zero sign gives a product of 0, not -1, so points on an
        /// edge line count as inside.
        /// </summary>
        private static bool TryGetBarycentric(System.Numerics.Vector2 p0, System.Numerics.Vector2 p1, System.Numerics.Vector2 p2, System.Numerics.Vector2 p3, out float alpha, out float beta)
        {
            System.Numerics.Vector2 vector = p1 - p0;
            System.Numerics.Vector2 vector2 = p2 - p1;
            System.Numerics.Vector2 vector3 = p0 - p2;
            System.Numerics.Vector2 value = p3 - p0;
            System.Numerics.Vector2 value2 = p3 - p1;
            System.Numerics.Vector2 b = p3 - p2;
            System.Numerics.Vector3 value3 = System.Numerics.Vector3.Cross(new System.Numerics.Vector3(vector, 0f), new System.Numerics.Vector3(value, 0f));
            System.Numerics.Vector3 value4 = System.Numerics.Vector3.Cross(new System.Numerics.Vector3(vector2, 0f), new System.Numerics.Vector3(value2, 0f));
            System.Numerics.Vector3 vector4 = System.Numerics.Vector3.Cross(new System.Numerics.Vector3(vector3, 0f), new System.Numerics.Vector3(b, 0f));
            if (System.Math.Sign(System.Numerics.Vector3.Dot(value3, value4)) * System.Math.Sign(System.Numerics.Vector3.Dot(value3, vector4)) == -1 || System.Math.Sign(System.Numerics.Vector3.Dot(value3, value4)) * System.Math.Sign(System.Numerics.Vector3.Dot(value4, vector4)) == -1)
            {
                alpha = (beta = 0f);
                return false;
            }
            // Solves p3 = p0 + alpha*(p1 - p0) + beta*(p2 - p0) from the dot-product normal
            // equations. For p0 (0,0), p1 (1,0), p2 (0,1) and p3 (0.25,0.5), num = 1, num2 = 0,
            // num3 = 1, num4 = 0.25 and num5 = 0.5, which gives alpha 0.25 and beta 0.5.
            float num = System.Numerics.Vector2.Dot(vector, vector);
            float num2 = (0f - System.Numerics.Vector2.Dot(vector, vector3));
            float num3 = System.Numerics.Vector2.Dot(vector3, vector3);
            float num4 = System.Numerics.Vector2.Dot(value, vector);
            float num5 = (0f - System.Numerics.Vector2.Dot(value, vector3));
            float num6 = num * num3 - num2 * num2;
            alpha = (num3 * num4 - num2 * num5) / num6;
            beta = (num * num5 - num2 * num4) / num6;
            return true;
        }

        /// <summary>
        /// Gives p as an offset from ajtj, the same origin InterpolateAt casts its rays from.
        /// </summary>
        private System.Numerics.Vector2 GetOffset(System.Numerics.Vector2 p)
        {
            return p - ajtj;
        }
    }
}

internal abstract partial class LinkedNode<T0> : ChainedNode where T0 : LinkedNode<T0> {
    protected LinkedNode()
    {
    }

    /// <summary>
    /// Returns ajuu unless it is null or this node is cfim.akkm. In both of those cases it returns
    /// default(T0), which is null for this reference type.
    /// </summary>
    public T0 GetLeftLink()
    {
        if (ajuu != null && this != cfim.akkm)
        {
            return ajuu;
        }
        return default(T0);
    }

    /// <summary>
    /// Returns ajuv unless it is null or is cfim.akkm itself, so akkm is never handed out as a
    /// right link.
    /// </summary>
    public T0 GetRightLink()
    {
        if (ajuv != null && ajuv != cfim.akkm)
        {
            return ajuv;
        }
        return default(T0);
    }
}

/// <summary>
/// Read-only font description built from Faces(). Size and weight come from Faces().axup(), the
/// localized values are gathered from every face, and both setters throw NotSupportedException.
/// </summary>
internal sealed class LocalizedNumericProperty : FontDescriptor {
    [System.Runtime.CompilerServices.SpecialName]
    public override bool __n3635ab0fc47aece1d1da4774()
    {
        return false;
    }

    /// <summary>
    /// True as soon as any face's bspk() is true, and false for an empty Faces(). Each face is cast
    /// to TextStyle, so any other face type throws InvalidCastException.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal override bool IsDefault()
    {
        foreach (FontBase2 item in Faces())
        {
            if (((TextStyle)item).bspk())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Wraps the result of CultureEnumerator.aomt over LocalizedValues, passing true as the
    /// wrapper's flag.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override ReadOnlyDictionaryWrapper GetFontStyle()
    {
        return new ReadOnlyDictionaryWrapper(CultureEnumerator.aomt(LocalizedValues), true);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override double GetSize()
    {
        return Faces().axup().__n0c6cdb1bec6e6516fb837289();
    }

    /// <summary>
    /// Changing the size is not allowed, and it shares its message key with SetWeight.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override void __nb210c91f7fffe2b97bb450a9(double value)
    {
        throw new System.NotSupportedException(StringTable.bvwc(-1061019092));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override double GetWeight()
    {
        return Faces().axup().__ne0a13ff6416df85f23298c03();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override void SetWeight(double value)
    {
        throw new System.NotSupportedException(StringTable.bvwc(-1061019092));
    }

    /// <summary>
    /// An iterator, so nothing runs until it is enumerated, and each enumeration walks the faces
    /// again. It yields every pair from each face's cfwn in face order. A culture that appears in
    /// several faces is yielded once per face.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<System.Globalization.CultureInfo, string>> LocalizedValues
    {
        get
        {
            foreach (FontBase2 face in Faces())
            {
                TextStyle style = (TextStyle)face;
                foreach (System.Collections.Generic.KeyValuePair<System.Globalization.CultureInfo, string> item in style.cfwn)
                {
                    yield return item;
                }
            }
        }
    }
}

internal sealed partial class CachedFlag<T0> : ElementReader<T0> where T0 : unmanaged, IPixel<T0> {
    /// <summary>
    /// Keeps the flag in akbp.
    /// </summary>
    public CachedFlag(bool glowInvert)
    {
        akbp = glowInvert;
    }
}

internal sealed partial class ViewPropertiesWriter : PartWriterBase {
    /// <summary>
    /// The base receives the part name that CreatePartName creates from the package returned by
    /// originalPresentation.awkt().
    /// </summary>
    public ViewPropertiesWriter(PresentationExporter originalPresentation, GemBox.Presentation.ViewProperties viewProperties) : base(originalPresentation, CreatePartName(originalPresentation.awkt()))
    {
        akbz = viewProperties;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override object GetViewProperties()
    {
        return akbz;
    }

    /// <summary>
    /// Asks the package's children to produce a part through anfb, using two values from
    /// PresetStyleCatalog.PresetStyle12 and three fixed flags.
    /// </summary>
    private static NodeItem CreatePartName(SourceNode package)
    {
        return package.GetChildren().anfb(PresetStyleCatalog.PresetStyle12.blpc(), PresetStyleCatalog.PresetStyle12.blow(), true, true, false);
    }

    protected override void __n4566adbcecd4dc6d93a4fb75(XmlWriter2 xw)
    {
        WriteViewProperties(xw);
    }

    /// <summary>
    /// First calls arzj on the main part's aprs() with a PresetStyle12 value and this part's
    /// bqly(). Then it writes the root element, whose children come out in exactly the order of the
    /// calls below. Values stored in extensions are interleaved with the generated slide, outline
    /// and notes views.
    /// </summary>
    private void WriteViewProperties(XmlWriter2 xw)
    {
        aten().GetMainPart().aprs().arzj(PresetStyleCatalog.PresetStyle12.blou(), bqly());
        // When cewn() is not an EntryIndex, extensions is null. Every extension-sourced attribute
        // and element is then skipped, and only the generated views are written.
        EntryIndex extensions = akbz.cewn() as EntryIndex;
        using (xw.rkg(PresetStyleCatalog.PresetStyle3.blpa(), StringTable.bvwc(-1061152330), StringTable.bvwc(-1060680484)))
        {
            xw.rkn(StringTable.bvwc(-1060724552), StringTable.bvwc(-1060855845));
            xw.rkn(StringTable.bvwc(-1060729986), StringTable.bvwc(-1060680867));
            xw.rkn(StringTable.bvwc(-1060729618), StringTable.bvwc(-1060680484));
            if (extensions != null)
            {
                // Each attribute is copied from extensions using the same string as both the
                // attribute name and the lookup key.
                xw.rkj<string>(StringTable.bvwc(-1061157041), extensions[StringTable.bvwc(-1061157041)]);
                xw.rkj<string>(StringTable.bvwc(-1061157026), extensions[StringTable.bvwc(-1061157026)]);
            }
            if (extensions != null)
            {
                vts(xw, extensions, StringTable.bvwc(-1061152541));
            }

            // The slide view is written between the first and second groups of extension content,
            // and the outline view follows directly after it.
            WriteSlideView(xw, akbz.SlideViewProperties, StringTable.bvwc(-1061152581));
            WriteOutlineView(xw, akbz.cewm());

            if (extensions != null)
            {
                vts(xw, extensions, StringTable.bvwc(-1061152551));
                vts(xw, extensions, StringTable.bvwc(-1061152562));
            }

            WriteSlideView(xw, akbz.NotesViewProperties, StringTable.bvwc(-1061152599));
            if (extensions != null)
            {
                vts(xw, extensions, StringTable.bvwc(-1061152635));
                vts(xw, extensions, StringTable.bvwc(-1060935485));
            }
        }
    }

    /// <summary>
    /// Writes one named view element holding the common view settings, followed by any matching
    /// extension content taken from the view's own ccha() extensions.
    /// </summary>
    private void WriteSlideView(XmlWriter2 xw, GemBox.Presentation.CommonSlideViewProperties viewProperties, string elementName)
    {
        EntryIndex extensions = viewProperties.ccha() as EntryIndex;
        using (xw.rkg(elementName, StringTable.bvwc(-1060680484)))
        {
            WriteCommonView(xw, viewProperties, extensions);
            if (extensions != null)
            {
                vts(xw, extensions, StringTable.bvwc(-1060935485));
            }
        }
    }

    /// <summary>
    /// Writes the common view element. Up to three attributes are copied from extensions, then the
    /// view settings, then one trailing extension element.
    /// </summary>
    private void WriteCommonView(XmlWriter2 xw, GemBox.Presentation.CommonSlideViewProperties viewProperties, EntryIndex extensions)
    {
        using (xw.rkg(StringTable.bvwc(-1061152729), StringTable.bvwc(-1060680484)))
        {
            if (extensions != null)
            {
                xw.rkj<string>(StringTable.bvwc(-1061152767), extensions[StringTable.bvwc(-1061152767)]);
                xw.rkj<string>(StringTable.bvwc(-1061152750), extensions[StringTable.bvwc(-1061152750)]);
                xw.rkj<string>(StringTable.bvwc(-1061152720), extensions[StringTable.bvwc(-1061152720)]);
            }

            WriteViewSettings(xw, viewProperties, extensions);
            if (extensions != null)
            {
                vts(xw, extensions, StringTable.bvwc(-1061152692));
            }
        }
    }

    /// <summary>
    /// Writes VariableScale, then the scale, then the origin. The origin is copied from extensions
    /// when they hold an entry under the same key WriteOrigin uses as its element name. Otherwise a
    /// zero origin at (0, 0) is written.
    /// </summary>
    private void WriteViewSettings(XmlWriter2 xw, GemBox.Presentation.CommonSlideViewProperties viewProperties, EntryIndex extensions)
    {
        using (xw.rkg(StringTable.bvwc(-1061152642), StringTable.bvwc(-1060680484)))
        {
            xw.rkj<bool>(StringTable.bvwc(-1061152701), viewProperties.VariableScale);
            WriteScale(xw, viewProperties);
            if (extensions != null && extensions[StringTable.bvwc(-1061152686)] != null)
            {
                vts(xw, extensions, StringTable.bvwc(-1061152686));
            }
            else
            {
                WriteOrigin(xw, 0, 0);
            }
        }
    }

    /// <summary>
    /// Writes two axis elements that carry identical values, since both read the same Scale.
    /// </summary>
    private static void WriteScale(XmlWriter2 xw, GemBox.Presentation.CommonSlideViewProperties viewProperties)
    {
        using (xw.rkg(StringTable.bvwc(-1060885170), StringTable.bvwc(-1060680484)))
        {
            WriteScaleAxis(xw, viewProperties, StringTable.bvwc(-1060859642));
            WriteScaleAxis(xw, viewProperties, StringTable.bvwc(-1060859617));
        }
    }

    private static void WriteOrigin(XmlWriter2 xw, int x, int y)
    {
        using (xw.rkg(StringTable.bvwc(-1061152686), StringTable.bvwc(-1060680484)))
        {
            xw.rkj<int>(StringTable.bvwc(-1060723277), x);
            xw.rkj<int>(StringTable.bvwc(-1060729634), y);
        }
    }

    /// <summary>
    /// Writes Scale with a fixed 100 beside it, so a Scale of 75 gives the pair 75 and 100.
    /// </summary>
    private static void WriteScaleAxis(XmlWriter2 xw, GemBox.Presentation.CommonSlideViewProperties viewProperties, string axis)
    {
        using (xw.rkg(axis, StringTable.bvwc(-1060680867)))
        {
            xw.rkj<int>(StringTable.bvwc(-1060729698), viewProperties.Scale);
            xw.rkj<int>(StringTable.bvwc(-1060730042), 100);
        }
    }

    /// <summary>
    /// View settings come from aaou(), with extensions from aaox(). The slide list is written only
    /// when aaov() is non-empty. For each slide, its part is looked up in aten().GetSlideParts(),
    /// and arzj with .nas() returns the identifier string written for that slide.
    /// </summary>
    private void WriteOutlineView(XmlWriter2 xw, bnw outlineViewProperties)
    {
        EntryIndex extensions = outlineViewProperties.aaox() as EntryIndex;
        using (xw.rkg(StringTable.bvwc(-1061152617), StringTable.bvwc(-1060680484)))
        {
            WriteViewSettings(xw, outlineViewProperties.aaou(), extensions);
            if (outlineViewProperties.aaov().Count > 0)
            {
                System.Collections.Generic.Dictionary<GemBox.Presentation.Slide, string> dictionary = new System.Collections.Generic.Dictionary<GemBox.Presentation.Slide, string>();
                foreach (GemBox.Presentation.Slide key in outlineViewProperties.aaov().Keys)
                {
                    NodeItem rid = aten().GetSlideParts()[key];
                    string text = bqly().aprs().arzj(PresetStyleCatalog.PresetStyle7.blou(), rid).nas();
                    dictionary[key] = text;
                }
                WriteSlideList(xw, outlineViewProperties.aaov(), dictionary);
            }
            if (extensions != null)
            {
                vts(xw, extensions, StringTable.bvwc(-1060935485));
            }
        }
    }

    /// <summary>
    /// Entries are written in the enumeration order of slideList.
    /// </summary>
    private static void WriteSlideList(XmlWriter2 xw, System.Collections.Generic.IDictionary<GemBox.Presentation.Slide, bool> slideList, System.Collections.Generic.Dictionary<GemBox.Presentation.Slide, string> slideRelationId)
    {
        using (xw.rkg(StringTable.bvwc(-1061155300), StringTable.bvwc(-1060680484)))
        {
            foreach (System.Collections.Generic.KeyValuePair<GemBox.Presentation.Slide, bool> item in slideList)
            {
                WriteSlideEntry(xw, item.Key, item.Value, slideRelationId);
            }
        }
    }

    /// <summary>
    /// A slide with no identifier in slideRelationId is skipped and writes nothing. When showSlide
    /// is false, the entry is written without the extra attribute.
    /// </summary>
    private static void WriteSlideEntry(XmlWriter2 xw, GemBox.Presentation.Slide slide, bool showSlide, System.Collections.Generic.Dictionary<GemBox.Presentation.Slide, string> slideRelationId)
    {
        if (slideRelationId.TryGetValue(slide, out var value))
        {
            using (xw.rkg(StringTable.bvwc(-1060872163), StringTable.bvwc(-1060680484)))
            {
                xw.rkj<string>(StringTable.bvwc(-1060862773), StringTable.bvwc(-1060855845), value);
                if (showSlide)
                {
                    xw.rkj<string>(StringTable.bvwc(-1061152345), StringTable.bvwc(-1060862849));
                }
            }
        }
    }
}
