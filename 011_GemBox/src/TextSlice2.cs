/*
 * Represents a run of laid-out page text as a window (offset and length) over one shared string
 * and a parallel array of per-position annotations that link characters back to content elements.
 * The public constructor runs the layout once to build both; slicing and searching then create new
 * windows over the same string and array without copying them. Each new window is widened so it
 * never splits positions that share one annotation. Bounds, removal, replacement and highlight
 * paths work from the annotations in the window. Style reads are taken from the owner of the first
 * glyph-backed segment, and all style setters throw.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// Represents a contiguous range of laid-out text.
/// </summary>
internal sealed class TextSlice2 : IGraphicsStyle, ColorRange, IStyleProvider2 {

    /// <summary>
    /// Lays out the given elements once and keeps the result; this is the only place the text and
    /// annotations are produced, and all slices of this instance reuse them.
    /// </summary>
    internal TextSlice2(PdfDocument document, ContentElementCollection.DescendantEnumerable elements, AffineTransform2 transform, AffineTransform2 pageTransform, LayoutOptions options) {

        // The builder is rented from a pool and has to go back through ToStringAndRelease below
        // once layout is done.
        StringBuilder builder = StringBuilderPool.Acquire(16);
        List<Annotation> segments = new List<Annotation>();
        LineWrapper wrapper = new LineWrapper(document, ElementTreeBuilder.Build(elements), options, transform, pageTransform, builder, segments);
        // Layout appends characters to builder and entries to segments, so each text position has
        // a matching annotation index used by offset and length.
        wrapper.Layout();

        this.annotations = segments.ToArray();
        this.text = StringBuilderPool.ToStringAndRelease(builder);
        // A freshly laid-out range covers the whole text.
        this.offset = 0;
        this.length = this.text.Length;
    }

    /// <summary>
    /// Widens the requested window outward so that an annotation shared by neighbouring positions
    /// is either fully inside or fully outside. Example: annotations [A, A, A, B] with offset 2 and
    /// length 1 becomes offset 1 length 2, then offset 0 length 3; the end check compares A with B
    /// and stops, so the result covers all of A.
    /// </summary>
    private TextSlice2(int offset, int length, string text, Annotation[] annotations) {

        // Moves the start back while the entry at the start is the same non-null object as the one
        // before it; null entries never merge.
        while (offset > 0 && offset < annotations.Length && annotations[offset] != null && ReferenceEquals(annotations[offset], annotations[offset - 1])) {
            --offset;
            ++length;
        }

        // Grows the end while the last entry inside is the same non-null object as the first one
        // outside. Because of both loops a slice can be longer than the count asked for.
        while (offset + length > 0 && offset + length < annotations.Length && annotations[offset + length - 1] != null && ReferenceEquals(annotations[offset + length - 1], annotations[offset + length]))
            ++length;

        this.offset = offset;
        this.length = length;
        this.text = text;
        this.annotations = annotations;
    }

    /// <summary>
    /// Gets the bounds of this text range.
    /// </summary>
    public Bounds4 ComputeBounds() {

        // The cached value stays valid until DetachSegments clears it.
        if (cachedBounds.HasValue)
            return cachedBounds.Value;

        // Checks whether every segment is a glyph node of one single glyph collection; a null
        // annotation, a non-glyph element or a second collection sets the flag to false and stops
        // the scan.
        bool isSingleCollection = true;
        GlyphCollection collection = null;
        Annotation firstAnnotation = null;
        foreach (Annotation annotation in Segments) {

            if (firstAnnotation == null)
                firstAnnotation = annotation;

            ObjectNode node = annotation?.GetElement() as ObjectNode;
            if (node == null) {
                isSingleCollection = false;
                break;
            }

            if (collection == null) {
                collection = node.GetGlyphCollection();
            } else if (!ReferenceEquals(collection, node.GetGlyphCollection())) {
                isSingleCollection = false;
                break;
            }
        }

        // With one collection, glyph bounds are merged first and transformed once using the
        // collection's cached bounds times the first annotation's transform; an empty range leaves
        // collection null and takes the other branch.
        if (isSingleCollection && collection != null) {
            BoundsRect rect = BoundsRect.Union(Segments.Where(a => a != null).Select(a => a.GetElement()).Cast<ObjectNode>().Select(n => n.GetBounds()));
            FontMetrics2 metrics = collection.GetCachedMetrics().Resolve(null);
            cachedBounds = metrics.TransformBounds(rect, collection.GetCachedBounds() * firstAnnotation.GetTransform());
        } else {
            // Mixed or non-glyph content falls back to merging each annotation's own bounds,
            // skipping null entries.
            cachedBounds = Bounds4.Union(Segments.Where(a => a != null).Select(a => a.GetBounds()));
        }

        return cachedBounds.Value;
    }

    /// <summary>
    /// Gets the number of characters in this text range.
    /// </summary>
    public int GetLength() {
        return length;
    }

    /// <summary>
    /// Lazily enumerated each time it is read, so callers walking it several times repeat the Skip
    /// and Take.
    /// </summary>
    internal IEnumerable<Annotation> Segments {
        get {
            return annotations.Skip(offset).Take(length);
        }
    }

    /// <summary>
    /// A start equal to length is allowed and asks for an empty range at the end, before widening.
    /// </summary>
    public TextSlice2 Slice(int start) {

        if (start < 0 || start > length)
            throw new ArgumentOutOfRangeException(StringTable.Get(-1061109512));

        // Offsets passed on are absolute positions in the shared text, so the window start is
        // added to the relative start.
        return new TextSlice2(offset + start, length - start, text, annotations);
    }

    public TextSlice2 Slice(int start, int count) {

        if (start < 0)
            throw new ArgumentOutOfRangeException(StringTable.Get(-1061109517));

        if (count < 0)
            throw new ArgumentOutOfRangeException(StringTable.Get(-1061109562));

        // Together with the two checks above, this keeps the requested window inside this range.
        if (start + count > length)
            throw new ArgumentOutOfRangeException(StringTable.Get(-1061109543));

        return new TextSlice2(offset + start, count, text, annotations);
    }

    /// <summary>
    /// Yields non-overlapping ordinal or culture matches inside this range only; a null or empty
    /// value yields nothing. Each result is widened like any slice, so it can be longer than the
    /// value.
    /// </summary>
    public IEnumerable<TextSlice2> Find(string value, StringComparison comparisonType) {

        if (string.IsNullOrEmpty(value))
            yield break;

        int start = 0;
        int index;
        // IndexOf searches absolute positions from offset + start over the remaining length;
        // subtracting offset gives a relative index. Example: offset 10, length 20, a match at
        // absolute 15 gives index 5 and a slice at 15. A miss returns -1, so the result is
        // negative and the loop stops.
        while ((index = text.IndexOf(value, offset + start, length - start, comparisonType) - offset) >= 0) {
            yield return new TextSlice2(offset + index, value.Length, text, annotations);
            // The next search starts after the current match, so "aa" in "aaa" is found once.
            start = index + value.Length;
        }
    }

    public IEnumerable<TextSlice2> Find(Regex regex) {

        // Being an iterator, this check only runs when enumeration starts, not when Find is
        // called.
        Guard2.NotNull(regex, StringTable.Get(-1061109532));

        // Matching runs on a copy of just this range, so match.Index is relative and anchors such
        // as ^ apply to the range start; adding offset maps it back to the shared text.
        foreach (Match match in regex.Matches(text.Substring(offset, length)))
            yield return new TextSlice2(offset + match.Index, match.Length, text, annotations);
    }

    /// <summary>
    /// Removes the content of this text range from its containers.
    /// </summary>
    public void DetachSegments() {

        // Node ranges are removed first, each once even when several positions point to it: the
        // end node, then every node walking back from the end, then the start node.
        foreach (NodeRange range in Segments.Select(a => a?.GetElement()).OfType<NodeRange>().Distinct()) {

            ContentElementCollection collection = range.GetStartNode().GetParentCollection();
            // Each previous link is read before its node is removed, so the walk does not depend
            // on links of nodes already taken out.
            CloneResult node = range.GetEndNode().GetPrevious();
            collection.Remove(range.GetEndNode());

            while (!ReferenceEquals(node, range.GetStartNode())) {
                CloneResult previous = node.GetPrevious();
                collection.Remove(node);
                node = previous;
            }

            collection.Remove(range.GetStartNode());
        }

        // Glyph nodes are grouped per collection so each collection is flushed only once, after
        // all its nodes are removed.
        foreach (IGrouping<GlyphCollection, ObjectNode> group in Segments.Select(a => a?.GetElement()).OfType<ObjectNode>().GroupBy(n => n.GetGlyphCollection())) {

            GlyphCollection collection = group.Key;
            foreach (ObjectNode node in group)
                collection.Remove(node);

            collection.FlushContent();
        }

        // Removal changes what the range covers, so the cached bounds must be recomputed on the
        // next request.
        cachedBounds = null;
    }

    /// <summary>
    /// Places the specified layout at the position of this text range and removes the original content.
    /// </summary>
    public void ApplyLayout(TextLayout layout) {

        // Only the first segment decides where and how the new layout is placed.
        Annotation firstAnnotation = Segments.FirstOrDefault();
        // With no first element nothing is placed and nothing is detached.
        if (firstAnnotation?.GetElement() == null)
            return;

        Element8 element = firstAnnotation.GetElement();

        // For a node range, the layout goes into the owning group at the top-left of the first
        // annotation's bounds; if there is no owner group, the content is still detached below.
        if (element is NodeRange range) {

            ElementGroup group = range.GetStartNode().GetParentCollection()?.Owner;
            if (group != null) {
                Point4 position = firstAnnotation.GetBounds().GetTopLeft();
                group.Place(layout, position);
            }
        } else if (element is ObjectNode node) {

            // For glyph content, the layout is placed relative to the text object that owns the
            // glyph collection, with a transform rebuilt from that object's matrix.
            TextObject textObject = node.GetGlyphCollection().GetOwner();
            ElementGroup group = textObject.GetParentCollection()?.Owner;
            if (group != null) {

                // Style of this range, used for size and font; the size divides the matrix so the
                // layout's own units become text space.
                Brush3 style = CreateBuilder().FourthPart().Style;

                Point4 start, end;
                // Gives the node's bounds and the baseline start and end points, which are used to
                // find the vertical middle of the line.
                Bounds4 nodeBounds = node.GetLineBounds(out start, out end);
                Bounds4 objectBounds = textObject.GetBounds();
                AffineTransform2 transform = textObject.ComputeTransform();

                bool isMirrored = textObject.GetTransform().GetScaleX() < 0d;

                double x;
                // Chooses x by orientation: when exactly one of the two scale X values is
                // negative, align right edges; when the computed transform mirrors, align left
                // edges from the object's offset; when it has a shear term, shift by the node's
                // distance from the object's left; otherwise use the node's left directly.
                if (isMirrored != textObject.GetTransform2().GetScaleX() < 0d) {
                    x = transform.OffsetX + objectBounds.GetRight() - nodeBounds.GetRight();
                } else if (transform.GetScaleX() < 0d) {
                    x = transform.OffsetX + objectBounds.GetLeft() - nodeBounds.GetLeft();
                } else if (transform.GetM21() != 0d) {
                    x = transform.OffsetX - objectBounds.GetLeft() + nodeBounds.GetLeft();
                } else {
                    x = nodeBounds.GetLeft();
                }

                // Midpoint of the baseline start and end Y values, used as the vertical anchor.
                double middle = (start.GetY() + end.GetY()) / 2d;

                double y;
                // When the node's start Y lies above its end Y, y is measured down from the node
                // top; otherwise up from its bottom. Both subtract the layout's descent part
                // (height minus ascent) scaled by |M22| / font size.
                if (nodeBounds.Start.GetY() > nodeBounds.End.GetY()) {
                    y = nodeBounds.GetTop() - (objectBounds.GetTop() - middle - (layout.GetHeight() - layout.GetAscent()) * (Math.Abs(transform.M22) / style.GetSize()));
                } else {
                    y = nodeBounds.GetBottom() + (middle - nodeBounds.GetBottom()) - (layout.GetHeight() - layout.GetAscent()) * (Math.Abs(transform.M22) / style.GetSize());
                }

                // Dividing by the font size turns a matrix that already includes the size into a
                // per-unit one. Example: M11 = 12 with size 12 gives 1.
                transform = new AffineTransform2(transform.M11 / style.GetSize(), transform.M12 / style.GetSize(), transform.M21 / style.GetSize(), transform.M22 / style.GetSize(), x, y);

                FontBase2 font = EqualityHelper.ToFontBase(style.GetFont());
                if (font != null) {

                    if (font.UsesEmboldening()) {
                        // Emboldened fonts get a small shift down and left of 1% of the size, e.g.
                        // 0.12 for size 12.
                        double shift = 0.01 * style.GetSize();
                        transform.OffsetX -= shift;
                        transform.OffsetY -= shift;
                    }

                    // Skewed fonts lean the other way by the italic skew, signed by the horizontal
                    // scale so mirrored text leans correctly.
                    if (font.UsesSkew())
                        transform.M21 -= Math.Sign(transform.M11) * TextStyle.ItalicSkew;
                }

                group.PlaceRelative(layout, transform, textObject);
            }
        }

        // Runs in both placement branches, so the old content is removed once the new layout has
        // been placed.
        DetachSegments();
    }

    /// <summary>
    /// Replaces the content of this text range with the specified text, using the formatting of this text range.
    /// </summary>
    public void ApplyLayout(string value) {

        // The layout is disposed when the using block ends, after ApplyLayout has placed it.
        using (TextLayout layout = new TextLayout()) {
            // Copies this range's style and character format onto the new text so the replacement
            // looks like the original.
            layout.SetStyle(CreateBuilder().FourthPart().Style);
            layout.SetCharacterFormat(CreateBuilder().FirstPart().GetColorSpecification());
            layout.AppendText(value);
            ApplyLayout(layout);
        }
    }

    /// <summary>
    /// Creates a path of rectangles that cover this text range.
    /// </summary>
    public PropertySet GeneratePath() {

        ShapePath path = null;

        // One rectangle is added per glyph collection, covering the merged bounds of that
        // collection's nodes in this range.
        foreach (IGrouping<GlyphCollection, ObjectNode> group in Segments.Select(a => a?.GetElement()).OfType<ObjectNode>().GroupBy(n => n.GetGlyphCollection())) {

            TextObject textObject = group.Key.GetOwner();
            FontMetrics2 metrics = GraphicsStateExtensions.ResolveText(textObject).Resolve(null);
            BoundsRect rect = BoundsRect.Union(group.Select(n => n.GetBounds()));
            // Unlike ComputeBounds, this combines the text object's two transforms instead of
            // using cached collection bounds.
            AffineTransform2 transform = textObject.GetTransform2() * textObject.GetTransform();

            Bounds4 bounds = metrics.TransformBounds(rect, transform);
            double left = bounds.GetLeft();
            double bottom = bounds.GetBottom();
            double right = bounds.GetRight();
            double top = bounds.GetTop();

            // The path is created once, beside the first text object met, and later rectangles are
            // added to it.
            if (path == null)
                path = textObject.GetParentCollection().AddPath(textObject);

            // Bounds are turned into origin, width and height, with bottom as the origin Y.
            path.AddRectangle(left, bottom, right - left, top - bottom);
        }

        return path.CreateReference();
    }

    /// <summary>
    /// Wraps this range in a new property set each call; ApplyLayout reads style and character
    /// format through it.
    /// </summary>
    public PropertySet CreateBuilder() {
        return new PropertySet(this);
    }

    /// <summary>
    /// Returns a string that represents the underlying text of this text range.
    /// </summary>
    /// <returns>A string that represents the underlying text.</returns>
    public override string ToString() {
        // Only the window is returned, not the whole shared text.
        return text.Substring(offset, length);
    }

    /// <summary>
    /// Found again on every read by scanning the segments; null when the range holds no glyph node,
    /// which makes every style getter below use its default.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private IGraphicsStyle FirstStyle {
        get {
            return (Segments.FirstOrDefault(a => a != null && a.GetElement() is ObjectNode)?.GetElement() as ObjectNode)?.GetGlyphCollection().GetOwner();
        }
    }

    #region Fields

    /// <summary>
    /// Absolute start of this range in text and annotations.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int offset;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int length;

    /// <summary>
    /// Shared by every slice made from one layout; never changed after construction.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string text;
    /// <summary>
    /// Indexed in step with text; null entries are allowed and are skipped by the bounds, removal
    /// and style code.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Annotation[] annotations;

    /// <summary>
    /// Per instance, so a slice and its source cache bounds separately.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Bounds4? cachedBounds;

    #endregion

    #region Explicit Implementation

    /// <summary>
    /// Each getter in this region returns the first glyph owner's value or a fixed default, and
    /// each setter throws NotSupportedException, so styles cannot be changed through a range.
    /// </summary>
    PdfDocument IStyleProvider2.GetStyle() {
        return FirstStyle?.GetStyle();
    }

    ColorSpace3 ColorRange.GetColorSpace() {
        return FirstStyle?.GetColorSpace();
    }

    void ColorRange.SetFillColorSpace(ColorSpace3 value) {
        throw new NotSupportedException();
    }

    void ColorRange.SetStrokeColorSpace(ColorSpace3 value) {
        throw new NotSupportedException();
    }

    void IGraphicsStyle.SetColorSpace(ColorSpace3 value) {
        throw new NotSupportedException();
    }

    void IGraphicsStyle.Clip(StrokeStyle value) {
        throw new NotSupportedException();
    }

    bool IGraphicsStyle.IsVisible() {
        // The fallback reads a flag from the default configuration rather than a stored value.
        return FirstStyle?.IsVisible() ?? FlagHelper.HasFlag(ConfigHost.Default.GetFlags(), FillRule2.Fill);
    }

    void IGraphicsStyle.IsVisible(bool value) {
        throw new NotSupportedException();
    }

    ColorSpecification2 IGraphicsStyle.Stroke() {
        return FirstStyle?.Stroke() ?? StrokeStyle.Default.GetStroke();
    }

    void IGraphicsStyle.Stroke(ColorSpecification2 value) {
        throw new NotSupportedException();
    }

    double IGraphicsStyle.StrokeWidth() {
        return FirstStyle?.StrokeWidth() ?? StrokeStyle.Default.GetStrokeWidth();
    }

    void IGraphicsStyle.StrokeWidth(double value) {
        throw new NotSupportedException();
    }

    FillMode IGraphicsStyle.Fill() {
        return FirstStyle?.Fill() ?? FillMode.NonzeroWindingNumber;
    }

    void IGraphicsStyle.Fill(FillMode value) {
        throw new NotSupportedException();
    }

    void IGraphicsStyle.Effect(EffectStyle value) {
        throw new NotSupportedException();
    }

    bool IGraphicsStyle.IsHitTestable() {
        return FirstStyle?.IsHitTestable() ?? FlagHelper.HasFlag(ConfigHost.Default.GetFlags(), FillRule2.Stroke);
    }

    void IGraphicsStyle.IsHitTestable(bool value) {
        throw new NotSupportedException();
    }

    ColorSpecification2 IGraphicsStyle.Background() {
        return FirstStyle?.Background() ?? EffectStyle.Default.GetBackground();
    }

    void IGraphicsStyle.Background(ColorSpecification2 value) {
        throw new NotSupportedException();
    }

    double IGraphicsStyle.X() {
        return FirstStyle?.X() ?? EffectStyle.Default.GetX();
    }

    void IGraphicsStyle.X(double value) {
        throw new NotSupportedException();
    }

    double IGraphicsStyle.Y() {
        return FirstStyle?.Y() ?? EffectStyle.Default.GetY();
    }

    void IGraphicsStyle.Y(double value) {
        throw new NotSupportedException();
    }

    LineCap2 IGraphicsStyle.Geometry() {
        return FirstStyle?.Geometry() ?? EffectStyle.Default.GetGeometry();
    }

    void IGraphicsStyle.Geometry(LineCap2 value) {
        throw new NotSupportedException();
    }

    BlendKind IGraphicsStyle.Animation() {
        return FirstStyle?.Animation() ?? EffectStyle.Default.GetAnimation();
    }

    void IGraphicsStyle.Animation(BlendKind value) {
        throw new NotSupportedException();
    }

    double IGraphicsStyle.Rotation() {
        return FirstStyle?.Rotation() ?? EffectStyle.Default.GetRotation();
    }

    void IGraphicsStyle.Rotation(double value) {
        throw new NotSupportedException();
    }

    CellValue IGraphicsStyle.Cursor() {
        return FirstStyle?.Cursor() ?? EffectStyle.Default.GetCursor();
    }

    void IGraphicsStyle.Cursor(CellValue value) {
        throw new NotSupportedException();
    }

    bool IGraphicsStyle.IsFocusable() {
        return FirstStyle?.IsFocusable() ?? EffectStyle.Default.GetIsFocusable();
    }

    void IGraphicsStyle.IsFocusable(bool value) {
        throw new NotSupportedException();
    }

    void IGraphicsStyle.Resources(ConfigHost value) {
        throw new NotSupportedException();
    }

    bool IGraphicsStyle.IsClipped() {
        return FirstStyle?.IsClipped() ?? FlagHelper.HasFlag(ConfigHost.Default.GetFlags(), FillRule2.Fill);
    }

    void IGraphicsStyle.IsClipped(bool value) {
        throw new NotSupportedException();
    }

    bool IGraphicsStyle.IsSelected() {
        return FirstStyle?.IsSelected() ?? FlagHelper.HasFlag(ConfigHost.Default.GetFlags(), FillRule2.Stroke);
    }

    void IGraphicsStyle.IsSelected(bool value) {
        throw new NotSupportedException();
    }

    bool IGraphicsStyle.IsLocked() {
        return FirstStyle?.IsLocked() ?? FlagHelper.HasFlag(ConfigHost.Default.GetFlags(), FillRule2.Clip);
    }

    void IGraphicsStyle.IsLocked(bool value) {
        throw new NotSupportedException();
    }

    Brush3 IGraphicsStyle.Brush {
        get {
            return FirstStyle?.Brush;
        }
    }

    /// <summary>
    /// The out parameter rules out a null-conditional chain, so the null case is tested explicitly.
    /// </summary>
    FontBase IGraphicsStyle.GetFont(out double size) {
        IGraphicsStyle style = FirstStyle;
        if (style == null)
            return ConfigHost.Default.GetFont(out size);

        return style.GetFont(out size);
    }

    void IGraphicsStyle.SetFont(FontBase font, double size) {
        throw new NotSupportedException();
    }

    double IGraphicsStyle.Scale() {
        return FirstStyle?.Scale() ?? ConfigHost.Default.GetScale();
    }

    void IGraphicsStyle.Scale(double value) {
        throw new NotSupportedException();
    }

    double IGraphicsStyle.Skew() {
        return FirstStyle?.Skew() ?? ConfigHost.Default.GetSkew();
    }

    void IGraphicsStyle.Skew(double value) {
        throw new NotSupportedException();
    }

    double IGraphicsStyle.Opacity() {
        return FirstStyle?.Opacity() ?? ConfigHost.Default.GetOpacity();
    }

    void IGraphicsStyle.Opacity(double value) {
        throw new NotSupportedException();
    }

    double IGraphicsStyle.Width() {
        return FirstStyle?.Width() ?? ConfigHost.Default.GetWidth();
    }

    void IGraphicsStyle.Width(double value) {
        throw new NotSupportedException();
    }

    double IGraphicsStyle.Height() {
        return FirstStyle?.Height() ?? ConfigHost.Default.GetHeight();
    }

    void IGraphicsStyle.Height(double value) {
        throw new NotSupportedException();
    }

    bool IGraphicsStyle.IsSnapped() {
        return FirstStyle?.IsSnapped() ?? ConfigHost.Default.GetIsSnapped();
    }

    void IGraphicsStyle.IsSnapped(bool value) {
        throw new NotSupportedException();
    }

    bool IGraphicsStyle.IsPickable() {
        return FirstStyle?.IsPickable() ?? FlagHelper.HasFlag(ConfigHost.Default.GetFlags(), FillRule2.Clip);
    }

    void IGraphicsStyle.IsPickable(bool value) {
        throw new NotSupportedException();
    }

    FillMode IGraphicsStyle.Outline() {
        return FirstStyle?.Outline() ?? FillMode.NonzeroWindingNumber;
    }

    void IGraphicsStyle.Outline(FillMode value) {
        throw new NotSupportedException();
    }

    void IGraphicsStyle.Shadow(ShadowStyle value) {
        throw new NotSupportedException();
    }

    ColorIntentValue IGraphicsStyle.Alignment() {
        return FirstStyle?.Alignment() ?? new ColorIntentValue(ShadowStyle.Default.GetAlignment());
    }

    void IGraphicsStyle.Alignment(ColorIntentValue value) {
        throw new NotSupportedException();
    }

    PdfValue IGraphicsStyle.Position() {
        return FirstStyle?.Position() ?? ShadowStyle.Default.GetPosition();
    }

    void IGraphicsStyle.Position(PdfValue value) {
        throw new NotSupportedException();
    }

    PdfValue IGraphicsStyle.Size() {
        return FirstStyle?.Size() ?? ShadowStyle.Default.GetSize();
    }

    void IGraphicsStyle.Size(PdfValue value) {
        throw new NotSupportedException();
    }

    bool IGraphicsStyle.IsAutoSized() {
        return FirstStyle?.IsAutoSized() ?? ShadowStyle.Default.GetIsAutoSized();
    }

    void IGraphicsStyle.IsAutoSized(bool value) {
        throw new NotSupportedException();
    }

    BinarySequence IGraphicsStyle.Padding() {
        return FirstStyle?.Padding() ?? ShadowStyle.Default.GetPadding();
    }

    void IGraphicsStyle.Padding(BinarySequence value) {
        throw new NotSupportedException();
    }

    void IGraphicsStyle.Tooltip(ExtendedGraphicsState value) {
        throw new NotSupportedException();
    }

    bool IGraphicsStyle.IsHoverable() {
        return FirstStyle?.IsHoverable() ?? ExtendedGraphicsState.Default.GetFillOverprint();
    }

    void IGraphicsStyle.IsHoverable(bool value) {
        throw new NotSupportedException();
    }

    bool IGraphicsStyle.IsDraggable() {
        return FirstStyle?.IsDraggable() ?? ExtendedGraphicsState.Default.GetStrokeOverprint();
    }

    void IGraphicsStyle.IsDraggable(bool value) {
        throw new NotSupportedException();
    }

    int IGraphicsStyle.ZIndex() {
        return FirstStyle?.ZIndex() ?? ExtendedGraphicsState.Default.GetOverprintMode();
    }

    void IGraphicsStyle.ZIndex(int value) {
        throw new NotSupportedException();
    }

    PdfValue IGraphicsStyle.Offset() {
        return FirstStyle?.Offset() ?? ExtendedGraphicsState.Default.GetBlackGeneration();
    }

    void IGraphicsStyle.Offset(PdfValue value) {
        throw new NotSupportedException();
    }

    PdfValue IGraphicsStyle.Anchor() {
        return FirstStyle?.Anchor() ?? ExtendedGraphicsState.Default.GetUndercolorRemoval();
    }

    void IGraphicsStyle.Anchor(PdfValue value) {
        throw new NotSupportedException();
    }

    PdfValue IGraphicsStyle.Pivot() {
        return FirstStyle?.Pivot() ?? ExtendedGraphicsState.Default.GetTransfer();
    }

    void IGraphicsStyle.Pivot(PdfValue value) {
        throw new NotSupportedException();
    }

    PdfValue IGraphicsStyle.Origin() {
        return FirstStyle?.Origin() ?? ExtendedGraphicsState.Default.GetHalftone();
    }

    void IGraphicsStyle.Origin(PdfValue value) {
        throw new NotSupportedException();
    }

    /// <summary>
    /// A missing region, whether from no first style or a null result, falls back to the default
    /// halftone origin.
    /// </summary>
    Point4? IGraphicsStyle.ClipRegion() {
        Point4? region = FirstStyle?.ClipRegion();
        if (!region.HasValue)
            return ExtendedGraphicsState.Default.GetHalftoneOrigin();

        return region;
    }

    void IGraphicsStyle.ClipRegion(Point4? value) {
        throw new NotSupportedException();
    }

    double IGraphicsStyle.Radius() {
        return FirstStyle?.Radius() ?? ExtendedGraphicsState.Default.GetFlatness();
    }

    void IGraphicsStyle.Radius(double value) {
        throw new NotSupportedException();
    }

    double IGraphicsStyle.Depth() {
        return FirstStyle?.Depth() ?? ExtendedGraphicsState.Default.GetSmoothness();
    }

    void IGraphicsStyle.Depth(double value) {
        throw new NotSupportedException();
    }

    #endregion

}
