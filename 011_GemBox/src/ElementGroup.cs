/*
 * Holds a group of page content elements in its own child collection and acts on them as one unit.
 * Most overridden property setters store the value on the group and then copy a value to each
 * strokable child. Placement methods add text, blocks, images, forms and annotation appearances,
 * usually each inside a new child group that carries the transform, either at the end or after a
 * given element. The group can also report combined bounds, list its descendants with their page
 * bounds, build stroke and outline paths, dissolve itself into its parent, and clone itself with
 * its children.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal class ElementGroup : ShapeElement {
    /// <summary>
    /// The collection is created with this group as its owner and never replaced, so every
    /// Children() call returns the same instance.
    /// </summary>
    private readonly ContentElementCollection children;

    internal ElementGroup(ContentElementCollection owner, ColorSpace3 colorSpace) : base(owner, colorSpace) {
        this.children = new ContentElementCollection(this);
    }

    /// <summary>
    /// Removes every child first, then returns a fresh PageContext bound to this group, so drawing
    /// through it starts on an empty group.
    /// </summary>
    internal RenderTarget ClearChildren() {
        this.Children().Clear();

        return new PageContext(this, null, default(AccessFlags?));
    }

    /// <summary>
    /// Same as ClearChildren but keeps the existing children, so new drawing is added to them.
    /// </summary>
    internal RenderTarget CreateContext() => new PageContext(this, null, default(AccessFlags?));

    public override PageElementKind Kind { get => PageElementKind.Group; }

    /// <summary>
    /// Bounds are the axis-aligned box around all strokable children, each child's quad mapped
    /// through this group's Transform first; children that are not strokable do not count.
    /// </summary>
    public override Bounds4 Bounds {
        get {
            // The extremes start inverted so the first contributing child sets all four; they stay
            // unchanged only if no child contributed.
            double minX = Double.MaxValue, minY = Double.MaxValue, maxX = Double.MinValue, maxY = Double.MinValue;

            using (var items = this.Children().GetCursor()) {
                while (items.MoveNext()) {
                    var item = items.Current;

                    if (item.IsStrokable) {
                        var bounds = ((ShapeElement)item).Bounds;
                        this.Transform.TransformQuad(ref bounds);

                        // Top is taken as the smaller Y and bottom as the larger. Example: mapped
                        // child boxes (0,0)-(10,5) and (4,-2)-(12,3) give min (0,-2) and max
                        // (12,5).
                        double left = bounds.GetLeft();
                        double top = bounds.GetTop();
                        double right = bounds.GetRight();
                        double bottom = bounds.GetBottom();

                        if (left < minX) minX = left;
                        if (top < minY) minY = top;
                        if (right > maxX) maxX = right;
                        if (bottom > maxY) maxY = bottom;
                    }
                }
            }

            // An empty group, or one with no strokable children, returns default(Bounds4) rather
            // than an inverted box.
            return minX == Double.MaxValue ? default : new Bounds4(
                new Point4(minX, minY), new Point4(maxX, minY), new Point4(maxX, maxY), new Point4(minX, maxY));
        }
    }

    public ContentElementCollection Children() => this.children;

    /// <summary>
    /// Uses default layout options; the overload below throws ArgumentNullException for null
    /// options, once the earlier arguments have been evaluated and before the slice is constructed.
    /// </summary>
    public TextSlice2 Render() => this.Render(LayoutOptions.CreateDefault());

    /// <summary>
    /// The slice covers the descendants from Children().Descendants(false), the transform from
    /// GetPageTransform and this group's own Transform.
    /// </summary>
    public TextSlice2 Render(LayoutOptions options) =>
        new TextSlice2(RenderingScope.Document, this.Children().Descendants(false), this.GetPageTransform(), this.Transform,
            options ?? throw new ArgumentNullException(StringTable.Get(-1061097128)));

    internal override ColorUsage GetRenderer { get => ColorUsage.None; }

    /// <summary>
    /// After the base value is set and SyncState runs, children receive this.Properties rather than
    /// the assigned value. Setters like this are write-only here, so they have no matching getter
    /// override.
    /// </summary>
    internal override ColorSpace3 ColorSpace {
        set {
            base.ColorSpace = value;
            GraphicsStateExtensions.SyncState(this);
            // Like every propagating setter below, this reaches only strokable children; if a
            // child is itself an ElementGroup that passes that check, its own override repeats the
            // step one level down.
            this.ApplyToChildren((child, newValue) => child.ColorSpace = newValue, this.Properties);
        }
    }

    internal override ClipPath Clip {
        set {
            base.Clip = value;
            // Children get a fill resolved from this group by ResolveFill, not the clip value just
            // assigned.
            this.ApplyToChildren((child, newValue) => child.Clip = newValue, GraphicsStateExtensions.ResolveFill(this));
        }
    }

    internal override bool IsVisible {
        get => base.IsVisible;
        set {
            base.IsVisible = value;
            this.ApplyToChildren((child, newValue) => child.IsVisible = newValue, value);
        }
    }

    internal override ColorSpecification2 Stroke {
        get => base.Stroke;
        set {
            base.Stroke = value;
            this.ApplyToChildren((child, newValue) => child.Stroke = newValue, value);
        }
    }

    internal override double StrokeWidth {
        get => base.StrokeWidth;
        set {
            base.StrokeWidth = value;
            this.ApplyToChildren((child, newValue) => child.StrokeWidth = newValue, value);
        }
    }

    internal override FillMode Fill {
        get => base.Fill;
        set {
            base.Fill = value;
            this.ApplyToChildren((child, newValue) => child.Fill = newValue, value);
        }
    }

    internal override VisualEffect Effect {
        set {
            base.Effect = value;
            // Children get the value from ResolveStroke on this group, not the effect passed in.
            this.ApplyToChildren((child, newValue) => child.Effect = newValue, GraphicsStateExtensions.ResolveStroke(this));
        }
    }

    internal override bool IsHitTestable {
        get => base.IsHitTestable;
        set {
            base.IsHitTestable = value;
            this.ApplyToChildren((child, newValue) => child.IsHitTestable = newValue, value);
        }
    }

    internal override ColorSpecification2 Background {
        get => base.Background;
        set {
            base.Background = value;
            this.ApplyToChildren((child, newValue) => child.Background = newValue, value);
        }
    }

    internal override double X {
        get => base.X;
        set {
            base.X = value;
            this.ApplyToChildren((child, newValue) => child.X = newValue, value);
        }
    }

    internal override double Y {
        get => base.Y;
        set {
            base.Y = value;
            this.ApplyToChildren((child, newValue) => child.Y = newValue, value);
        }
    }

    internal override LineCap2 Geometry {
        get => base.Geometry;
        set {
            base.Geometry = value;
            this.ApplyToChildren((child, newValue) => child.Geometry = newValue, value);
        }
    }

    internal override BlendKind Animation {
        get => base.Animation;
        set {
            base.Animation = value;
            this.ApplyToChildren((child, newValue) => child.Animation = newValue, value);
        }
    }

    internal override double Rotation {
        get => base.Rotation;
        set {
            base.Rotation = value;
            this.ApplyToChildren((child, newValue) => child.Rotation = newValue, value);
        }
    }

    internal override CellValue Cursor {
        get => base.Cursor;
        set {
            base.Cursor = value;
            this.ApplyToChildren((child, newValue) => child.Cursor = newValue, value);
        }
    }

    internal override bool IsFocusable {
        get => base.IsFocusable;
        set {
            base.IsFocusable = value;
            this.ApplyToChildren((child, newValue) => child.IsFocusable = newValue, value);
        }
    }

    internal override ConfigHost Resources {
        set {
            base.Resources = value;
            // Children get what ResolveText returns for this group instead of the assigned
            // resources.
            this.ApplyToChildren((child, newValue) => child.Resources = newValue, GraphicsStateExtensions.ResolveText(this));
        }
    }

    internal override bool IsClipped {
        get => base.IsClipped;
        set {
            base.IsClipped = value;
            this.ApplyToChildren((child, newValue) => child.IsClipped = newValue, value);
        }
    }

    internal override bool IsSelected {
        get => base.IsSelected;
        set {
            base.IsSelected = value;
            this.ApplyToChildren((child, newValue) => child.IsSelected = newValue, value);
        }
    }

    internal override bool IsLocked {
        get => base.IsLocked;
        set {
            base.IsLocked = value;
            this.ApplyToChildren((child, newValue) => child.IsLocked = newValue, value);
        }
    }

    /// <summary>
    /// Font and size travel as one KeyValuePair because ApplyToChildren takes a single value per
    /// child.
    /// </summary>
    internal override void SetFont(FontBase font, double size) {
        base.SetFont(font, size);
        this.ApplyToChildren((child, newValue) => child.SetFont(newValue.Key, newValue.Value), new KeyValuePair<FontBase, double>(font, size));
    }

    internal override double Scale {
        get => base.Scale;
        set {
            base.Scale = value;
            this.ApplyToChildren((child, newValue) => child.Scale = newValue, value);
        }
    }

    internal override double Skew {
        get => base.Skew;
        set {
            base.Skew = value;
            this.ApplyToChildren((child, newValue) => child.Skew = newValue, value);
        }
    }

    internal override double Opacity {
        get => base.Opacity;
        set {
            base.Opacity = value;
            this.ApplyToChildren((child, newValue) => child.Opacity = newValue, value);
        }
    }

    internal override double Width {
        get => base.Width;
        set {
            base.Width = value;
            this.ApplyToChildren((child, newValue) => child.Width = newValue, value);
        }
    }

    internal override double Height {
        get => base.Height;
        set {
            base.Height = value;
            this.ApplyToChildren((child, newValue) => child.Height = newValue, value);
        }
    }

    internal override bool IsSnapped {
        get => base.IsSnapped;
        set {
            base.IsSnapped = value;
            this.ApplyToChildren((child, newValue) => child.IsSnapped = newValue, value);
        }
    }

    internal override bool IsPickable {
        get => base.IsPickable;
        set {
            base.IsPickable = value;
            this.ApplyToChildren((child, newValue) => child.IsPickable = newValue, value);
        }
    }

    internal override FillMode Outline {
        get => base.Outline;
        set {
            base.Outline = value;
            this.ApplyToChildren((child, newValue) => child.Outline = newValue, value);
        }
    }

    internal override ShadowSettings Shadow {
        set {
            base.Shadow = value;
            // Children receive ResolveDeviceIndependent(this) rather than the shadow settings
            // given.
            this.ApplyToChildren((child, newValue) => child.Shadow = newValue, GraphicsStateExtensions.ResolveDeviceIndependent(this));
        }
    }

    internal override ColorIntentValue Alignment {
        get => base.Alignment;
        set {
            base.Alignment = value;
            this.ApplyToChildren((child, newValue) => child.Alignment = newValue, value);
        }
    }

    internal override PdfValue Position {
        get => base.Position;
        set {
            base.Position = value;
            this.ApplyToChildren((child, newValue) => child.Position = newValue, value);
        }
    }

    internal override PdfValue Size {
        get => base.Size;
        set {
            base.Size = value;
            this.ApplyToChildren((child, newValue) => child.Size = newValue, value);
        }
    }

    internal override bool IsEnabled {
        get => base.IsEnabled;
        set {
            base.IsEnabled = value;
            this.ApplyToChildren((child, newValue) => child.IsEnabled = newValue, value);
        }
    }

    internal override BinarySequence Padding {
        get => base.Padding;
        set {
            base.Padding = value;
            this.ApplyToChildren((child, newValue) => child.Padding = newValue, value);
        }
    }

    internal override ExtendedGraphicsState Tooltip {
        set {
            base.Tooltip = value;
            // Children receive ResolveDeviceDependent(this) rather than the assigned value.
            this.ApplyToChildren((child, newValue) => child.Tooltip = newValue, GraphicsStateExtensions.ResolveDeviceDependent(this));
        }
    }

    internal override bool IsHoverable {
        get => base.IsHoverable;
        set {
            base.IsHoverable = value;
            this.ApplyToChildren((child, newValue) => child.IsHoverable = newValue, value);
        }
    }

    internal override bool IsDraggable {
        get => base.IsDraggable;
        set {
            base.IsDraggable = value;
            this.ApplyToChildren((child, newValue) => child.IsDraggable = newValue, value);
        }
    }

    internal override int ZIndex {
        get => base.ZIndex;
        set {
            base.ZIndex = value;
            this.ApplyToChildren((child, newValue) => child.ZIndex = newValue, value);
        }
    }

    internal override PdfValue Offset {
        get => base.Offset;
        set {
            base.Offset = value;
            this.ApplyToChildren((child, newValue) => child.Offset = newValue, value);
        }
    }

    internal override PdfValue Anchor {
        get => base.Anchor;
        set {
            base.Anchor = value;
            this.ApplyToChildren((child, newValue) => child.Anchor = newValue, value);
        }
    }

    internal override PdfValue Pivot {
        get => base.Pivot;
        set {
            base.Pivot = value;
            this.ApplyToChildren((child, newValue) => child.Pivot = newValue, value);
        }
    }

    internal override PdfValue Origin {
        get => base.Origin;
        set {
            base.Origin = value;
            this.ApplyToChildren((child, newValue) => child.Origin = newValue, value);
        }
    }

    internal override Point4? ClipRegion {
        get => base.ClipRegion;
        set {
            base.ClipRegion = value;
            this.ApplyToChildren((child, newValue) => child.ClipRegion = newValue, value);
        }
    }

    internal override double Radius {
        get => base.Radius;
        set {
            base.Radius = value;
            this.ApplyToChildren((child, newValue) => child.Radius = newValue, value);
        }
    }

    internal override double Depth {
        get => base.Depth;
        set {
            base.Depth = value;
            this.ApplyToChildren((child, newValue) => child.Depth = newValue, value);
        }
    }

    /// <summary>
    /// With no current document, or no image context whose owner is this exact group, the empty
    /// transform is returned; otherwise the transform of the first matching context is used.
    /// </summary>
    private AffineTransform2 GetPageTransform() {
        PdfDocument document = RenderingScope.Document;

        AffineTransform2? transform = document == null
            ? null
            : document.GetImageContexts().FirstOrDefault(context => ReferenceEquals(context.GetOwner(), this))?.GetTransform();

        return transform ?? AffineTransform2.GetEmpty();
    }

    /// <summary>
    /// Lazy iterator: nothing is enumerated until the caller iterates. A null or empty kinds array
    /// accepts every kind, and elements that are not TVisualElement are skipped.
    /// </summary>
    internal IEnumerable<(TVisualElement Element, Bounds4 Bounds)> EnumerateElements<TVisualElement>(AffineTransform2 transform, bool includeHidden, PageElementKind[] kinds) where TVisualElement : ShapeElement {
        var descendants = this.Children().Descendants(transform, includeHidden).GetEnumerator();

        while (descendants.MoveNext()) {
            var element = descendants.Current as TVisualElement;

            if (element == null || kinds != null && kinds.Length != 0 && Array.IndexOf(kinds, element.Kind) < 0)
                continue;

            Bounds4 bounds = element.Bounds;
            // The descendant enumerator supplies the combined matrix for the current element,
            // which maps its local bounds into the coordinate space of the transform passed in.
            descendants.GetCurrentMatrix().TransformQuad(ref bounds);

            yield return (element, bounds);
        }
    }

    /// <summary>
    /// Puts the strokes in a newly added child group rather than directly in this group, always
    /// using the Stroke fill rule.
    /// </summary>
    internal ShapePath AddStrokes(IEnumerable<Bounds4> quads) => this.Children().AddGroup().AddStrokesWithStyle(quads, FillRule2.Stroke);

    internal ShapePath AddStrokesWithStyle(IEnumerable<Bounds4> quads, FillRule2 fillRule) {
        // Lists take the indexed path so the segment list can be sized from Count; any other
        // sequence is enumerated once.
        if (quads is IList<Bounds4> list)
            return this.AddStrokeList(list, fillRule);

        var segments = new List<PathSegment>();
        foreach (Bounds4 quad in quads)
            segments.Add(new PathSegment(quad.Point1, true, quad.Point2, quad.Point3, quad.Point4));

        return this.Children().AddPath(segments, fillRule);
    }

    internal ShapePath AddStrokeList(IList<Bounds4> quads, FillRule2 fillRule) {
        var segments = new List<PathSegment>(quads.Count);
        for (int i = 0, count = quads.Count; i < count; i++) {
            Bounds4 quad = quads[i];
            segments.Add(new PathSegment(quad.Point1, true, quad.Point2, quad.Point3, quad.Point4));
        }

        return this.Children().AddPath(segments, fillRule);
    }

    internal ShapePath AddOutlines(IList<Bounds4> quads, FillRule2 fillRule) {
        var segments = new List<PathSegment>(quads.Count);
        for (int i = 0, count = quads.Count; i < count; i++) {
            Bounds4 quad = quads[i];
            // Outline segments pass false and repeat Point1 as a fifth point, so the segment
            // returns to its starting corner.
            segments.Add(new PathSegment(quad.Point1, false, quad.Point2, quad.Point3, quad.Point4, quad.Point1));
        }

        return this.Children().AddPath(segments, fillRule);
    }

    /// <summary>
    /// Single-quad forms of AddStrokeList and AddOutlines; the resulting path holds exactly one
    /// segment.
    /// </summary>
    internal ShapePath AddStroke(Bounds4 quad, FillRule2 fillRule) =>
        this.Children().AddPath(new List<PathSegment>(1) { new PathSegment(quad.Point1, true, quad.Point2, quad.Point3, quad.Point4) }, fillRule);

    internal ShapePath AddOutline(Bounds4 quad, FillRule2 fillRule) =>
        this.Children().AddPath(new List<PathSegment>(1) { new PathSegment(quad.Point1, false, quad.Point2, quad.Point3, quad.Point4, quad.Point1) }, fillRule);

    internal ShapePath AddLineStroke(Point4 start, Point4 end) =>
        this.Children().AddPath(new List<PathSegment>(1) { new PathSegment(start, end) }, FillRule2.Stroke);

    /// <summary>
    /// Builds a pure translation (1,0,0,1,x,y), which PlaceRelative draws directly into this group
    /// without a wrapper group.
    /// </summary>
    public void Place(TextLayout layout, Point4 position) =>
        this.PlaceRelative(layout, new AffineTransform2(1d, 0d, 0d, 1d, position.GetX(), position.GetY()), this.Children().Last);

    public void Place(TextLayout layout, AffineTransform2 transform) => this.PlaceRelative(layout, transform, this.Children().Last);

    /// <summary>
    /// Valid indexes are 0 through Count inclusive. Count maps to the last child, 0 to the first
    /// child, and any other index to the child at index-1; for example, with three children, index
    /// 2 anchors on Children()[1].
    /// </summary>
    internal void PlaceAt(TextLayout layout, AffineTransform2 transform, int index) {
        if (index < 0 || index > this.Children().Count)
            throw new ArgumentOutOfRangeException(StringTable.Get(-1061097133), index,
                RangeFormatter.Format(0, StringTable.Get(-1061096794) + this.Children().Count.ToString() + StringTable.Get(-1060702148)));

        this.PlaceRelative(layout, transform,
            index == this.Children().Count ? this.Children().Last : index == 0 ? this.Children().First : this.Children()[index - 1]);
    }

    /// <summary>
    /// Identity and translation transforms draw straight into this collection. Example: translation
    /// (5,20) with layout height 12 gives origin (5,32). The layout's height is added to Y in every
    /// case.
    /// </summary>
    internal void PlaceRelative(TextLayout layout, AffineTransform2 transform, CloneResult after) {
        Guard2.NotNull(layout, StringTable.Get(-1061096803));

        Point4 origin;
        ContentElementCollection target;

        switch (transform.Kind) {
            case MatrixKind.Identity:
                origin = new Point4(0d, layout.GetHeight());
                target = this.Children();
                break;
            case MatrixKind.Translation:
                origin = new Point4(transform.OffsetX, transform.OffsetY + layout.GetHeight());
                target = this.Children();
                break;
            default:
                origin = new Point4(0d, layout.GetHeight());
                ElementGroup group;
                // Any other matrix wraps the text in a new group that carries the transform. If an
                // anchor was given, the group is inserted after it and the anchor is cleared,
                // because the text then goes into the empty new group rather than after that
                // element.
                if (after != null) {
                    group = this.Children().InsertGroup(after);
                    after = null;
                }
                else {
                    group = this.Children().AddGroup();
                }
                group.Transform = transform;
                target = group.Children();
                break;
        }

        RenderingScope.GetTextRenderer().Draw(layout, origin, target, after);
    }

    public void PlaceBlock(MetricsView view, Point4 position) {
        Guard2.NotNull(view, StringTable.Get(-1061096727));

        // The draw call may create a context through its ref parameter; the finally block closes
        // it even if drawing throws.
        IMetricsSource source = view.source;
        CloneResult after = this.Children().Last;
        PageContext context = null;

        try {
            // Translates to the position plus the source ascent, so position is the top of the
            // block rather than its baseline.
            RenderingScope.GetTextRenderer().Draw(source, Matrix3x2Factory.CreateTranslation(position.GetX(), position.GetY() + source.GetAscent()), this.Children(), ref after, ref context);
        }
        finally {
            if (context != null)
                context.Close();
        }
    }

    /// <summary>
    /// A null image gets a default size here and is rejected by the guard in PlaceImageRelative.
    /// </summary>
    public void PlaceImage(PdfImage image, Point4 position) => this.PlaceImageSized(image, position, image?.GetSize() ?? default(Size3));

    /// <summary>
    /// Scales the unit square by the size and then translates. Example: 100x50 at (10,20) gives the
    /// matrix (100,0,0,50,10,20).
    /// </summary>
    public void PlaceImageSized(PdfImage image, Point4 position, Size3 size) =>
        this.PlaceImageRelative(image, new AffineTransform2(size.GetWidth(), 0d, 0d, size.GetHeight(), position.GetX(), position.GetY()), this.Children().Last);

    public void PlaceImageTransformed(PdfImage image, AffineTransform2 transform) => this.PlaceImageRelative(image, transform, this.Children().Last);

    internal void PlaceImageRelative(PdfImage image, AffineTransform2 transform, CloneResult after) {
        Guard2.NotNull(image, StringTable.Get(-1060737192));

        // Each image gets its own new child group, added at the end when no anchor is given or
        // inserted after the anchor otherwise.
        ElementGroup group = after == null ? this.Children().AddGroup() : this.Children().InsertGroup(after);

        // Only a non-default orientation adds a correction, which is appended to the caller's
        // transform before that transform is assigned.
        if (image.GetOrientation() != default) {
            AffineTransform2 orientation = PdfImage.GetOrientationTransform(image.GetOrientation(), transform);
            transform.AppendMatrix(in orientation);
        }

        // The image is resolved against the current document before being added, and the added
        // element takes the composed transform.
        group.Children().AddImage((PdfImage)image.ResolveChild(RenderingScope.Document), ColorSpace3.Default, false, false).Transform = transform;
    }

    public void FitToBounds(FormField form, Point4 position) {
        Guard2.NotNull(form, StringTable.Get(-1060917839));

        // Shifts the form so its transformed top-left corner lands on position. Example: left 30,
        // top 40 and position (100,200) give an offset of (70,160).
        Bounds4 bounds = GetFormBounds(form);
        this.FitToTransformRelative(form, new AffineTransform2(1d, 0d, 0d, 1d, position.GetX() - bounds.GetLeft(), position.GetY() - bounds.GetTop()), this.Children().Last);
    }

    public void FitToSize(FormField form, Point4 position, Size3 size) {
        Guard2.NotNull(form, StringTable.Get(-1060917839));

        Bounds4 bounds = GetFormBounds(form);
        double width = bounds.GetRight() - bounds.GetLeft();
        double height = bounds.GetBottom() - bounds.GetTop();
        // A zero or negative extent keeps a scale of 1 on that axis, which avoids dividing by
        // zero. Example: width 50 and target 200 give scaleX 4, so the X offset is position.X
        // minus 4 times left.
        double scaleX = width > 0d ? size.GetWidth() / width : 1d;
        double scaleY = height > 0d ? size.GetHeight() / height : 1d;

        this.FitToTransformRelative(form, new AffineTransform2(scaleX, 0d, 0d, scaleY,
            position.GetX() - bounds.GetLeft() * scaleX, position.GetY() - bounds.GetTop() * scaleY), this.Children().Last);
    }

    public void FitToTransform(FormField form, AffineTransform2 transform) => this.FitToTransformRelative(form, transform, this.Children().Last);

    internal void FitToTransformRelative(FormField form, AffineTransform2 transform, CloneResult after) {
        Guard2.NotNull(form, StringTable.Get(-1060917839));

        ElementGroup group = after == null ? this.Children().AddGroup() : this.Children().InsertGroup(after);

        // The form is resolved into the current document first; if its object type is not Form, it
        // is set to Form before being added.
        form = (FormField)form.ResolveChild(RenderingScope.Document);
        if (PdfObjectHelper.GetObjectType(form, false, false, PdfObjectType2.Form) != PdfObjectType2.Form)
            form.SetFontType = PdfObjectType2.Form;

        group.Children().AddForm((ContentObject2)form, ColorSpace3.Default).Transform = transform;
    }

    /// <summary>
    /// Takes the four corners of the bounding box in order X1Y1, X2Y1, X2Y2, X1Y2 and maps them
    /// through the form's own matrix.
    /// </summary>
    private static Bounds4 GetFormBounds(FormField form) {
        BoundingBox3 box = form.GetBoundingBox();
        var bounds = new Bounds4(
            new Point4(box.GetX1(), box.GetY1()), new Point4(box.GetX2(), box.GetY1()),
            new Point4(box.GetX2(), box.GetY2()), new Point4(box.GetX1(), box.GetY2()));

        form.Matrix.TransformQuad(ref bounds);

        return bounds;
    }

    /// <summary>
    /// Uses the empty transform, the Screen device and an anchor on the last child.
    /// </summary>
    public void PlaceNode(Annotation annotation) => this.PlaceNodeTransformed(annotation, AffineTransform2.GetEmpty());

    public void PlaceNodeTransformed(Annotation annotation, AffineTransform2 transform) =>
        this.PlaceNodeInContext(annotation, transform, DeviceKind.Screen, this.Children().Last, null);

    internal void PlaceNodeInContext(Annotation annotation, AffineTransform2 transform, DeviceKind device, CloneResult after, FormField form) {
        Guard2.NotNull(annotation, StringTable.Get(-1061096719));

        // The appearance is refreshed only when the caller has not supplied a form.
        if (form == null)
            annotation.GetAppearance().Update(false);

        // If no appearance is found, the method returns before any group is created, so no empty
        // group is left behind.
        if (!annotation.TryGetAppearance(device, form, out bool rotate, out form, out BoundingBox3 rectangle, out BoundingBox3 box))
            return;

        // The rotation is normalized and prepended around the rectangle's (X1, Y2) corner; a
        // normalized angle of 0 adds nothing.
        if (rotate && annotation.Characteristics != null) {
            int rotation = AffineTransform2.NormalizeAngle(annotation.Characteristics.GetRotation());
            if (rotation != 0)
                transform.PrependRotation(rotation, rectangle.GetX1(), rectangle.GetY2());
        }

        AffineTransform2 matrix = form.Matrix;
        // The appearance transform that maps the form box into the annotation rectangle is
        // appended after any rotation, so the order of the two steps matters.
        AffineTransform2 appearance = ShapeElementBase.GetAppearanceTransform(rectangle, box, in matrix);
        transform.AppendMatrix(in appearance);

        ElementGroup group = after == null ? this.Children().AddGroup() : this.Children().InsertGroup(after);

        form = (FormField)form.ResolveChild(RenderingScope.Document);
        if (PdfObjectHelper.GetObjectType(form, false, false, PdfObjectType2.Form) != PdfObjectType2.Form)
            form.SetFontType = PdfObjectType2.Form;

        group.Children().AddForm((ContentObject2)form, ColorSpace3.Default).Transform = transform;
    }

    internal void PlaceElement(ImageContext context, AffineTransform2 transform, DeviceKind device) => this.PlaceElement(context, transform, device, null);

    private void PlaceElement(ImageContext context, AffineTransform2 transform, DeviceKind device, CloneResult after) {
        Guard2.NotNull(context, StringTable.Get(-1060874472));

        (after == null ? this.Children().AddGroup() : this.Children().InsertGroup(after))
            .Children().AddForm(context.CreateForm(RenderingScope.Document), (CloneResult)null).Transform = transform;
    }

    /// <summary>
    /// Returns false and changes nothing when the group has no parent collection.
    /// </summary>
    internal bool Detach() {
        if (this.ParentCollection == null)
            return false;

        CloneResult child = this.Children().First;
        CloneResult previous = this;
        // First is read again after each removal, and each moved child becomes the anchor for the
        // next one, so order is kept. Example: parent [X, G, Y] with G holding A and B becomes [X,
        // G, A, B, Y], then [X, A, B, Y].
        for (; child != null; child = this.Children().First) {
            this.Children().Remove(child);
            this.ParentCollection.InsertAfter(previous, child);
            previous = child;
        }

        this.ParentCollection.Remove(this);

        return true;
    }

    /// <summary>
    /// The text comes from flattening the child collection, not from any property of the group
    /// itself.
    /// </summary>
    public override string ToString() => new TextFlattener(this.Children()).Flatten();

    /// <summary>
    /// Non-strokable children are skipped silently, and an empty group does nothing.
    /// </summary>
    private void ApplyToChildren<T>(Action<ShapeElement, T> apply, T value) {
        using (var items = this.Children().GetCursor()) {
            while (items.MoveNext()) {
                var item = items.Current;
                if (item.IsStrokable)
                    apply((ShapeElement)item, value);
            }
        }
    }

    /// <summary>
    /// Stops at the first strokable child that matches the predicate; it returns false for an empty
    /// group or one with no strokable children.
    /// </summary>
    internal bool AnyChild(Func<ShapeElement, bool> predicate) {
        using (var items = this.Children().GetCursor()) {
            while (items.MoveNext()) {
                var item = items.Current;
                if (item.IsStrokable && predicate((ShapeElement)item))
                    return true;
            }
        }

        return false;
    }

    private protected sealed override CloneResult CloneNode(ContentElementCollection owner, AttachMode mode) => this.CloneWith(owner, mode);

    /// <summary>
    /// The clone starts with the default color space. Every child, strokable or not, is attached
    /// with the same mode, and the group's own state is copied only after the children are in
    /// place.
    /// </summary>
    internal ElementGroup CloneWith(ContentElementCollection owner, AttachMode mode) {
        var clone = new ElementGroup(owner, ColorSpace3.Default);

        using (var items = this.Children().GetCursor())
            while (items.MoveNext()) {
                var item = items.Current;
                clone.Children().AttachElement(item, mode);
            }

        clone.CopyFrom(this, mode);

        return clone;
    }
}
