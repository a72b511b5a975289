/// <summary>
/// Lays out an element list inside a box through FlowLayouter, which reports into a private
/// LayoutCollector, and then measures or draws the resulting RenderedItem groups. Every Layout
/// overload ends in the seven-argument one. Each Layout or Measure call builds its own collector,
/// so results do not carry over between calls. Draw scales the groups to shrink or stretch into the
/// content box, offsets them for vertical alignment and rotates them for vertical writing modes. It
/// then paints in three passes that share saved brush positions: the source's floating objects, the
/// text groups, and the remaining floating objects.
/// </summary>
internal sealed class LayoutEngine {
    private readonly NameTable3 resources;
    private readonly LayoutBudget budget;
    /// <summary>
    /// Passed to every collector, where it decides whether ResolveDirection asks the layout source
    /// or returns None.
    /// </summary>
    private readonly bool useDirection;
    /// <summary>
    /// When this holds more than one slot, Layout flows content across the columns instead of
    /// continuing from a starting group.
    /// </summary>
    internal ColumnSlot[] columns;
    /// <summary>
    /// Height limit for column layout; null means double.MaxValue.
    /// </summary>
    internal double? maxColumnHeight;
    private readonly IGeometryProcessor layer;
    public LayoutEngine(NameTable3 ccmDisplayPath, LayoutBudget postScriptFont, IGeometryProcessor transformationToFlowRootSourceData, bool xmlDocument = false) {
        resources = ccmDisplayPath;
        budget = postScriptFont;
        layer = transformationToFlowRootSourceData;
        useDirection = xmlDocument;
    }
    public IGeometryProcessor GetLayer() {
        return layer;
    }
    internal LayoutBudget GetRenderer() {
        return budget;
    }
    /// <summary>
    /// Limits only the width. The height is unbounded, and there is no starting group and no float
    /// override; the bounds output is discarded.
    /// </summary>
    public RenderedItem[] Layout(ElementListAdapter pdfPath, double width, IGeometryProcessor transform) {
        return Layout(pdfPath, new DoubleSize(width, double.MaxValue), null, null, transform);
    }
    public RenderedItem[] Layout(ElementListAdapter pdfPath, DoubleSize size, RenderedItem initialShapesGroup, System.Nullable<bool> autoHint, IGeometryProcessor transform) {
        BoundingBoxBase path;
        return Layout(pdfPath, size, initialShapesGroup, autoHint, transform, out path);
    }
    public RenderedItem[] Layout(ElementListAdapter pdfPath, DoubleSize size, RenderedItem initialShapesGroup, System.Nullable<bool> autoHint, IGeometryProcessor transform, out BoundingBoxBase path) {
        return Layout(pdfPath, new Rectangle2(0, 0, size.GetWidth(), size.GetHeight()), initialShapesGroup, autoHint, transform, out path);
    }
    public RenderedItem[] Layout(ElementListAdapter pdfPath, BoundingBoxBase size, RenderedItem initialShapesGroup, System.Nullable<bool> autoHint, IGeometryProcessor transform, out BoundingBoxBase path) {
        return Layout(pdfPath, size, initialShapesGroup, autoHint, true, transform, out path);
    }
    public RenderedItem[] Layout(ElementListAdapter pdfPath, BoundingBoxBase size, RenderedItem initialShapesGroup, System.Nullable<bool> autoHint, bool transformToGlyphSpace, IGeometryProcessor transform, out BoundingBoxBase path) {
        // GetResults returns whatever the layouter last passed to SetResultList, or null if it
        // passed nothing.
        var listener = new LayoutCollector(size, resources, transform, useDirection);
        var mockup = new FlowLayouter(listener, budget, pdfPath, transformToGlyphSpace);
        mockup.floatOverride = autoHint;
        // With two or more columns, the content is split over them up to maxColumnHeight.
        // Otherwise layout continues from initialShapesGroup.
        path = (columns?.Length ?? 0) > 1 ? mockup.LayoutColumns(size, columns, maxColumnHeight ?? double.MaxValue, false) : mockup.LayoutFrom(initialShapesGroup);
        return listener.GetResults();
    }
    /// <summary>
    /// With a group and a non-empty list, the result is true only when the group's bfdh() check
    /// passes and the list's Last is the very object bfdg() returns. Otherwise it is true when the
    /// list is null or empty, and false when the list has items but the group is null.
    /// </summary>
    public static bool MatchesSource(ElementListAdapter textBounds, RenderedItem shapeGroup) {
        if (shapeGroup != null && textBounds != null && textBounds.Count > 0) {
            return shapeGroup.bfdh().__n0cbbd423e7eee9ec37ebc6e1() && object.ReferenceEquals(textBounds.Last, shapeGroup.bfdg());
        } else {
            return textBounds == null || textBounds.Count == 0 || shapeGroup != null;
        }
    }
    public void Measure(ElementListAdapter pdfPath, double size, IGeometryProcessor transform, out double width, out double height, out bool hasPath) {
        Measure(pdfPath, size, double.MaxValue, transform, null, out width, out height, out hasPath);
    }
    public void Measure(ElementListAdapter pdfPath, double width, double height, IGeometryProcessor transform, RenderedItem collectBoundsShapeGroup, out double outputWidth, out double outputHeight, out bool hasPath) {
        var listener = new LayoutCollector(new Rectangle2(0d, 0d, width, height), resources, transform, useDirection);
        var mockup = new FlowLayouter(listener, budget, pdfPath, true);
        mockup.LayoutFrom(collectBoundsShapeGroup);
        // Outputs start at 0 and grow to the largest kwz() and kxb() values of each result group's
        // bfdh(). No groups therefore give 0 × 0.
        outputWidth = outputHeight = 0;
        if (listener.GetResults() != null) {
            foreach (var shapeGroup in listener.GetResults()) {
                var x = shapeGroup.bfdh().kwz();
                var y = shapeGroup.bfdh().kxb();
                if (x > outputWidth) {
                    outputWidth = x;
                }
                if (y > outputHeight) {
                    outputHeight = y;
                }
            }
        }
        // A transform raises both outputs to at least its GetMaxExtent value, the same number for
        // width and height.
        if (transform != null) {
            var decomposed = FxkExtensions.GetMaxExtent(transform);
            outputWidth = System.Math.Max(outputWidth, decomposed);
            outputHeight = System.Math.Max(outputHeight, decomposed);
        }
        hasPath = HasMultipleParts(listener.GetResults());
    }
    /// <summary>
    /// True for two or more groups, or for a single bee group whose ajws().ajju() exceeds 1. Null
    /// or empty input gives false.
    /// </summary>
    private static bool HasMultipleParts(RenderedItem[] resultShapeGroups) {
        if (resultShapeGroups != null && resultShapeGroups.Length > 0) {
            if (resultShapeGroups.Length > 1) {
                return true;
            }
            if (resultShapeGroups[0] is bee group && group.ajws().ajju() > 1) {
                return true;
            }
        }
        return false;
    }
    internal void Draw(DrawingContext3 pdfPage, RenderedItem[] shapes, DoubleSize boundsSize, DoubleSize visualSize, PreciseRect contentRect, System.Nullable<EdgeThickness> clipType, ecz verticalAlignment, TextDirection writingMode, bool shrinkToFit, bool stretchToFit, bool centerHorizontally, IGeometryProcessor source) {
        var fillLocation = default(System.Numerics.Vector2);
        var lineLocation = default(System.Numerics.Vector2);
        // Keeps the content box at least 1 × 1, so scale factors computed from its size never drop
        // to zero.
        if (contentRect.GetWidth() < 1) {
            contentRect.SetWidth(1);
        }
        if (contentRect.GetHeight() < 1) {
            contentRect.SetHeight(1);
        }
        double scaleX = 1;
        double scaleY = 1;
        // Shrink uses one uniform factor from FitToSize, which never enlarges. Stretch scales each
        // axis on its own to fill the box. Any writing mode other than LeftToRight swaps the axes
        // used.
        if (shrinkToFit) {
            visualSize = FitToSize(visualSize, contentRect.GetSize(), writingMode != TextDirection.LeftToRight, out scaleY);
            scaleX = scaleY;
        } else if (stretchToFit) {
            GetScale(visualSize, contentRect.GetSize(), out scaleX, out scaleY);
        }
        // Stretched content already fills the box, so it gets no alignment offset.
        double offset = stretchToFit ? 0 : GetVerticalOffset(boundsSize.GetHeight(), contentRect.GetSize(), verticalAlignment, writingMode != TextDirection.LeftToRight);
        var translation = GetOrigin(contentRect, offset, writingMode, visualSize, out var rotation);
        // First pass, only for a closed source, and without the clip. It shifts the fill and line
        // brush rectangles by the drawing offset and saves their old locations for the third pass.
        // It also stores each segment's unshifted location through SetOffset, then shifts it
        // unless jit().yna().ahsx() is true.
        if (source != null && source.IsClosed()) {
            DrawTransformed(pdfPage, visualSize, contentRect, null, stretchToFit, centerHorizontally, scaleX, scaleY, rotation, translation, (x, y) => {
                var fillRect = source.GetFillBrush();
                fillLocation = fillRect.GetLocation();
                var point = fillLocation;
                MatrixExtensions.Offset(ref point, x, y);
                source.SetFillBrush(new PreciseRect(point, fillRect.GetSize()));
                var lineRect = source.__n8c526edff365a6ed35d99fa7();
                lineLocation = lineRect.GetLocation();
                point = lineLocation;
                MatrixExtensions.Offset(ref point, x, y);
                source.SetLineBrush(new PreciseRect(point, lineRect.GetSize()));
                foreach (FloatingObject item in source.GetSegments()) {
                    point = item.Location();
                    item.SetOffset(point);
                    if (!item.jit().yna().ahsx()) {
                        MatrixExtensions.Offset(ref point, x, y);
                        item.jjr(point);
                    }
                }
                // The filter returns true for any object that is not IsNone and for any object
                // outside a closed layer's segments. An object inside those segments gets false;
                // unless the page's __ne2a66a2492aaea404a6d77a6 is true, the object is moved back
                // to its saved Offset, which is then cleared.
                FxkExtensions.ExecuteSorted(source, pdfPage, budget, resources, false, floating => {
                    if (!floating.IsNone()) {
                        return true;
                    }
                    if (GetLayer() != null && GetLayer().IsClosed() && GetLayer().GetSegments().Contains(floating)) {
                        if (!pdfPage.__ne2a66a2492aaea404a6d77a6()) {
                            floating.jjr(floating.Offset().Value);
                            floating.SetOffset(null);
                        }
                        return false;
                    }
                    return true;
                }, null);
            });
        }
        if (shapes != null) {
            // Second pass: draws the text groups through dyn.anua, clipped when clipType is set.
            DrawTransformed(pdfPage, visualSize, contentRect, clipType, stretchToFit, centerHorizontally, scaleX, scaleY, rotation, translation, (x, y) => dyn.anua(pdfPage, shapes, x, y, budget, resources, source, GetLayer()));
        }
        if (source != null && source.IsClosed()) {
            // Third pass. When a layer exists, each segment in front-of-text mode is marked as in
            // a cell and added to the layer's segments. ExecuteSorted then keeps objects not in
            // front of text, or all of them when there is no layer. Finally the brush rectangles
            // return to the locations the first pass saved; that pass ran under the same
            // condition.
            DrawTransformed(pdfPage, visualSize, contentRect, clipType, stretchToFit, centerHorizontally, scaleX, scaleY, rotation, translation, (x, y) => {
                if (GetLayer() != null) {
                    foreach (FloatingObject sh in source.GetSegments()) {
                        if (sh.IsInFrontOfTextMode()) {
                            sh.SetInCell(true);
                            GetLayer().GetSegments().Add(sh);
                        }
                    }
                }
                FxkExtensions.ExecuteSorted(source, pdfPage, budget, resources, true, floating => !floating.IsInFrontOfTextMode() || GetLayer() == null, null);
                source.SetFillBrush(new PreciseRect(fillLocation, source.GetFillBrush().GetSize()));
                source.SetLineBrush(new PreciseRect(lineLocation, source.__n8c526edff365a6ed35d99fa7().GetSize()));
            });
        }
    }
    /// <summary>
    /// Draw passes the scaled visual size as boundsSize and the stretch flag as autoFitText. With
    /// stretching, any factor other than 1 counts as scaling; without it, only a vertical factor
    /// below 1 does. A graphics state is pushed and popped only when a clip, rotation or scaling
    /// applies.
    /// </summary>
    private static void DrawTransformed(DrawingContext3 pdfPage, DoubleSize boundsSize, PreciseRect contentRect, System.Nullable<EdgeThickness> clipType, bool autoFitText, bool fitTextHorizontallyInRawTextLine, double scaleX, double scaleY, double rotation, System.Numerics.Vector2 translation, System.Action<double, double> action) {
        bool clip = clipType.HasValue;
        bool rotate = rotation != 0;
        bool wrap = autoFitText ? scaleX != 1 || scaleY != 1 : scaleY < 1;
        bool transform = clip || rotate || wrap;
        if (transform) {
            pdfPage.Push();
        }
        if (clip) {
            pdfPage.IntersectClip(PreciseRect.Inflate(contentRect, clipType.Value));
        }
        // Rotation or scaling folds the translation into the page transform and calls the action
        // with (0, 0). Otherwise no transform is set, and the action receives the translation as
        // plain offsets.
        if (rotate || wrap) {
            if (translation.X != 0 || translation.Y != 0) {
                pdfPage.PrependTransform(System.Numerics.Matrix3x2.CreateTranslation(translation.X, translation.Y));
            }
            if (rotate) {
                pdfPage.PrependTransform(GeometryHelpers.CreateRotation(rotation, 0, 0));
            }
            if (wrap) {
                if (fitTextHorizontallyInRawTextLine) {
                    // Centers by half the spare width: a 100-wide box and 80-wide content shift by
                    // 10.
                    pdfPage.PrependTransform(GeometryHelpers.CreateTranslation((contentRect.GetWidth() - boundsSize.GetWidth()) / 2, 0));
                }
                pdfPage.PrependTransform(GeometryHelpers.CreateScale(scaleX, scaleY));
            }
            action(0, 0);
        } else {
            action(translation.X, translation.Y);
        }
        if (transform) {
            pdfPage.Pop();
        }
    }
    /// <summary>
    /// Takes the smaller of the two box-to-content ratios, capped at 1, and scales the content size
    /// by it. For example, content of 200 × 100 in a 100 × 100 box gives ratios 0.5 and 1, so the
    /// result is 100 × 50. When rotated, box width is compared with content height and box height
    /// with content width.
    /// </summary>
    private static DoubleSize FitToSize(DoubleSize contentSize, DoubleSize visualSize, bool isYAxisRotated, out double smallerScale) {
        double scaleX = visualSize.GetWidth() / (isYAxisRotated ? contentSize.GetHeight() : contentSize.GetWidth());
        double scaleY = visualSize.GetHeight() / (isYAxisRotated ? contentSize.GetWidth() : contentSize.GetHeight());
        if (scaleX >= 1 && scaleY >= 1) {
            smallerScale = 1;
        } else if (scaleX < scaleY) {
            smallerScale = scaleX;
        } else if (scaleY < scaleX) {
            smallerScale = scaleY;
        } else {
            smallerScale = scaleX;
        }
        return new DoubleSize(contentSize.GetWidth() * smallerScale, contentSize.GetHeight() * smallerScale);
    }
    private static void GetScale(DoubleSize contentSize, DoubleSize visualSize, out double scaleX, out double scaleY) {
        scaleX = visualSize.GetWidth() / contentSize.GetWidth();
        scaleY = visualSize.GetHeight() / contentSize.GetHeight();
    }
    /// <summary>
    /// Space left over along the flow's height is given to Bottom whole and to Center halved; Top
    /// and overflowing content get 0. For example, a 100-high box with 60 of content gives 40 for
    /// Bottom and 20 for Center. Other alignments throw.
    /// </summary>
    private static double GetVerticalOffset(double contentBoundsSize, DoubleSize contentRectSize, ecz verticalAlignment, bool isYAxisRotated) {
        if (verticalAlignment == ecz.Top) {
            return 0;
        }
        var diff = (isYAxisRotated ? contentRectSize.GetWidth() : contentRectSize.GetHeight()) - contentBoundsSize;
        if (diff <= 0) {
            return 0;
        }
        if (verticalAlignment == ecz.Bottom) {
            return diff;
        }
        if (verticalAlignment == ecz.Center) {
            return diff / 2;
        }
        throw new System.NotSupportedException(ResourceStrings.ResolveString(1898334360));
    }
    /// <summary>
    /// LeftToRight starts at the top-left corner, moved down by the offset, with no rotation.
    /// TopToBottom modes rotate 90 degrees from the right edge, moved left by the offset.
    /// TopToBottomEastAsianLeft rotates 90 degrees from the left edge plus the visual height and
    /// offset. BottomToTop rotates 270 degrees from the bottom-left corner, moved right by the
    /// offset. Other modes throw.
    /// </summary>
    private static System.Numerics.Vector2 GetOrigin(PreciseRect contentRect, double offset, TextDirection writingMode, DoubleSize visualSize, out double rotation) {
        switch (writingMode) {
        case TextDirection.LeftToRight:
            rotation = 0;
            return GeometryHelpers.CreateVector(contentRect.GetX(), contentRect.GetY() + offset);
        case TextDirection.TopToBottom:
        case TextDirection.TopToBottomEastAsian:
            rotation = 90;
            return GeometryHelpers.CreateVector(contentRect.GetX() + contentRect.GetWidth() - offset, contentRect.GetY());
        case TextDirection.TopToBottomEastAsianLeft:
            rotation = 90;
            return GeometryHelpers.CreateVector(contentRect.GetX() + visualSize.GetHeight() + offset, contentRect.GetY());
        case TextDirection.BottomToTop:
            rotation = 270;
            return GeometryHelpers.CreateVector(contentRect.GetX() + offset, contentRect.GetY() + contentRect.GetHeight());
        default:
            throw new System.NotSupportedException(ResourceStrings.ResolveString(1898334384));
        }
    }
    /// <summary>
    /// Context handed to FlowLayouter: it supplies the bounds, resources, layer source and
    /// direction flag, and stores the result groups the layouter reports.
    /// </summary>
    private sealed class LayoutCollector : IPageLayoutContext {
        private BoundingBoxBase bounds;
        private RenderedItem[] results;
        private readonly NameTable3 resources;
        private readonly IGeometryProcessor layerSource;
        private readonly bool useDirection;
        public LayoutCollector(BoundingBoxBase size, NameTable3 displayPath, IGeometryProcessor transform, bool xmlDocument) {
            bounds = size;
            useDirection = xmlDocument;
            resources = displayPath;
            layerSource = transform;
        }
        public RenderedItem[] GetResults() {
            return results;
        }
        private void SetResults(RenderedItem[] value) {
            results = value;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public NameTable3 GetResources() {
            return resources;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public IGeometryProcessor GetLayerSource() {
            return layerSource;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public bool GetUseDirection() {
            return useDirection;
        }
        /// <summary>
        /// Hands out the bounds once; after this, both this method and GetBounds return null.
        /// </summary>
        public BoundingBoxBase TakeBounds() {
            BoundingBoxBase result = bounds;
            bounds = null;
            return result;
        }
        public BoundingBoxBase GetBounds() {
            return bounds;
        }
        public void SetResultList(System.Collections.Generic.IList<RenderedItem> resultShapeGroups) {
            // Copies the list into an array, so later changes to the list do not reach the
            // results.
            SetResults(System.Linq.Enumerable.ToArray(resultShapeGroups));
        }
        /// <summary>
        /// Without the direction flag every source gets RenderCommands.None; otherwise the source's
        /// qjq() decides.
        /// </summary>
        public RenderCommands ResolveDirection(LayoutSource path) {
            if (!GetUseDirection()) {
                return RenderCommands.None;
            }
            return path.qjq();
        }
    }
}
