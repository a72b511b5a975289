/*
 * Lays out and draws the element list of a TextBoxShape inside the shape's geometry, shrunk by
 * half the stroke width and by the layout padding. ArrangeSegments measures the elements with a
 * LayoutEngine, may resize the geometry, may shrink the fonts, and stores the arranged lines in
 * segments. Draw later renders those same segments, so arranging has to run first. GetLayoutBounds
 * and GetRotationTransform cache their results; resizing through ApplySize ends in SetLayoutSize,
 * which clears those caches. Vertical layouts are handled by swapping width and height on the way
 * in and swapping them back in ApplySize.
 */
using System;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;


internal sealed partial class ClusterBarRenderer : ShapeRenderer<TextBoxShape> {
    
    public ClusterBarRenderer(TextBoxShape shape) : 
            base(shape) {
    }
    
    /// <summary>
    /// Font scale reached by the shrink-to-fit loop in ArrangeSegments, which sets it in steps of
    /// 0.075 down from 1.
    /// </summary>
    internal double FitScale {
        get {
            return this.fitScale;
        }
        private set {
            this.fitScale = value;
        }
    }
    
    /// <summary>
    /// Returns the field itself rather than a copy, so callers see the lines from the latest
    /// ArrangeSegments call.
    /// </summary>
    internal RenderedItem[] GetSegments() {
        return this.segments;
    }
    
    /// <summary>
    /// Clears both local caches after the base cache, so GetLayoutBounds and GetRotationTransform
    /// recompute from the current geometry on their next call.
    /// </summary>
    protected override void InvalidateCache() {
        base.InvalidateCache();
        this.cachedBounds = default(PreciseRect?);
        this.cachedTransform = default(System.Nullable<System.Numerics.Matrix3x2>);
    }
    
    private EdgeThickness GetPadding() {
        return ((EdgeThickness)(this.GetShape().GetLayoutOptions().GetBounds()));
    }
    
    /// <summary>
    /// Moves each edge of the geometry bounds inward by half the stroke width, which leaves out the
    /// inner half of the outline.
    /// </summary>
    private PreciseRect GetStrokeBounds() {
        return PreciseRect.Inflate(this.GetGeometry().GetBounds(), (-this.GetStrokeWidth() / 2));
    }
    
    /// <summary>
    /// Stroke bounds minus padding, cached until InvalidateCache. With layout enabled and a
    /// near-vertical rotation, the rectangle is turned about its centre. For x 0, y 0, width 200,
    /// height 100 the centre is (100, 50), and the result is x 50, y -50, width 100, height 200.
    /// </summary>
    internal PreciseRect GetLayoutBounds() {
        if ((this.cachedBounds.HasValue == false)) {
            PreciseRect bounds = PreciseRect.Inflate(this.GetStrokeBounds(), -this.GetPadding());
            if ((this.GetShape().GetLayoutOptions().IsEnabled() 
                        && IsVerticalAngle(this.GetShape().GetTransformInfo().GetRotation()))) {
                double halfWidth = (bounds.GetWidth() / 2);
                double centerX = (bounds.GetX() + halfWidth);
                double halfHeight = (bounds.GetHeight() / 2);
                double centerY = (bounds.GetY() + halfHeight);
                double left = (centerX - halfHeight);
                double top = (centerY - halfWidth);
                bounds = new PreciseRect(left, top, bounds.GetHeight(), bounds.GetWidth());
            }
            this.cachedBounds = new PreciseRect?(bounds);
        }
        return this.cachedBounds.Value;
    }
    
    /// <summary>
    /// Built once from the shape's bounds, angle, flips and alignment, then reused until
    /// InvalidateCache clears it.
    /// </summary>
    private System.Numerics.Matrix3x2 GetRotationTransform() {
        if ((this.cachedTransform.HasValue == false)) {
            this.cachedTransform = new System.Nullable<System.Numerics.Matrix3x2>(FloatingObject.ComputeRotation(this.Bounds(), this.RotationAngle(), this.FlipHorizontal(), this.FlipVertical(), this.HorizontalAlignment(), this.VerticalAlignment()));
        }
        return this.cachedTransform.Value;
    }
    
    private DoubleSize GetLayoutSize() {
        return this.GetLayoutBounds().GetSize();
    }
    
    /// <summary>
    /// Works in the opposite direction to GetLayoutBounds for an unrotated shape. The requested
    /// content size is grown by the padding and half the stroke width before it becomes the
    /// geometry size. The caches are then dropped so that later reads see the new size.
    /// </summary>
    private void SetLayoutSize(DoubleSize size) {
        this.GetGeometry().SetSize(PreciseRect.Inflate(PreciseRect.Inflate(new PreciseRect(size), this.GetPadding()), (this.GetStrokeWidth() / 2)).GetSize());
        this.InvalidateCache();
    }
    
    /// <summary>
    /// GetContentSize and GetContentExtent differ only in the flag passed to MeasureHeight; both
    /// read segments, so they reflect the last arrangement.
    /// </summary>
    private DoubleSize GetContentSize() {
        return new DoubleSize(RenderedItem.MeasureWidth(this.segments), RenderedItem.MeasureHeight(this.segments, false));
    }
    
    private DoubleSize GetContentExtent() {
        return new DoubleSize(RenderedItem.MeasureWidth(this.segments), RenderedItem.MeasureHeight(this.segments, true));
    }
    
    private bool HasNoSegments() {
        return ((this.segments == null) 
                    || (this.segments.Length == 0));
    }
    
    [System.Runtime.CompilerServices.SpecialName()]
    protected override PreciseRect GetContentBounds() {
        PreciseRect bounds = this.Bounds();
        PreciseRect layoutBounds = this.GetLayoutBounds();
        return new PreciseRect((layoutBounds.GetLeft() - bounds.GetLeft()), (layoutBounds.GetTop() - bounds.GetTop()), layoutBounds.GetWidth(), layoutBounds.GetHeight());
    }
    
    [System.Runtime.CompilerServices.SpecialName()]
    protected override System.Nullable<EdgeThickness> GetScaleOverride() {
        System.Nullable<PathContext> offset = this.GetShape().GetLayoutOptions().GetOffset();
        if ((offset.HasValue == false)) {
            return default(System.Nullable<EdgeThickness>);
        }
        return new System.Nullable<EdgeThickness>(((EdgeThickness)(offset.GetValueOrDefault())));
    }
    
    /// <summary>
    /// Applies the same shrink as GetLayoutBounds, but starts from the geometry's inner bounds for
    /// the given area and never swaps axes.
    /// </summary>
    private PreciseRect GetAvailableBounds(PreciseRect area) {
        return PreciseRect.Inflate(PreciseRect.Inflate(this.GetGeometry().GetInnerBounds(area), (-this.GetStrokeWidth() / 2)), -this.GetPadding());
    }
    
    /// <summary>
    /// Runs in stages. It sets up columns from the parent if needed, then picks a width (either the
    /// fixed minimum or a measured width). It arranges the elements into segments and grows or
    /// shrinks the shape to fit the result. Finally it reports the new height. Widths here are in a
    /// horizontal frame, because vertical layouts are swapped first.
    /// </summary>
    protected override void ArrangeSegments(LayoutBudget budget, NameTable3 names, RenderedItem previous, PreciseRect area, bool unlimitedWidth) {
        PageLayoutOptions options = this.GetShape().GetLayoutOptions();
        LayoutEngine engine = new LayoutEngine(names, budget, null, false);
        TextBoxShape parent = (this.GetParent() as TextBoxShape);
        // A parent text box with a scale factor above 1 splits its width into that many columns.
        // For example, width 300, 3 columns and spacing 15 give (300 - 2 * 15) / 3 = 90 per
        // column, and each column takes the parent's full height.
        if (((parent != null) 
                    && (parent.GetLayoutOptions().GetScaleFactor() > 1))) {
            ClusterBarRenderer.ClusterCellLayout cellLayout = new ClusterBarRenderer.ClusterCellLayout();
            int columnCount = parent.GetLayoutOptions().GetScaleFactor();
            cellLayout.columnSpacing = parent.GetLayoutOptions().GetRatio();
            DoubleSize parentSize = parent.GetSize();
            cellLayout.columnWidth = ((parentSize.GetWidth() - ((columnCount - 1) 
                            * cellLayout.columnSpacing)) 
                        / columnCount);
            ColumnSlot[] columns = System.Linq.Enumerable.ToArray<ColumnSlot>(System.Linq.Enumerable.Select<int, ColumnSlot>(System.Linq.Enumerable.Range(0, columnCount), new System.Func<int, ColumnSlot>(cellLayout.GetCellBounds)));
            engine.columns = columns;
            parentSize = parent.GetSize();
            engine.columnHeight = new System.Nullable<double>(parentSize.GetHeight());
        }
        DoubleSize shapeSize = this.GetShape().GetSize();
        bool isEmpty = shapeSize.IsEmpty();
        // An empty shape uses a fixed 1000 by 1000 size for the limits below instead of its layout
        // size.
        DoubleSize size = (isEmpty ? new DoubleSize(1000, 1000) : this.GetLayoutSize());
        double minimum;
        // For vertical text the minimum is the height, and both size and area are swapped, so the
        // code below always treats the line direction as width.
        if ((options.GetOrigin() == LayoutOrientation.Horizontal)) {
            minimum = size.GetWidth();
        }
        else {
            minimum = size.GetHeight();
            size = new DoubleSize(size.GetHeight(), size.GetWidth());
            area = new PreciseRect(area.GetX(), area.GetY(), area.GetHeight(), area.GetWidth());
        }
        double height = area.GetHeight();
        bool hasFixedSize = this.GetShape().HasFixedSize();
        double width;
        bool overflow;
        // A locked, non-autofit shape with none of the selected, expanded or printable flags takes
        // its layout width as is and skips measuring entirely.
        if (((this.GetShape().IsAutoFit() == false) 
                    && (options.IsLocked() 
                        && ((options.IsSelected() == false) 
                            && ((options.IsExpanded() == false) 
                                && (options.IsPrintable() == false)))))) {
            width = minimum;
        }
        else {
            double availableWidth = area.GetWidth();
            // AutoFit measures against an unbounded width, then restores the area width and caps
            // the result at it; the cap also applies when the content overflowed.
            if (this.GetShape().IsAutoFit()) {
                area.SetWidth(double.MaxValue);
            }
            double measuredHeight;
            engine.Measure(this.GetShape().GetElements(), (unlimitedWidth ? double.MaxValue : area.GetWidth()), area.GetHeight(), null, previous, out measuredHeight, out width, out overflow);
            if (this.GetShape().IsAutoFit()) {
                area.SetWidth(availableWidth);
                if (((width > availableWidth) 
                            || overflow)) {
                    width = availableWidth;
                }
            }
            // Without auto-scaling, a locked shape keeps its minimum width unless it is selected,
            // did not overflow, and measured less than 2 units wider. With minimum 100, a measured
            // 101.5 is kept, while 103 falls back to 100. Unlocked shapes take whichever width is
            // larger.
            if ((options.IsAutoScaled() == false)) {
                if (((options.IsLocked() == false) 
                            || ((overflow == false) 
                                && (options.IsSelected() 
                                    && ((width - minimum) < 2))))) {
                    width = System.Math.Max(width, minimum);
                }
                else {
                    width = minimum;
                }
            }
            else if (((this.GetShape().IsAutoFit() == false) 
                        && (options.IsLocked() && options.IsPrintable() == false))) {
                width = minimum;
            }
            else {
                // In the auto-scaled case, width and height are capped by the available bounds,
                // and that capped size is the one applied below.
                PreciseRect available = this.GetAvailableBounds(area);
                width = System.Math.Min(width, available.GetWidth());
                height = System.Math.Min(height, (isEmpty ? available.GetHeight() : size.GetHeight()));
                size = new DoubleSize(width, height);
            }
            // Printable shapes keep their geometry at this point. Other shapes get the size chosen
            // above, which in the non-auto-scaled branches is still the starting size.
            if ((options.IsPrintable() == false)) {
                this.ApplySize(size);
            }
        }
        // The collector is created once and kept across calls. Inline shapes never get one, so
        // null is passed in its place for them.
        if (((this.floatingObjects == null) 
                    && (this.GetShape().IsInline() == false))) {
            this.floatingObjects = new FloatingObjectCollector(this);
        }
        // Shapes with a fixed size are arranged into both width and height and continue from the
        // previous item; other shapes are arranged by width only.
        if ((this.GetShape().HasFixedSize() == false)) {
            this.segments = engine.Arrange(this.GetShape().GetElements(), width, this.floatingObjects);
        }
        else {
            ElementListAdapter elements = this.GetShape().GetElements();
            DoubleSize arrangeSize = new DoubleSize(width, height);
            RenderedItem start = previous;
            this.segments = engine.Arrange(elements, arrangeSize, start, null, this.floatingObjects);
        }
        // When the shape or its layout state is null, the comparison yields false. Owners are
        // therefore invalidated only when a layout state exists and is invalid.
        if ((this.GetShape()?.GetLayoutState()?.IsValid() == false 
                    && (this.floatingObjects != null))) {
            foreach (FloatingObject floatingObject in this.floatingObjects.GetSegments()) {
                floatingObject.GetOwnerShape()?.GetLayoutState()?.SetValid(false);
            }
        }
        DoubleSize contentSize = this.GetContentSize();
        // Selected or dirty shapes resize to their content. Horizontal layouts keep the width (or
        // the larger of size and content when the size is fixed) and take the content height.
        // Other orientations do the same with the axes exchanged.
        if ((options.IsSelected() || options.IsDirty())) {
            DoubleSize requiredSize;
            if ((options.GetOrigin() == LayoutOrientation.Horizontal)) {
                requiredSize = new DoubleSize((hasFixedSize ? System.Math.Max(size.GetWidth(), contentSize.GetWidth()) : size.GetWidth()), contentSize.GetHeight());
            }
            else {
                requiredSize = new DoubleSize(contentSize.GetWidth(), (hasFixedSize ? System.Math.Max(size.GetHeight(), contentSize.GetHeight()) : size.GetHeight()));
            }
            // Dirty, unbounded, or selected-and-locked shapes take the required size outright.
            // Otherwise the shape only grows in each dimension and never shrinks.
            if (((options.IsDirty() 
                        || ((size.GetWidth() == double.MaxValue) 
                            || (size.GetHeight() == double.MaxValue))) 
                        || (options.IsSelected() && options.IsLocked()))) {
                this.ApplySize(requiredSize);
            }
            else if (((size.GetWidth() < requiredSize.GetWidth()) 
                        || (size.GetHeight() < requiredSize.GetHeight()))) {
                this.ApplySize(new DoubleSize(System.Math.Max(size.GetWidth(), requiredSize.GetWidth()), System.Math.Max(size.GetHeight(), requiredSize.GetHeight())));
            }
        }
        else if ((options.IsReadOnly() && (size.GetHeight() < contentSize.GetHeight()))) {
            // A read-only shape that is too short grows in height only and keeps its width.
            this.ApplySize(new DoubleSize(size.GetWidth(), contentSize.GetHeight()));
        }
        else if (options.IsExpanded()) {
            DoubleSize extent = this.GetContentExtent();
            // Expanded shapes whose content is too tall shrink the text instead. Line spacing is
            // set to 0.2 and fonts are scaled to 0.925, 0.85, 0.775 and so on, rearranging each
            // time without floating objects. This stops once the overflow is at most 2 units or
            // the scale is no longer above 0.25. The loop always runs at least once.
            if ((extent.GetHeight() > size.GetHeight())) {
                this.GetShape().GetElements().SetLineSpacing(0.2);
                this.FitScale = 1;
                do {
                    this.FitScale = (this.FitScale - 0.075);
                    this.GetShape().GetElements().ScaleFonts(this.FitScale);
                    this.segments = engine.Arrange(this.GetShape().GetElements(), width, null);
                    extent = this.GetContentExtent();
                }
                while ((((extent.GetHeight() - size.GetHeight()) > 2) 
                            && (this.FitScale > 0.25)));
            }
        }
        // The callback receives the shape's final bounds height after any resizing above; without
        // a callback the method ends here.
        System.Action<double> heightChanged = this.GetShape().GetHeightChangedCallback();
        if ((heightChanged == null)) {
            return;
        }
        PreciseRect bounds = this.Bounds();
        heightChanged(bounds.GetHeight());
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private void ApplySize(DoubleSize size) {
        PageLayoutOptions options = this.GetShape().GetLayoutOptions();
        if ((options.GetOrigin() == LayoutOrientation.Horizontal)) {
            this.SetLayoutSize(size);
            return;
        }
        this.SetLayoutSize(new DoubleSize(size.GetHeight(), size.GetWidth()));
    }
    
    /// <summary>
    /// Adds 360 once to negative angles, so -90 becomes 270 and counts as vertical. The ranges are
    /// open, so 45, 135, 225 and 315 are not vertical. Angles below -360, or at 360 and above, are
    /// not reduced and fall outside every range.
    /// </summary>
    private static bool IsVerticalAngle(double angle) {
        if ((angle < 0)) {
            angle += 360;
        }
        return (((angle > 45) 
                    && (angle < 135)) 
                    || ((angle > 225) 
                    && (angle < 315)));
    }
    
    /// <summary>
    /// Draws the shape itself first, then the text only if segments exist. Rotation is applied as a
    /// transform only when layout options are disabled; when they are enabled, GetLayoutBounds has
    /// already turned the rectangle. Unless mirrored, the clip is the stroke bounds extended left
    /// by the overhang, so line boxes starting left of zero stay visible.
    /// </summary>
    protected override void Draw(DrawingContext3 context, LayoutBudget budget, NameTable3 names) {
        this.Draw(context, true, true);
        if (this.HasNoSegments()) {
            return;
        }
        PageLayoutOptions options = this.GetShape().GetLayoutOptions();
        double overhang = this.GetLeftOverhang();
        bool transform;
        if ((options.IsEnabled() == false)) {
            transform = (this.GetRotationTransform().IsIdentity == false);
        }
        else {
            transform = false;
        }
        bool clip = (options.IsMirrored() == false);
        // Graphics state is saved only when a transform or clip will change it, and it is restored
        // at the end in the same case.
        bool saveState = (transform || clip);
        if (saveState) {
            context.Push();
        }
        if (transform) {
            context.PrependTransform(this.GetRotationTransform());
        }
        if (clip) {
            PreciseRect clipBounds = this.GetStrokeBounds();
            clipBounds.SetX((clipBounds.GetX() - overhang));
            clipBounds.SetWidth((clipBounds.GetWidth() + overhang));
            context.IntersectClip(clipBounds);
        }
        LayoutEngine engine = new LayoutEngine(names, budget, null, false);
        DrawingContext3 target = context;
        RenderedItem[] items = this.segments;
        DoubleSize contentSize = this.GetContentSize();
        DoubleSize contentExtent = this.GetContentExtent();
        PreciseRect layoutBounds = this.GetLayoutBounds();
        PathContext margins = options.GetCombinedBounds();
        // The left margin is widened by the same overhang that extended the clip.
        double left = (margins.GetLeft() + overhang);
        margins = options.GetCombinedBounds();
        double top = margins.GetTop();
        margins = options.GetCombinedBounds();
        double right = margins.GetRight();
        margins = options.GetCombinedBounds();
        engine.Render(target, items, contentSize, contentExtent, layoutBounds, new System.Nullable<EdgeThickness>(new EdgeThickness(left, top, right, margins.GetBottom())), options.GetPage(), options.GetOrigin(), options.IsExpanded(), options.IsPrintable(), options.IsPrintable() == false, this.floatingObjects);
        if (saveState) {
            context.Pop();
        }
    }
    
    /// <summary>
    /// Returns the largest distance any line's bounding box reaches left of zero, or 0 if none
    /// does; minimum X values of -3 and -1.5 give 3. It iterates segments directly, so callers must
    /// first check HasNoSegments, as Draw does.
    /// </summary>
    private double GetLeftOverhang() {
        double overhang = 0;
        foreach (RenderedItem segment in this.segments) {
            BoundingBoxBase box = segment?.GetLine()?.GetBoundingBox();
            if (((box != null) 
                        && (box.GetMinX() < 0))) {
                overhang = System.Math.Max(overhang, -box.GetMinX());
            }
        }
        return overhang;
    }
    
    private sealed partial class ClusterCellLayout {
        
        public ClusterCellLayout() {
        }
        
        /// <summary>
        /// Ignores index, so every column slot gets the same width and spacing.
        /// </summary>
        internal ColumnSlot GetCellBounds(int index) {
            return new ColumnSlot(this.columnWidth, this.columnSpacing);
        }
    }
}
