/*
 * Builds affine transform matrices from ordered lists of fixed or size-dependent steps, lazily
 * loads and caches parsed geometry from embedded resources, and turns laid-out text lines into
 * positioned glyph items and span markers inside a content container. TextLayoutRenderer walks
 * lines, then runs, then glyph clusters, buffering glyphs in its text builder and flushing them
 * when the font, shift or isolation changes. A `last` reference passed by ref through every call
 * chains each new item or marker after the previous one, so output keeps emission order.
 * RenderTargetFactory sizes a raster target from the transform's largest stretch, capped by a
 * pixel budget. The other types are small holders for font data, writer state, work lists, format
 * constants and named resources.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Numerics;
using System.Text;
using System.Threading;

/// <summary>
/// Collects transform steps and multiplies them only in Build, so size-dependent steps see the
/// final size. Prepend methods insert at the front and Append methods at the end; with
/// System.Numerics row vectors, earlier list entries are applied to a point first.
/// </summary>
internal sealed class TransformBuilder2 {
    /// <summary>
    /// Each entry maps a size to a matrix; fixed matrices are wrapped in lambdas that ignore the
    /// size.
    /// </summary>
    private readonly List<Func<Size2, Matrix4x4>> transforms = new List<Func<Size2, Matrix4x4>>();

    public TransformBuilder2 PrependShader(Shader source, Brush2 paint, float amount) {
        // The edge matrix is recomputed from the size on every Build, so the same builder can
        // serve several sizes.
        return AddFirst(size => MatrixHelper.CreateEdgeMatrix(size, source, paint, amount));
    }

    public TransformBuilder2 AppendShader(Shader source, Brush2 paint, float amount) {
        return AddLast(size => MatrixHelper.CreateEdgeMatrix(size, source, paint, amount));
    }

    public TransformBuilder2 PrependRotation(float degrees) {
        return PrependRotationFunc(AngleConverter.DegreesToRadians(degrees));
    }

    public TransformBuilder2 PrependRotationFunc(float radians) {
        float angle = radians;
        // The captured angle is turned into a matrix by MatrixHelper.CreateSlideMatrix at Build
        // time, because that matrix depends on the size.
        return AddFirst(size => new Matrix4x4(MatrixHelper.CreateSlideMatrix(angle, size)));
    }

    internal TransformBuilder2 PrependRotationAround(float degrees, Vector2 center) {
        return PrependRotationAroundMatrix(AngleConverter.DegreesToRadians(degrees), center);
    }

    internal TransformBuilder2 PrependRotationAroundMatrix(float radians, Vector2 center) {
        // CreateRotationZ with a center point rotates about that point rather than the origin; the
        // z of the center is 0, so only the XY plane is affected.
        return PrependMatrix(Matrix4x4.CreateRotationZ(radians, new Vector3(center, 0f)));
    }

    public TransformBuilder2 AppendRotation(float degrees) {
        return AppendRotationFunc(AngleConverter.DegreesToRadians(degrees));
    }

    public TransformBuilder2 AppendRotationFunc(float radians) {
        float angle = radians;
        return AddLast(size => new Matrix4x4(MatrixHelper.CreateSlideMatrix(angle, size)));
    }

    internal TransformBuilder2 AppendRotationAround(float degrees, Vector2 center) {
        return AppendRotationAroundMatrix(AngleConverter.DegreesToRadians(degrees), center);
    }

    internal TransformBuilder2 AppendRotationAroundMatrix(float radians, Vector2 center) {
        return AppendMatrix(Matrix4x4.CreateRotationZ(radians, new Vector3(center, 0f)));
    }

    public TransformBuilder2 PrependScale(float scale) {
        // The single-float CreateScale also scales Z; the Vector2 overloads below pass 1 for Z and
        // leave it unchanged.
        return PrependMatrix(Matrix4x4.CreateScale(scale));
    }

    public TransformBuilder2 PrependScale(FloatPoint scale) {
        return PrependScale((Vector2)scale);
    }

    public TransformBuilder2 PrependScale(Vector2 scale) {
        return PrependMatrix(Matrix4x4.CreateScale(new Vector3(scale, 1f)));
    }

    public TransformBuilder2 AppendScale(float scale) {
        return AppendMatrix(Matrix4x4.CreateScale(scale));
    }

    public TransformBuilder2 AppendScale(FloatPoint scale) {
        return AppendScale((Vector2)scale);
    }

    public TransformBuilder2 AppendScale(Vector2 scale) {
        return AppendMatrix(Matrix4x4.CreateScale(new Vector3(scale, 1f)));
    }

    internal TransformBuilder2 PrependSkew(float degreesX, float degreesY) {
        return PrependSkewFunc(AngleConverter.DegreesToRadians(degreesX), AngleConverter.DegreesToRadians(degreesY));
    }

    public TransformBuilder2 PrependSkewFunc(float radiansX, float radiansY) {
        var angleX = radiansX;
        var angleY = radiansY;
        // Size-dependent, like the rotation funcs: the matrix comes from
        // MatrixHelper.CreateCropMatrix with the size known only at Build.
        return AddFirst(size => new Matrix4x4(MatrixHelper.CreateCropMatrix(angleX, angleY, size)));
    }

    public TransformBuilder2 PrependSkewAround(float degreesX, float degreesY, Vector2 center) {
        return PrependSkewAroundMatrix(AngleConverter.DegreesToRadians(degreesX), AngleConverter.DegreesToRadians(degreesY), center);
    }

    public TransformBuilder2 PrependSkewAroundMatrix(float radiansX, float radiansY, Vector2 center) {
        // The 3x2 skew about the center is widened to a 4x4 matrix so it can join the same product
        // as the other steps.
        return PrependMatrix(new Matrix4x4(Matrix3x2.CreateSkew(radiansX, radiansY, center)));
    }

    internal TransformBuilder2 AppendSkew(float degreesX, float degreesY) {
        return AppendSkewFunc(AngleConverter.DegreesToRadians(degreesX), AngleConverter.DegreesToRadians(degreesY));
    }

    public TransformBuilder2 AppendSkewFunc(float radiansX, float radiansY) {
        var angleX = radiansX;
        var angleY = radiansY;
        return AddLast(size => new Matrix4x4(MatrixHelper.CreateCropMatrix(angleX, angleY, size)));
    }

    public TransformBuilder2 AppendSkewAround(float degreesX, float degreesY, Vector2 center) {
        return AppendSkewAroundMatrix(AngleConverter.DegreesToRadians(degreesX), AngleConverter.DegreesToRadians(degreesY), center);
    }

    public TransformBuilder2 AppendSkewAroundMatrix(float radiansX, float radiansY, Vector2 center) {
        return AppendMatrix(new Matrix4x4(Matrix3x2.CreateSkew(radiansX, radiansY, center)));
    }

    public TransformBuilder2 PrependTranslation(Coordinate offset) {
        return PrependTranslation((Vector2)offset);
    }

    public TransformBuilder2 PrependTranslation(Vector2 offset) {
        return PrependMatrix(Matrix4x4.CreateTranslation(new Vector3(offset, 0f)));
    }

    public TransformBuilder2 AppendTranslation(Coordinate offset) {
        return AppendTranslation((Vector2)offset);
    }

    public TransformBuilder2 AppendTranslation(Vector2 offset) {
        return AppendMatrix(Matrix4x4.CreateTranslation(new Vector3(offset, 0f)));
    }

    /// <summary>
    /// Fixed matrices are checked for degeneracy as soon as they are added, so a bad matrix fails
    /// at the call site; lambda-based steps are checked only as part of the product in Build.
    /// </summary>
    public TransformBuilder2 PrependMatrix(Matrix4x4 matrix) {
        Matrix4x4 m = matrix;
        ValidateMatrix(m);
        return AddFirst(size => m);
    }

    public TransformBuilder2 AppendMatrix(Matrix4x4 matrix) {
        Matrix4x4 m = matrix;
        ValidateMatrix(m);
        return AddLast(size => m);
    }

    public Matrix4x4 Build(Size2 size) {
        return Build(new Context(LineStyle.bejd, size));
    }

    /// <summary>
    /// Starts from a translation by the negated context.bwbn() value, then multiplies each step in
    /// list order. For example, with steps [S, R] the result is T·S·R, so a point is translated,
    /// then scaled by S, then rotated by R.
    /// </summary>
    public Matrix4x4 Build(Context context) {
        // Both context values are passed to the guard with 0 before any matrix is computed.
        Guard.ccmo(context.bwbj(), 0, ResourceStrings.GetString(-1865159031));
        Guard.ccmo(context.bwbl(), 0, ResourceStrings.GetString(-1865159031));
        var result = Matrix4x4.CreateTranslation(new Vector3((Vector2)(-context.bwbn()), 0f));
        Size2 size = context.bwbp();
        foreach (Func<Size2, Matrix4x4> transform in transforms) {
            result *= transform(size);
        }
        // The whole product is validated too, so a set of individually valid steps whose product
        // is degenerate still throws InvalidMatrixException.
        ValidateMatrix(result);
        return result;
    }

    private static void ValidateMatrix(Matrix4x4 matrix) {
        if (MatrixHelper.IsDegenerate(matrix))
            throw new InvalidMatrixException(ResourceStrings.GetString(-1865158941));
    }

    /// <summary>
    /// Returning this lets calls be chained; insertion at index 0 moves every existing step one
    /// place later.
    /// </summary>
    private TransformBuilder2 AddFirst(Func<Size2, Matrix4x4> transform) {
        transforms.Insert(0, transform);
        return this;
    }

    private TransformBuilder2 AddLast(Func<Size2, Matrix4x4> transform) {
        transforms.Add(transform);
        return this;
    }
}

/// <summary>
/// Lazily parses each embedded geometry resource once and keeps it for the life of the process, one
/// slot per ResourceId.
/// </summary>
internal static class EmbeddedResourceCache {
    /// <summary>
    /// Index is the integer value of the ResourceId, so ids must fall in 0 to 190; any other value
    /// fails with IndexOutOfRangeException.
    /// </summary>
    private static readonly CustomGeometry[] entries = new CustomGeometry[191];

    public static CustomGeometry LoadEntry(ResourceId id) {
        var index = (int)id;
        // Volatile read so a slot published by another thread is seen fully initialized.
        var result = Volatile.Read(ref entries[index]);
        if (result == null) {
            // The resource name is built from the formatted id plus a fixed suffix; the stream is
            // disposed after parsing.
            using (Stream stream = ResourceLoader2.bkmi(typeof(EmbeddedResourceCache).Assembly, ResourceStrings.GetString(-1865028388), ValueConverter2.Format(id) + ResourceStrings.GetString(-1865388990))) {
                result = GeometryParser.amun(stream);
                // Two threads may both parse the same entry; CompareExchange stores only the
                // first, and the loser returns the stored instance and drops its own.
                result = Interlocked.CompareExchange(ref entries[index], result, null) ?? result;
            }
        }
        return result;
    }
}

internal class PositionedNode : hnm {
    /// <summary>
    /// Chains to the position constructor with the origin.
    /// </summary>
    public PositionedNode() : this(Vector2.Zero) {
    }

    public PositionedNode(Matrix3x2 matrix) : base(matrix) {
    }

    /// <summary>
    /// Sets the position after the implicit base construction, through bqsp().bgsy.
    /// </summary>
    public PositionedNode(Vector2 position) {
        bqsp().bgsy((Coordinate)position);
    }

    public void SetMatrix(Matrix3x2 matrix) {
        bqsp().bgsv(matrix);
    }
}

/// <summary>
/// Immutable bundle of a font index, its font object, glyph and mark lists and raw bytes. The
/// arrays are stored by reference, so later changes by the caller show through, and as IList they
/// are fixed-size: Add or Remove throws NotSupportedException.
/// </summary>
internal sealed class FontData {
    private readonly int index;
    private readonly jig font;
    private readonly IList<CredentialBase> glyphs;
    private readonly IList<SignatureInfo> marks;
    private readonly byte[] data;

    internal FontData(int index, jig font, CredentialBase[] glyphs, SignatureInfo[] marks, byte[] data) {
        this.index = index;
        this.font = font;
        this.glyphs = glyphs;
        this.marks = marks;
        this.data = data;
    }

    public int GetIndex() {
        return index;
    }

    public jig GetFont() {
        return font;
    }

    public IList<CredentialBase> GetGlyphs() {
        return glyphs;
    }

    public IList<SignatureInfo> GetMarks() {
        return marks;
    }

    internal byte[] GetData() {
        return data;
    }
}

/// <summary>
/// Keys a width and height under the kcw.EAcs tag; typed equality defers entirely to the base
/// class.
/// </summary>
internal sealed class SizeKey : fwd, IEquatable<SizeKey> {
    public SizeKey(int width, int height) : base(kcw.EAcs, width, height) {
    }

    public bool Equals(SizeKey other) {
        return base.Equals(other);
    }
}

internal static class FormatConstants {
    /// <summary>
    /// Resolved once in the static initializer; if GetEncoding fails, the exception surfaces as a
    /// TypeInitializationException on first use of this class.
    /// </summary>
    public static readonly Encoding CodePageEncoding = Encoding.GetEncoding(ResourceStrings.GetString(-1865240526));
    public static readonly Encoding AsciiEncoding = Encoding.ASCII;
    public static readonly Encoding Utf8Encoding = Encoding.UTF8;
    public static readonly IEnumerable<string> PrimaryTagNames = new string[] { ResourceStrings.GetString(-1865276043) };
    public static readonly IEnumerable<string> SecondaryTagNames = new string[] { ResourceStrings.GetString(-1865276059) };

    /// <summary>
    /// Allowed bit depths per PNG color type; the indexer throws KeyNotFoundException for a color
    /// type missing from this table, so lookups should use TryGetValue when the type is unchecked.
    /// </summary>
    public static readonly Dictionary<PngColorType, byte[]> ValidBitDepthsByColorType = new Dictionary<PngColorType, byte[]> {
        [PngColorType.Grayscale] = new byte[] { 1, 2, 4, 8, 16 },
        [PngColorType.Rgb] = new byte[] { 8, 16 },
        [PngColorType.Palette] = new byte[] { 1, 2, 4, 8 },
        [PngColorType.GrayscaleAlpha] = new byte[] { 8, 16 },
        [PngColorType.RgbAlpha] = new byte[] { 8, 16 }
    };

    /// <summary>
    /// Fixed byte sequences are exposed as read-only spans so callers cannot change the shared
    /// bytes.
    /// </summary>
    public static ReadOnlySpan<byte> PngSignature() {
        return new byte[] { 0x89, 0x50, 0x4E, 0x47, 0xD, 0xA, 0x1A, 0xA };
    }

    public static ReadOnlySpan<byte> IccProfileTag() {
        return new byte[] { 0x49, 0x43, 0x43, 0x20, 0x50, 0x72, 0x6F, 0x66, 0x69, 0x6C, 0x65 };
    }

    public static ReadOnlySpan<byte> XmpHeader() {
        return new byte[] { 0x58, 0x4D, 0x4C, 0x3A, 0x63, 0x6F, 0x6D, 0x2E, 0x61, 0x64, 0x6F, 0x62, 0x65, 0x2E, 0x78, 0x6D, 0x70 };
    }
}

/// <summary>
/// Mutable state shared across one writing pass: a pending layout holder, a cache of feature sets
/// keyed by number spacing and a flag, and a running list of feature settings.
/// </summary>
internal class WriterState {
    internal readonly ValueHolder<CharacterLayout> Pending = new ValueHolder<CharacterLayout>();
    internal readonly Dictionary<(GemBox.Document.NumberSpacing, bool), FeatureSet> FormatCache = new Dictionary<(GemBox.Document.NumberSpacing, bool), FeatureSet>();
    internal readonly List<FeatureSetting> Lists = new List<FeatureSetting>();
}

internal static class DocumentExtensions4 {
    /// <summary>
    /// Overloads without an anchor use ShapeHelper.bqgl(canvas) as the default; all of them end in
    /// the same canvas call with a DrawingFactory cast to ImageFilter.
    /// </summary>
    public static Canvas2 AppendElement(this Canvas2 canvas, Color2 color) {
        return AppendElement(canvas, ShapeHelper.bqgl(canvas), color);
    }

    public static Canvas2 AppendElement(this Canvas2 canvas, Color2 color, Context context) {
        return AppendElement(canvas, ShapeHelper.bqgl(canvas), color, context);
    }

    public static Canvas2 AppendElement(this Canvas2 canvas, Anchor anchor, Color2 color) {
        return canvas.__n06625523b0600d6e1f3bf54b((ImageFilter)new DrawingFactory(anchor, color));
    }

    public static Canvas2 AppendElement(this Canvas2 canvas, Anchor anchor, Color2 color, Context context) {
        return canvas.__n06625523b0600d6e1f3bf54b((ImageFilter)new DrawingFactory(anchor, color), context);
    }
}

/// <summary>
/// State between BeginRun and the final FlushGlyphs belongs to one run only: the x and y pen
/// position, current font and shift, and flushedIndex mark where the next flushed chunk starts.
/// </summary>
internal sealed class TextLayoutRenderer : grw {
    private readonly ResourceCache2 fontCache;
    private readonly fcm textBuilder;
    private ListSlice<int> advances;
    private bool isLeftToRight;
    private bool simulateBold;
    private bool simulateItalic;
    private ColorValue2 textColor;
    private double fontSize;
    private double unitScale;
    private double x;
    private double y;
    private ModuleInfo fontModule;
    private FontObject currentFont;
    private int currentShift;
    private int flushedIndex;
    /// <summary>
    /// Caches one ContentId per font, size, color and bold combination so the drawing for a
    /// combination is emitted once.
    /// </summary>
    private readonly Dictionary<gcv, ContentId> contentIds = new Dictionary<gcv, ContentId>();

    internal TextLayoutRenderer(ContentStream2 stream) : base(stream.btsn, null) {
        ResourceCache2 cache = bleb.ctsv();
        fontCache = cache.IsDisposed() ? cache : new ResourceCache2(bleb, cache);
        textBuilder = new fcm(stream.btso);
    }

    /// <summary>
    /// Lines are stacked by the position each RenderLine returns. The decorations object is created
    /// on the first decorated line, shared by later lines, and closed in finally even if rendering
    /// throws.
    /// </summary>
    internal void RenderSection(TextLayout layout, Point2D origin, ContentContainer container, dje_zBB9YKSXH8XHKAMRDFBE7SZD4SUM82KDEL2_ejd last) {
        Vector2 position = origin.ToVector2();
        di decorations = null;
        try {
            TextLayout.LineCollection lines = layout.GetLines();
            for (var i = 0; i < lines.LineCount(); i++)
                position = RenderLine(lines.GetLine(i), position, container, ref last, ref decorations);
        } finally {
            decorations?.Close();
        }
    }

    internal Vector2 RenderLine(TextLine line, Vector2 position, ContentContainer container, ref dje_zBB9YKSXH8XHKAMRDFBE7SZD4SUM82KDEL2_ejd last, ref di decorations) {
        // Y grows upward here: the baseline lies below the line's top by Baseline(). For position
        // (10, 700) and baseline 12, baselineOrigin is (10, 688); a run offset of (5, 2) gives
        // (15, 686).
        var baselineOrigin = new Vector2(position.X, position.Y - (float)line.Baseline());
        for (var i = 0; i < line.RunCount(); i++) {
            Glyph item = line[i];
            Vector2 runPosition = item.bdgb();
            runPosition = new Vector2(baselineOrigin.X + runPosition.X, baselineOrigin.Y - runPosition.Y);
            // Only items whose bdga() is 0 are drawn as text runs; other items are skipped.
            if (item.bdga() == 0) {
                TextRun4 run = item.bdge();
                RenderRun(run, runPosition, run.Font.caxc(), container, ref last, false);
            }
        }
        if (line.HasDecorations()) {
            if (decorations == null)
                decorations = new di(container.cpwt, null, default(DocumentSettings2?));
            line.DrawDecorations(decorations, decorations.mfx(TypeConversions.ToPoint(position)));
            // Later markers and glyph items are chained after czfm, so they follow the decorations
            // in the container.
            last = container.czfm;
        }
        // The next line starts one line height lower; X is unchanged.
        return new Vector2(position.X, position.Y - (float)line.Height());
    }

    /// <summary>
    /// Walks each cluster of characters and glyphs, feeding glyph codes into the text builder and
    /// flushing a positioned item whenever the font, the shift or isolation changes. The trailing
    /// FlushGlyphs emits whatever is still buffered.
    /// </summary>
    internal void RenderRun(TextRun4 run, Vector2 origin, ColorValue2 color, ContentContainer container, ref dje_zBB9YKSXH8XHKAMRDFBE7SZD4SUM82KDEL2_ejd last, bool isInSymbol) {
        BeginRun(run, origin, color);
        bool checkMissingGlyphs = fontModule.__na5019635837ab0dec72d3f8a();
        ListSlice<int> glyphIndices = run.GetGlyphIndices();
        ListSlice<char> characters = run.GetCharacters();
        ListSlice<int> glyphAdvances = run.GetAdvances();
        ListSlice<GlyphOffset> offsets = run.GetOffsets();
        var charIndex = 0;
        var glyphIndex = 0;
        // GetFirst() is the cluster's character count and GetSecond() its glyph count; charIndex
        // and glyphIndex advance by those amounts.
        foreach (IntPair cluster in run.GetRunEnumerator()) {
            ListSlice<char> clusterText = characters.Slice(charIndex, cluster.GetFirst());
            // A cluster is isolated when its glyphs cannot map one-to-one back to its text:
            // several glyphs, glyph index 0 (the font's .notdef glyph) in a font that checks
            // missing glyphs, private-use characters in a symbol context, or a variation selector.
            // Isolated clusters carry their text in a span marker.
            bool isolate = cluster.GetSecond() > 1
                || (checkMissingGlyphs && glyphIndices[glyphIndex] == 0)
                || (isInSymbol && ContainsPrivateUseCharacters(clusterText))
                || ContainsVariationSelector(clusterText);
            if (isolate) {
                // Pending glyphs are flushed first so they stay outside the span that begins next.
                FlushGlyphs(currentFont, currentShift, glyphIndex, container, ref last);
                BeginActualText(clusterText, container, ref last);
            }
            for (int end = glyphIndex + cluster.GetSecond(); glyphIndex < end; glyphIndex++) {
                // Maps one glyph to the font object that will hold it, its byte code and length,
                // its width, and whether it must be emitted as its own span.
                FontObject font = fontModule.__nee4f6ef0bbd1eb61fbbed054(glyphIndices[glyphIndex], clusterText, isolate, out byte? code, out byte codeLength, out int width, out bool separate);
                GlyphOffset offset = offsets[glyphIndex];
                // A new font, a different shift from cayi(), or a separate glyph closes the
                // pending chunk, because one emitted item carries a single font and baseline
                // shift.
                if (!ReferenceEquals(font, currentFont) || offset.cayi() != currentShift || separate)
                    FlushGlyphs(font, offset.cayi(), glyphIndex, container, ref last);
                if (separate)
                    BeginActualText(clusterText, container, ref last);
                // The two adjustments around the glyph add up to width minus the laid-out advance,
                // so cayh() cancels across the glyph. With width 500, advance 480 and cayh() 30,
                // they are -30 before and 50 after.
                textBuilder.azwu(-offset.cayh());
                textBuilder.azwv(code, codeLength, width);
                textBuilder.azwu(width - glyphAdvances[glyphIndex] + offset.cayh());
                if (separate)
                    EndActualText(glyphIndex + 1, container, ref last);
            }
            if (isolate)
                EndActualText(glyphIndex, container, ref last);
            charIndex += cluster.GetFirst();
        }
        FlushGlyphs(currentFont, currentShift, glyphIndex, container, ref last);
    }

    /// <summary>
    /// Pushes the pen's color, aykf() value, width, cap, join, chaj() value and chak() values
    /// scaled by width into this graphics state, then returns the key from bled().aruu(). The color
    /// operand comes from the color-with-profile conversion.
    /// </summary>
    internal FontKey CreateFragment(Pen2 pen, out Operand colorOperand) {
        ColorValue2 color = pen.chad();
        ColorFactory.brhh((CacheItem)this, TypeConversions.ToColorWithProfile(color, out colorOperand), false);
        ColorFactory.brho(this, color.aykf(), false);
        double width = pen.chae();
        ColorFactory.brhi(this, width, false);
        ColorFactory.brhj(this, (LineCapStyle)pen.chah(), false);
        ColorFactory.brhk(this, (LineJoin)pen.chai(), false);
        ColorFactory.brhl(this, pen.chaj(), false);
        ColorFactory.brhm(this, TypeConversions.Scale(pen.chak(), width), false);
        return bled().aruu();
    }

    internal void FlushLayout() {
        fontCache.DisposeEntries();
    }

    /// <summary>
    /// Opens a span marker whose SecondText holds the cluster's characters; EndActualText must
    /// follow after its glyphs are flushed.
    /// </summary>
    private static void BeginActualText(ListSlice<char> text, ContentContainer container, ref dje_zBB9YKSXH8XHKAMRDFBE7SZD4SUM82KDEL2_ejd last) {
        DictionaryWrapper properties = DictionaryWrapper.CreateDefault(false);
        properties.SecondText = ListSlice<char>.ToText(text);
        RangeMarkerNode marker = AddMarker(container, MarkBoundary.Start, ref last);
        marker.style = new StyleInfo(SpanKind2.Span);
        marker.properties = properties;
    }

    /// <summary>
    /// Flushing before the End marker places the buffered glyphs inside the span; in the reverse
    /// order they would fall after it.
    /// </summary>
    private void EndActualText(int glyphIndex, ContentContainer container, ref dje_zBB9YKSXH8XHKAMRDFBE7SZD4SUM82KDEL2_ejd last) {
        FlushGlyphs(currentFont, currentShift, glyphIndex, container, ref last);
        AddMarker(container, MarkBoundary.End, ref last);
    }

    private static RangeMarkerNode AddMarker(ContentContainer container, MarkBoundary boundary, ref dje_zBB9YKSXH8XHKAMRDFBE7SZD4SUM82KDEL2_ejd last) {
        // With no previous item the marker goes in at the container's start; otherwise it follows
        // last. Updating last keeps the next insertion after this marker.
        RangeMarkerNode marker = last != null ? container.cpyb(last, boundary) : container.cpya(boundary);
        last = marker;
        return marker;
    }

    /// <summary>
    /// Resets all per-run state, so each run starts at its origin with no current font and nothing
    /// flushed. The first FlushGlyphs of a run therefore emits nothing and only sets the font and
    /// encoding.
    /// </summary>
    private void BeginRun(TextRun4 run, Vector2 origin, ColorValue2 color) {
        advances = run.GetAdvances();
        jbw runFont = run.Font;
        isLeftToRight = runFont.caxe() == BidiDirection.LeftToRight;
        textColor = color;
        TextFont textFont = runFont.cawy();
        FontCacheKey spec = textFont.GetSpec();
        fontModule = fontCache.Resolve(spec.GetCustomFont(), spec.GetFontSource());
        fontSize = textFont.GetSize();
        double glyphUnits = fontModule.__n9c7a0d3d73dbc53f7644944f();
        // Converts advances into output units. For glyphUnits 1 and font size 12, unitScale is
        // 0.012, so advances summing to 1500 measure 18.
        unitScale = glyphUnits / 1000d * fontSize;
        textBuilder.azws(glyphUnits);
        // Bold and italic simulation come from the font source only when there is no custom font;
        // a custom font turns both off.
        if (spec.GetCustomFont() == null) {
            CmapTable source = spec.GetFontSource();
            simulateBold = source.__nbfee5e477ccc1a6fc34d8041();
            simulateItalic = source.__n12ed22570bc016087aa6f33f();
        } else {
            simulateBold = false;
            simulateItalic = false;
        }
        x = origin.X;
        y = origin.Y;
        currentFont = null;
        currentShift = 0;
        flushedIndex = 0;
    }

    private void FlushGlyphs(FontObject nextFont, int nextShift, int glyphIndex, ContentContainer container, ref dje_zBB9YKSXH8XHKAMRDFBE7SZD4SUM82KDEL2_ejd last) {
        // count is the number of buffered glyphs since the last flush; when it is 0, only the
        // font, shift and encoding switch.
        int count = glyphIndex - flushedIndex;
        if (count > 0) {
            var reversed = false;
            double width = MeasureGlyphs(glyphIndex);
            double top = y + currentShift * unitScale;
            double left;
            FormulaValue2 glyphs;
            // Left-to-right chunks start at x plus the leading value from the builder and move x
            // right by the measured width; right-to-left chunks start leading plus trailing to the
            // left and move x left.
            if (isLeftToRight) {
                glyphs = textBuilder.azww(false, out int leading, out int _);
                left = x + leading * unitScale;
                x += width;
            } else {
                // A single glyph needs no reversal, so only chunks of two or more glyphs are
                // reversed and wrapped in ReversedChars markers.
                reversed = count > 1;
                glyphs = textBuilder.azww(reversed, out int leading, out int trailing);
                left = x - (leading + trailing) * unitScale;
                x -= width;
            }
            if (simulateBold) {
                // Simulated bold shifts the chunk by 1% of the font size on both axes, for example
                // 0.12 at size 12.
                double shift = 0.01 * fontSize;
                left += shift;
                top += shift;
            }
            if (reversed)
                AddMarker(container, MarkBoundary.Start, ref last).style = new StyleInfo(SpanKind2.ReversedChars);
            // Uses the outgoing currentFont, since the buffered glyphs belong to it; nextFont is
            // stored only at the end of this method.
            ContentId resource = GetContentId(new gcv(currentFont, fontSize, textColor, simulateBold));
            ContainerItem item = last != null ? container.cpxx(last, glyphs, resource) : container.cpxk(glyphs, resource, false);
            // Italic simulation puts CmapTable.miv in the third component as a shear; otherwise
            // the matrix is a pure translation to left and top.
            item.cxzy = new Matrix(1d, 0d, simulateItalic ? CmapTable.miv : 0d, 1d, left, top);
            last = item;
            if (reversed)
                AddMarker(container, MarkBoundary.End, ref last);
        }
        // Sets the encoding for the glyphs that follow: single-byte when there is no next font or
        // it reports IsLoaded(), double-byte otherwise.
        textBuilder.azwt(nextFont == null || nextFont.IsLoaded() ? StringEncodingKind.SingleByte : StringEncodingKind.DoubleByte);
        currentFont = nextFont;
        currentShift = nextShift;
        flushedIndex = glyphIndex;
    }

    /// <summary>
    /// Sums advances from flushedIndex up to end, exclusive, and scales the total by unitScale.
    /// </summary>
    private double MeasureGlyphs(int end) {
        var total = 0;
        for (int i = flushedIndex; i < end; i++)
            total += advances[i];
        return total * unitScale;
    }

    private ContentId GetContentId(gcv key) {
        // On a miss, drawing the key first makes bled() return the id that goes with it; the pair
        // is then cached, which depends on gcv equality.
        if (!contentIds.TryGetValue(key, out ContentId id)) {
            key.Draw(this);
            id = bled();
            contentIds.Add(key, id);
        }
        return id;
    }

    private static bool ContainsPrivateUseCharacters(ListSlice<char> text) {
        if (text.Exists(c => c < '\uD800' || c > '\uF8FF'))
            return false;
        for (var i = 0; i < text.Count; i++) {
            char c = text[i];
            if (char.IsHighSurrogate(c)) {
                int next = i + 1;
                if (next < text.Count) {
                    char low = text[next];
                    if (char.IsLowSurrogate(low)) {
                        int codePoint = char.ConvertToUtf32(c, low);
                        if ((codePoint >= 0xF0000 && codePoint <= 0xFFFFD) || (codePoint >= 0x100000 && codePoint <= 0x10FFFD))
                            return true;
                        // Skips the low surrogate already consumed by this pair.
                        i = next;
                    }
                }
            } else if (c >= '\uE000' && c <= '\uF8FF') {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Any character below U+D800 returns false at once; otherwise each code point, with surrogate
    /// pairs joined, is tested with TextCharacters.IsVariationSelector.
    /// </summary>
    private static bool ContainsVariationSelector(ListSlice<char> text) {
        if (text.Exists(c => c < '\uD800'))
            return false;
        for (var i = 0; i < text.Count; i++) {
            int codePoint = text[i];
            if (char.IsHighSurrogate(text[i]) && i + 1 < text.Count && char.IsLowSurrogate(text[i + 1])) {
                codePoint = char.ConvertToUtf32(text[i], text[i + 1]);
                i++;
            }
            if (TextCharacters.IsVariationSelector(codePoint))
                return true;
        }
        return false;
    }
}

/// <summary>
/// Public list fields start null; each list must be created before items are added.
/// </summary>
internal sealed class DeferredWorkLists {
    public List<(ColorValue2, Pen2, Bounds)> StyleFormatEntries;
    public List<(ColorValue2, Pen2, PathBuilder)> StyleFormatKeys;
    public List<(TextRun4, Matrix3x2, Pen2)> ShapeMatrixEntries;
    public List<(CachedResource, Bounds)> ResourceBounds;
    public List<Matrix3x2> Matrices;
    public List<Bounds> Brushes;
    public List<PathBuilder> Keys;
    public List<(TextRun4, Matrix3x2)> ShapeMatrixPairs;
    public List<(int, int)> IndexPairs;
    public List<(yl, Point2D, bool)> FlagEntries;
    public List<(BlendMode2, ColorValue)> KeyDataPairs;
}

/// <summary>
/// Named resource whose content comes from two abstract members: one returns a stream and one
/// passes a stream to a callback. The name is hidden from the debugger's field view but returned by
/// the sealed override below.
/// </summary>
internal abstract class ResourceEntry : DocumentModel3 {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string name;
    private readonly string description;
    private readonly bool hidden;
    private object tag;

    protected abstract Stream __nbac1a39eac2a977406a27db0();

    protected abstract void __nbac1a39eac2a977406a27db0(Action<Stream> reader);

    protected ResourceEntry(string name, string description, bool hidden) {
        this.name = name;
        this.description = description;
        this.hidden = hidden;
    }

    public string GetDescription() {
        return description;
    }

    public bool IsHidden() {
        return hidden;
    }

    public object GetTag() {
        return tag;
    }

    public void SetTag(object value) {
        tag = value;
    }

    public sealed override string __nc642ffeab99186602cc3bc47() {
        return name;
    }

    public sealed override string FullTitle() {
        // The parent's title and this name are joined with no separator added here.
        return brdk().FullTitle() + __nc642ffeab99186602cc3bc47();
    }

    public Stream GetStream() {
        return __nbac1a39eac2a977406a27db0();
    }

    public void ReadStream(Action<Stream> reader) {
        __nbac1a39eac2a977406a27db0(reader);
    }

    /// <summary>
    /// Disposes the stream after copying, so callers get a standalone array.
    /// </summary>
    public virtual byte[] ReadAllBytes() {
        using (Stream stream = GetStream()) {
            return StreamExtensions3.ToByteArray(stream);
        }
    }

    public override string ToString() {
        // A null provider makes string.Format use the current culture.
        return string.Format((IFormatProvider)null, ResourceStrings.GetString(-1865086275), __nc642ffeab99186602cc3bc47(), GetDescription(), IsHidden());
    }
}

internal static class RenderTargetFactory {
    /// <summary>
    /// The pixel size is each side times the scale, rounded up and at least 1. For 100 x 100 with
    /// an identity transform, the scale is 4.1666… and each side is ceil(416.67) = 417.
    /// </summary>
    internal static Image<NormalizedVector4SourceC> CreateRenderTarget(SizeD size, Matrix3x2 transform, out double scale) {
        scale = ComputeDpiScale(size, transform);
        var width = Math.Max(1, (int)Math.Ceiling(size.anzz() * scale));
        var height = Math.Max(1, (int)Math.Ceiling(size.aoab() * scale));
        return new Image<NormalizedVector4SourceC>(width, height);
    }

    internal static double ComputeDpiScale(SizeD size, Matrix3x2 transform) {
        // The negated comparisons also reject NaN sizes, so only finite, positive widths and
        // heights go on.
        if (!(size.anzz() > 0d) || !(size.aoab() > 0d) || double.IsInfinity(size.anzz()) || double.IsInfinity(size.aoab()))
            throw new NotSupportedException(ResourceStrings.GetString(-1864924597));
        double columnX = (double)transform.M11 * transform.M11 + (double)transform.M12 * transform.M12;
        double columnY = (double)transform.M21 * transform.M21 + (double)transform.M22 * transform.M22;
        double cross = (double)transform.M11 * transform.M21 + (double)transform.M12 * transform.M22;
        // maxScale is the largest singular value of the 2x2 linear part, the most the transform
        // can stretch any direction. Identity or a 90° rotation gives 1, and a uniform scale of 2
        // gives 2.
        double maxScale = Math.Sqrt((columnX + columnY + Math.Sqrt((columnX - columnY) * (columnX - columnY) + 4d * cross * cross)) / 2d);
        double sum = size.anzz() + size.aoab();
        // This is the positive root s of w·h·s² + (w + h)·s = C, where C is the constant
        // multiplied by 4 inside the root, so (w·s + 1)(h·s + 1) ≤ C + 1 bounds the pixel count
        // after rounding up. For 100 x 100 it is about 14.39.
        double maxAreaBasedScale = 4.147198e+06 / (sum + Math.Sqrt(sum * sum + 4d * size.anzz() * size.aoab() * 2.073599e+06));
        // A transform that collapses everything to zero is treated as scale 1, and the area-based
        // limit caps the result.
        double result = Math.Min(4.166666666666667 * (maxScale == 0d ? 1d : maxScale), maxAreaBasedScale);
        if (double.IsNaN(result) || double.IsInfinity(result) || result <= 0d)
            throw new NotSupportedException(ResourceStrings.GetString(-1864924597));
        return result;
    }
}
