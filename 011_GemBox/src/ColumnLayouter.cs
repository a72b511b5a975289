/*
 * Lays out an item list into box elements and draws them into a render target. Every Layout and
 * Measure overload ends in one PaginationEngine run, which reports its elements back through a
 * private LayoutCollector that the caller then reads. When runs holds more than one column spec,
 * the engine lays out columns instead of a single flow. Render fits or stretches those elements
 * into the given bounds and works out an origin and rotation from the text direction. It then
 * draws in up to three passes: annotations before the lines, the lines themselves, and annotations
 * after. Besides the constructor arguments, only runs and maxExtent carry state between calls, and
 * callers set them before Layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

internal sealed class ColumnLayouter
{
    private readonly Geometry3 geometry;
    private readonly ContentSource contentSource;
    /// <summary>
    /// Handed to each LayoutCollector; when false, ResolveRange reports BreakKind2.None instead of
    /// asking the state.
    /// </summary>
    private readonly bool resolveBreaks;
    /// <summary>
    /// Column specs. Layout calls LayoutColumns only when this holds more than one entry, so null
    /// or a single entry gives a plain single flow.
    /// </summary>
    internal ColumnSpec[] runs;
    /// <summary>
    /// Extent limit for column layout; null is passed on as double.MaxValue.
    /// </summary>
    internal double? maxExtent;
    /// <summary>
    /// Collection that Render fills with shapes whose qfb() is true, and against which the first
    /// annotation pass checks candidates.
    /// </summary>
    private readonly AnnotationCollection target;

    public ColumnLayouter(Geometry3 geometry, ContentSource contentSource, AnnotationCollection target, bool resolveBreaks = false)
    {
        this.geometry = geometry;
        this.contentSource = contentSource;
        this.target = target;
        this.resolveBreaks = resolveBreaks;
    }

    public AnnotationCollection GetTarget()
    {
        return target;
    }

    internal ContentSource GetMetrics()
    {
        return contentSource;
    }

    /// <summary>
    /// Width-only overload: height becomes double.MaxValue, there is no start element, and
    /// allowSplit is left null.
    /// </summary>
    public BoxElement[] Layout(ItemList3 items, double width, AnnotationCollection annotations)
    {
        return Layout(items, new PageSize(width, double.MaxValue), null, default(bool?), annotations);
    }

    public BoxElement[] Layout(ItemList3 items, PageSize size, BoxElement start, bool? allowSplit, AnnotationCollection annotations)
    {
        return Layout(items, size, start, allowSplit, annotations, out _);
    }

    /// <summary>
    /// Turns the page size into bounds at (0, 0) whose other two values come from size.arej() and
    /// size.arel().
    /// </summary>
    public BoxElement[] Layout(ItemList3 items, PageSize size, BoxElement start, bool? allowSplit, AnnotationCollection annotations, out Anchor next)
    {
        return Layout(items, new Bounds2(0.0, 0.0, size.arej(), size.arel()), start, allowSplit, annotations, out next);
    }

    /// <summary>
    /// Wrapping defaults to true here.
    /// </summary>
    public BoxElement[] Layout(ItemList3 items, Anchor anchor, BoxElement start, bool? allowSplit, AnnotationCollection annotations, out Anchor next)
    {
        return Layout(items, anchor, start, allowSplit, true, annotations, out next);
    }

    /// <summary>
    /// A fresh collector and engine are built on each call, so nothing from a previous layout
    /// carries over except runs and maxExtent.
    /// </summary>
    public BoxElement[] Layout(ItemList3 items, Anchor anchor, BoxElement start, bool? allowSplit, bool wrap, AnnotationCollection annotations, out Anchor next)
    {
        LayoutCollector collector = new LayoutCollector(anchor, geometry, annotations, resolveBreaks);
        // allowSplit reaches the engine unchanged, null included.
        PaginationEngine engine = new PaginationEngine(collector, contentSource, items, wrap) { assg = allowSplit };
        if (runs != null && runs.Length > 1)
        {
            next = engine.LayoutColumns(anchor, runs, maxExtent ?? double.MaxValue, false);
        }
        else
        {
            next = engine.LayoutItems(start);
        }
        // The collector holds results only once the engine has called SetFonts on it; until then
        // this is null.
        return collector.GetResults();
    }

    /// <summary>
    /// Returns true when both arguments hold something, the element's render-info check passes and
    /// its layout info is the very object held in items.cfnh; a failed check there gives false.
    /// </summary>
    public static bool IsSameRun(ItemList3 items, BoxElement element)
    {
        if (element != null && items != null && items.Count > 0)
        {
            if (element.GetRenderInfo().__n41b5c1135525db3ddd12ddb8() && ReferenceEquals(items.cfnh, element.GetLayoutInfo()))
            {
                return true;
            }

            return false;
        }
        // Reached only when element is null or items is null or empty. Empty or null items give
        // true whatever element is, while two items and a null element give false.
        return items == null || items.Count == 0 || element != null;
    }

    /// <summary>
    /// Unbounded-height overload with no start element.
    /// </summary>
    public void Measure(ItemList3 items, double width, AnnotationCollection annotations, out double maxWidth, out double maxHeight, out bool multiLine)
    {
        Measure(items, width, double.MaxValue, annotations, null, out maxWidth, out maxHeight, out multiLine);
    }

    /// <summary>
    /// Lays out at the given width and height and reports the largest avlp() and avlr() found
    /// across the elements, not their sum; elements with avlr() of 30 and 40 give maxHeight 40.
    /// </summary>
    public void Measure(ItemList3 items, double width, double height, AnnotationCollection annotations, BoxElement start, out double maxWidth, out double maxHeight, out bool multiLine)
    {
        LayoutCollector collector = new LayoutCollector(new Bounds2(0.0, 0.0, width, height), geometry, annotations, resolveBreaks);
        new PaginationEngine(collector, contentSource, items, true).LayoutItems(start);
        // Both maxima start at zero, so a layout with no results reports 0 unless annotations
        // raise it.
        maxWidth = maxHeight = 0.0;
        if (collector.GetResults() != null)
        {
            foreach (BoxElement element in collector.GetResults())
            {
                double elementWidth = element.GetRenderInfo().avlp();
                double elementHeight = element.GetRenderInfo().avlr();
                if (elementWidth > maxWidth) maxWidth = elementWidth;
                if (elementHeight > maxHeight) maxHeight = elementHeight;
            }
        }
        if (annotations != null)
        {
            // One annotation extent from GeometryOps.bout raises both the width maximum and the
            // height maximum.
            double extent = GeometryOps.bout(annotations);
            maxWidth = Math.Max(maxWidth, extent);
            maxHeight = Math.Max(maxHeight, extent);
        }
        multiLine = HasMultipleLines(collector.GetResults());
    }

    /// <summary>
    /// True for two or more elements, or for a single WrappedLine whose arrs().lsa() exceeds 1.
    /// Null, empty, or a single element of another type gives false.
    /// </summary>
    private static bool HasMultipleLines(BoxElement[] elements)
    {
        if (elements != null && elements.Length != 0)
        {
            if (elements.Length > 1) return true;
            WrappedLine first = elements[0] as WrappedLine;
            if (first != null && first.arrs().lsa() > 1) return true;
        }
        return false;
    }

    /// <summary>
    /// shrink wins when both shrink and stretch are set. shrink scales both axes by the one FitSize
    /// factor, while stretch scales each axis on its own, and under stretch the vertical alignment
    /// offset is skipped.
    /// </summary>
    internal void Render(RenderTarget renderTarget, BoxElement[] lines, PageSize contentSize, PageSize size, Bounds3 bounds, Padding? clip, VerticalAlignment2 alignment, Brush4 direction, bool shrink, bool stretch, bool center, AnnotationCollection annotations)
    {
        Vector2 savedTopLeft = default(Vector2);
        Vector2 savedBottomRight = default(Vector2);

        // Raises each of the two bounds values read by caks() and caku() to at least 1 before they
        // feed the origin and the centring shift.
        if (bounds.caks() < 1.0) bounds.cakt(1.0);
        if (bounds.caku() < 1.0) bounds.cakv(1.0);

        double scaleX = 1, scaleY = 1;
        if (shrink)
        {
            // A non-zero direction makes FitSize compare against the swapped dimensions.
            size = FitSize(size, bounds.cala(), (int)direction != 0, out scaleY);
            scaleX = scaleY;
        }
        else if (stretch)
        {
            ComputeStretch(size, bounds.cala(), out scaleX, out scaleY);
        }

        double offset = stretch ? 0.0 : ComputeVerticalOffset(contentSize.arel(), bounds.cala(), alignment, (int)direction != 0);
        // ComputeOrigin also yields the rotation angle that RenderPass applies.
        Vector2 origin = ComputeOrigin(bounds, offset, direction, size, out double angle);

        // First annotation pass. It saves the positions of the two anchoring bounds in
        // savedTopLeft and savedBottomRight and moves both by (x, y); the third pass writes these
        // positions back. It also copies each shape's qfl() point into qel, and moves the shape by
        // (x, y) unless its qeo().bkoa().arks() check holds.
        if (annotations != null && annotations.__n2a7ec75f0d2892b720b9250f())
        {
            RenderPass(renderTarget, size, bounds, null, stretch, center, scaleX, scaleY, angle, origin, (x, y) => {
                Bounds3 topLeftBounds = annotations.__n427a18177ebdcb635194f979();
                savedTopLeft = topLeftBounds.caky();
                Vector2 point = savedTopLeft;
                MatrixHelper.bvkb(ref point, x, y);
                annotations.__n4f17131f1ce96dfd0b771ef6(new Bounds3(point, topLeftBounds.cala()));
                Bounds3 bottomRightBounds = annotations.__n6d546b8a87f7321d70894da6();
                savedBottomRight = bottomRightBounds.caky();
                point = savedBottomRight;
                MatrixHelper.bvkb(ref point, x, y);
                annotations.__nd01b9e693690e6c45d8a1897(new Bounds3(point, bottomRightBounds.cala()));
                annotations.__nef1245e471092821726c76ab();
                foreach (Annotation4 shape in annotations.__nef1245e471092821726c76ab())
                {
                    point = shape.qfl();
                    shape.qel(point);
                    if (!shape.qeo().bkoa().arks())
                    {
                        MatrixHelper.bvkb(ref point, x, y);
                        shape.qfm(point);
                    }
                }
                // The predicate is true for shapes whose qfa() is false and for shapes not already
                // in the target. For a shape already in the target it is false, and when the
                // render target's check fails, that shape's qek() value is first moved back
                // through qfm and qel is cleared.
                GeometryOps.bous(annotations, renderTarget, contentSource, geometry, false, candidate => {
                    if (!candidate.qfa()) return true;
                    if (GetTarget() != null && GetTarget().__n2a7ec75f0d2892b720b9250f() && GetTarget().__nef1245e471092821726c76ab().Contains(candidate))
                    {
                        if (!renderTarget.__nc96a6a0cb407ef088ccaf5ef())
                        {
                            candidate.qfm(candidate.qek().Value);
                            candidate.qel(null);
                        }
                        return false;
                    }
                    return true;
                }, null);
            });
        }
        // Second pass draws the lines through ClipRenderer with the same clip and transform; it
        // runs whether or not annotations are present.
        if (lines != null)
        {
            RenderPass(renderTarget, size, bounds, clip, stretch, center, scaleX, scaleY, angle, origin, (x, y) =>
            {
                ClipRenderer.qkv(renderTarget, lines, x, y, contentSource, geometry, annotations, GetTarget());
            });
        }
        // Third pass, under the same condition as the first. Shapes whose qfb() is true are marked
        // with qej(true) and added to the target. Then bous runs with a predicate that is true for
        // shapes whose qfb() is false, or for every shape when there is no target.
        if (annotations != null && annotations.__n2a7ec75f0d2892b720b9250f())
        {
            RenderPass(renderTarget, size, bounds, clip, stretch, center, scaleX, scaleY, angle, origin, (x, y) =>
            {
                if (GetTarget() != null)
                {
                    foreach (Annotation4 shape in annotations.__nef1245e471092821726c76ab())
                    {
                        if (shape.qfb())
                        {
                            shape.qej(true);
                            GetTarget().__nef1245e471092821726c76ab().Add(shape);
                        }
                    }
                }
                GeometryOps.bous(annotations, renderTarget, contentSource, geometry, true, candidate => !candidate.qfb() || GetTarget() == null, null);
                // Only the saved positions are put back; the sizes are taken from the current
                // values.
                annotations.__n4f17131f1ce96dfd0b771ef6(new Bounds3(savedTopLeft, annotations.__n427a18177ebdcb635194f979().cala()));
                annotations.__nd01b9e693690e6c45d8a1897(new Bounds3(savedBottomRight, annotations.__n6d546b8a87f7321d70894da6().cala()));
            });
        }
    }

    /// <summary>
    /// Runs draw once, pushing render state only when a clip, rotation or scale is needed and
    /// popping it afterwards, so each pass leaves the target's state as it found it.
    /// </summary>
    private static void RenderPass(RenderTarget renderTarget, PageSize size, Bounds3 bounds, Padding? clip, bool stretch, bool center, double scaleX, double scaleY, double angle, Vector2 origin, Action<double, double> draw)
    {
        bool hasClip = clip.HasValue;
        bool rotated = angle != 0.0;
        // Under stretch any scale other than 1 counts; otherwise only a scaleY below 1 does, which
        // fits FitSize never returning more than 1.
        bool scaled = stretch ? scaleX != 1.0 || scaleY != 1.0 : scaleY < 1.0;
        bool transformed = hasClip || rotated || scaled;

        if (transformed)
        {
            renderTarget.Push();
        }

        if (hasClip)
        {
            renderTarget.IntersectClip(Bounds3.calv(bounds, clip.Value));
        }

        if (rotated || scaled)
        {
            // A zero origin needs no translation.
            if (origin.X != 0.0f || origin.Y != 0.0f)
            {
                renderTarget.PrependTransform(Matrix3x2.CreateTranslation(origin.X, origin.Y));
            }

            if (rotated)
            {
                renderTarget.PrependTransform(Matrix3x2Factory.avnj(angle, 0.0, 0.0));
            }
            if (scaled)
            {
                if (center)
                {
                    // Centring shifts by half the unused width: bounds 200 wide and a fitted size
                    // 150 wide give 25.
                    renderTarget.PrependTransform(Matrix3x2Factory.avnl((bounds.caks() - size.arej()) / 2.0, 0.0));
                }
                renderTarget.PrependTransform(Matrix3x2Factory.avnk(scaleX, scaleY));
            }
            // With the origin folded into the transform, drawing starts at (0, 0); without a
            // transform, the origin goes to draw as plain offsets.
            draw(0.0, 0.0);
        }
        else
        {
            draw(origin.X, origin.Y);
        }

        if (transformed)
        {
            renderTarget.Pop();
        }
    }

    /// <summary>
    /// Scales the size by the smaller of the two available-to-size ratios, capped at 1 so it never
    /// enlarges; with vertical set, each ratio divides by the other dimension. For example,
    /// available 100×50 and size 200×50 (arej×arel), not vertical, give ratios 0.5 and 1, so the
    /// scale is 0.5 and the result is 100×25.
    /// </summary>
    private static PageSize FitSize(PageSize size, PageSize available, bool vertical, out double scale)
    {
        double num1 = available.arej() / (vertical ? size.arel() : size.arej());
        double num2 = available.arel() / (vertical ? size.arej() : size.arel());
        if (num1 >= 1.0 && num2 >= 1.0)
        {
            scale = 1.0;
        }
        else if (num1 < num2)
        {
            scale = num1;
        }
        else if (num2 < num1)
        {
            scale = num2;
        }
        else
        {
            // Equal ratios take num1.
            scale = num1;
        }
        return new PageSize(size.arej() * scale, size.arel() * scale);
    }

    /// <summary>
    /// Independent per-axis ratios, which may be above or below 1, so stretching can enlarge as
    /// well as shrink.
    /// </summary>
    private static void ComputeStretch(PageSize size, PageSize available, out double scaleX, out double scaleY)
    {
        scaleX = available.arej() / size.arej();
        scaleY = available.arel() / size.arel();
    }

    /// <summary>
    /// Enum value 0 gives no shift, Bottom gives the whole free extent and Center gives half of it:
    /// free extent 100 and content 40 give 60 or 30. Any other alignment throws. With vertical set,
    /// the free extent is read from arej() instead of arel().
    /// </summary>
    private static double ComputeVerticalOffset(double contentHeight, PageSize available, VerticalAlignment2 alignment, bool vertical)
    {
        if ((int)alignment == 0)
        {
            return 0.0;
        }
        double num = (vertical ? available.arej() : available.arel()) - contentHeight;
        if (alignment == VerticalAlignment2.Bottom)
        {
            return num;
        }
        if (alignment == VerticalAlignment2.Center)
        {
            return num / 2.0;
        }
        throw new NotSupportedException(StringTable.bvwc(-1060876608));
    }

    /// <summary>
    /// LeftToRight gives angle 0 and origin (cako, cakq + offset). TopToBottom and
    /// TopToBottomEastAsian give 90, with x starting at cako + caks and the offset subtracted, so
    /// cako 10, caks 100 and offset 20 give x 90. TopToBottomEastAsianLeft gives 90 with x = cako +
    /// size.arel() + offset. BottomToTop gives 270 and origin (cako + offset, cakq + caku). Any
    /// other value throws NotSupportedException.
    /// </summary>
    private static Vector2 ComputeOrigin(Bounds3 bounds, double offset, Brush4 direction, PageSize size, out double angle)
    {
        switch (direction)
        {
            case Brush4.LeftToRight:
                angle = 0.0;
                return Matrix3x2Factory.avnt(bounds.cako(), bounds.cakq() + offset);
            case Brush4.TopToBottom:
            case Brush4.TopToBottomEastAsian:
                angle = 90.0;
                return Matrix3x2Factory.avnt(bounds.cako() + bounds.caks() - offset, bounds.cakq());
            case Brush4.TopToBottomEastAsianLeft:
                angle = 90.0;
                return Matrix3x2Factory.avnt(bounds.cako() + size.arel() + offset, bounds.cakq());
            case Brush4.BottomToTop:
                angle = 270.0;
                return Matrix3x2Factory.avnt(bounds.cako() + offset, bounds.cakq() + bounds.caku());
            default:
                throw new NotSupportedException(StringTable.bvwc(-1060876744));
        }
    }

    /// <summary>
    /// Supplies the starting anchor to the engine and receives its output; each instance serves one
    /// layout run.
    /// </summary>
    private sealed class LayoutCollector : IParagraphStore
    {
        private Anchor anchor;
        private BoxElement[] results;
        private readonly Geometry3 geometry;
        private readonly AnnotationCollection numbering;
        private readonly bool resolveBreaks;

        public LayoutCollector(Anchor anchor, Geometry3 geometry, AnnotationCollection numbering, bool resolveBreaks)
        {
            this.anchor = anchor;
            this.resolveBreaks = resolveBreaks;
            this.geometry = geometry;
            this.numbering = numbering;
        }

        public BoxElement[] GetResults()
        {
            return results;
        }

        private void SetResults(BoxElement[] value)
        {
            results = value;
        }

        public Geometry3 __ne1cdbe8c3464c527eb8bc61a()
        {
            return geometry;
        }

        public AnnotationCollection GetNumbering()
        {
            return numbering;
        }

        public bool __nefa1d076b34e684b71feee00()
        {
            return resolveBreaks;
        }

        /// <summary>
        /// Hands the anchor out only once: the field is cleared, so a second call, and any later
        /// GetFooterRange, returns null.
        /// </summary>
        public Anchor GetHeaderRange()
        {
            Anchor result = anchor;
            anchor = null;
            return result;
        }

        public Anchor GetFooterRange()
        {
            return anchor;
        }

        /// <summary>
        /// ToArray copies the list, so later changes to it do not reach the stored results.
        /// </summary>
        public void SetFonts(IList<BoxElement> items)
        {
            SetResults(items.ToArray());
        }

        /// <summary>
        /// With resolveBreaks off, every state resolves to BreakKind2.None; otherwise the state's
        /// own GetEasing value is used.
        /// </summary>
        public BreakKind2 ResolveRange(AnimationState state)
        {
            if (!__nefa1d076b34e684b71feee00())
            {
                return BreakKind2.None;
            }
            return state.GetEasing();
        }
    }
}
