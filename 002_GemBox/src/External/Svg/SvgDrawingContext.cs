/*
 * Turns the base drawing context's calls into an SVG element tree inside a target document.
 * Shapes, glyph runs and images are appended to a current group. The state calls (Push, PushLayer,
 * PrependTransform, the IntersectClip overloads and BeginHyperlink) open nested groups that become
 * current. Pop, PopLayer and EndHyperlink climb back up, collapsing groups that add nothing.
 * Referenced elements such as clip paths, masks and reused images go into a definitions list that
 * the constructor places first in the document, and Close drops or flattens both wrappers at the
 * end. Fill and stroke attributes are worked out by the shared renderer context.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using System.Runtime.CompilerServices;
using External.Svg.FilterEffects;
using External.Svg.Pathing;
using External.Svg.Transforms;

namespace External.Svg
{
    internal class SvgDrawingContext : DrawingContext3
    {
        /// <summary>
        /// Close reads the definitions list from index 0 and the root group from the last index, so
        /// the surface must have no children when this context is constructed.
        /// </summary>
        protected readonly SvgDocument targetSurface;
        protected readonly SvgDrawingRendererContext rendererContext;
        /// <summary>
        /// Shared with the glyph run renderer, so every referenced element produced by this context
        /// ends up in the same definitions list.
        /// </summary>
        private readonly SvgDrawingDefinitionList definitions;
        private readonly SvgGlyphRunRenderer glyphRunRenderer;
        /// <summary>
        /// Group that drawing calls append to. The state calls move it down into a new or merged
        /// group, and the pop methods move it back up to a parent.
        /// </summary>
        private SvgGroup currentGroup;

        public SvgDrawingContext(SvgDocument targetSurface, SvgDrawingRendererContext rendererContext)
        {
            this.targetSurface = targetSurface;
            this.rendererContext = rendererContext;

            // Added before the root group so it sits at index 0, where Close looks for it.
            var svgDefinitionList = new SvgDefinitionList();
            targetSurface.Children.Add(svgDefinitionList);
            this.definitions = new SvgDrawingDefinitionList(svgDefinitionList);
            this.glyphRunRenderer = new SvgGlyphRunRenderer(this.rendererContext, this.definitions, this.FontRenderingEmSize);

            // The root group is the surface's last child and the starting current group; all later
            // drawing goes into it or into groups nested inside it, never directly onto the
            // surface.
            this.targetSurface.Children.Add(this.currentGroup = new SvgGroup { GroupType = SvgGroupType.Root });
        }

        internal SvgDrawingRendererContext RendererContext
        {
            get
            {
                return this.rendererContext;
            }
        }

        /// <inheritdoc cref="DrawingContext3.PageNumber" />
        public override int PageNumber
        {
            get
            {
                // Taken from the renderer context's nesting level; this context keeps no page
                // counter of its own.
                return this.rendererContext.GetNestingLevel();
            }
        }

        /// <inheritdoc cref="DrawingContext3.LineNumber" />
        public override int LineNumber
        {
            get
            {
                return this.rendererContext.GetDepth();
            }

            set
            {
                this.rendererContext.SetDepth(value);
            }
        }

        /// <inheritdoc cref="DrawingContext3.Close" />
        public override void Close()
        {
            // Remove definitions group if it's empty.
            var definitions = (SvgDefinitionList)this.targetSurface.Children[0];
            // Removing the list first does not change which child is last, so the root group
            // lookup below still works.
            if (definitions.Children.Count == 0)
            {
                this.targetSurface.Children.RemoveAt(0);
            }

            // Remove root group if it's empty.
            var rootGroup = this.targetSurface.Children[this.targetSurface.Children.Count - 1];
            // ReplaceElementWithItsContent removes the surface's last child and appends the root
            // group's children in their original order, so the document holds the drawn elements
            // directly.
            if (rootGroup.Children.Count == 0)
            {
                // Remove it.
                this.targetSurface.Children.RemoveAt(this.targetSurface.Children.Count - 1);
            }
            else
            {
                // Replace it with its content.
                ReplaceElementWithItsContent(rootGroup, this.targetSurface);
            }
        }

        /// <inheritdoc cref="DrawingContext3.Clear(Brush4)" />
        public override void Clear(Brush4 color)
        {
            var viewBox = this.targetSurface.ViewBox;
            var rect = new PreciseRect(viewBox.MinX, viewBox.MinY, viewBox.Width, viewBox.Height);
            // The whole view box is painted as one rectangle with the given brush and a default
            // pen; a degenerate view box draws nothing.
            if (!rect.IsDegenerate())
            {
                DrawRectangle(color, default, rect);
            }
        }

        /// <inheritdoc cref="DrawingContext3.DrawLine" />
        public override void DrawLine(Stroke pen, Vector2 point0, Vector2 point1)
        {
            // Update pen stroke.
            var fillRenderer = new LineFillOperation(point0, point1, in pen);
            // ApplyBounds takes the pen by reference, so the pen handed to DrawSvgElement is the
            // one resolved against the line's bounds in absolute coordinates; the line itself gets
            // a transparent fill.
            BoundsExtensions.ApplyBounds(ref pen, ref fillRenderer, CoordinateMode2.Absolute);

            // Create and set SvgElement.
            this.DrawSvgElement(Brush4.Transparent, pen, new SvgLine
            {
                StartX = point0.X,
                StartY = point0.Y,
                EndX = point1.X,
                EndY = point1.Y
            });
        }

        /// <inheritdoc cref="DrawingContext3.DrawRectangle" />
        public override void DrawRectangle(Brush4 color, Stroke pen, PreciseRect rectangle)
        {
            // Update color fill.
            if (!color.IsTransparent())
            {
                var fillRenderer = new TransformContext(in rectangle);
                // The fill is resolved against the rectangle, in absolute coordinates for linear
                // gradients and relative to the bounding box otherwise (see GetFillMappingMode).
                BoundsExtensions.ApplyBounds(ref color, ref fillRenderer, GetFillMappingMode(color.GetColorSpace()));
            }

            // Update pen stroke.
            if (!pen.IsInvisible())
            {
                // The stroke bounds include the pen thickness and always use absolute coordinates.
                var strokeFillRenderer = new RectStrokeSpec(in rectangle, pen.GetThickness());
                BoundsExtensions.ApplyBounds(ref pen, ref strokeFillRenderer, CoordinateMode2.Absolute);
            }

            // Create and set SvgElement.
            this.DrawSvgElement(color, pen, rectangle.ToSvg());
        }

        /// <inheritdoc cref="DrawingContext3.DrawEllipse" />
        public override void DrawEllipse(Brush4 color, Stroke pen, Vector2 center, DoubleSize radius)
        {
            // Update color fill.
            PreciseRect fillBounds = PreciseRect.Empty;
            if (!color.IsTransparent())
            {
                var ellipseFillRenderer = new EllipseFillOperation(center, radius);
                BoundsExtensions.ApplyBounds(ref color, ref ellipseFillRenderer, GetFillMappingMode(color.GetColorSpace()));
                // Kept for the stroke step; with a transparent fill the stroke receives
                // PreciseRect.Empty instead.
                fillBounds = ellipseFillRenderer.GetBounds();
            }

            // Update pen stroke.
            if (!pen.IsInvisible())
            {
                var strokeFillRenderer = new ShapeBounds(center, radius, pen.GetThickness(), fillBounds);
                BoundsExtensions.ApplyBounds(ref pen, ref strokeFillRenderer, CoordinateMode2.Absolute);
            }

            // Create and set SvgElement.
            this.DrawSvgElement(color, pen, new SvgEllipse
            {
                CenterX = center.X,
                CenterY = center.Y,
                RadiusX = (float)radius.GetWidth(),
                RadiusY = (float)radius.GetHeight()
            });
        }

        /// <inheritdoc cref="DrawingContext3.DrawPath" />
        public override void DrawPath(Brush4 color, Stroke pen, PathGeometry4 path)
        {
            // Created even for a transparent fill, because its bounds are also handed to the
            // stroke step below.
            var backgroundNesting = new PathFillOperation(path);

            // Update color fill.
            if (!color.IsTransparent())
            {
                BoundsExtensions.ApplyBounds(ref color, ref backgroundNesting, GetFillMappingMode(color.GetColorSpace()));
            }

            // Update pen stroke.
            if (!pen.IsInvisible())
            {
                var strokeFillRenderer = new CachedMatrixTransform(path, in pen, backgroundNesting.GetBounds());
                BoundsExtensions.ApplyBounds(ref pen, ref strokeFillRenderer, CoordinateMode2.Absolute);
            }

            // Create and set SvgElement.
            this.DrawSvgElement(color, pen, path.ToSvg());
        }

        /// <summary>
        /// Unlike DrawPath, no bounds are applied to the brush or pen; they go to the element
        /// unchanged.
        /// </summary>
        private protected override void DrawPathCore(Brush4 color, Stroke pen, PathGeometry4 path)
        {
            // Create and set SvgElement.
            this.DrawSvgElement(color, pen, path.ToSvg());
        }

        /// <inheritdoc cref="DrawingContext3.DrawGlyphRun(GlyphRun4, Vector2)" />
        public override void DrawGlyphRun(GlyphRun4 glyphRun, Vector2 origin)
        {
            // The origin becomes a pure translation with a default pen, so both overloads take the
            // same path through the glyph run renderer.
            this.glyphRunRenderer.DrawGlyphRun(this.currentGroup, in glyphRun, Matrix3x2.CreateTranslation(origin), default);
        }

        /// <inheritdoc cref="DrawingContext3.DrawGlyphRun(GlyphRun4, Matrix3x2, Stroke)" />
        public override void DrawGlyphRun(GlyphRun4 glyphRun, Matrix3x2 textTransform, Stroke pen)
        {
            this.glyphRunRenderer.DrawGlyphRun(this.currentGroup, in glyphRun, textTransform, pen);
        }

        /// <inheritdoc cref="DrawingContext3.DrawImage" />
        public override void DrawImage(ImageSource3 imageSource, PreciseRect rectangle)
        {
            // Nested SVG drawings are embedded as SVG and bitmaps go through the renderer context;
            // any other image source draws nothing.
            if (imageSource is SvgDocumentDrawing svgDocumentDrawing)
            {
                var svgDocument = svgDocumentDrawing.ReferencedDocument;
                if (svgDocument != null)
                {
                    DoubleSize sourceSize = ((ISvgBoundable)svgDocument).Size;
                    // Maps the source size onto the rectangle. A 100×50 document drawn into a
                    // 200×100 rectangle at (10, 20) gives scale (2, 2) and offset (10, 20).
                    var scaleTransform = new Matrix3x2(
                        (float)(rectangle.GetWidth() / sourceSize.GetWidth()), 0f,
                        0f, (float)(rectangle.GetHeight() / sourceSize.GetHeight()),
                        (float)rectangle.GetLeft(), (float)rectangle.GetTop());

                    // A document with no ID is inlined into the current group. One with an ID is
                    // stored once in the definitions and drawn through a use element.
                    if (svgDocument.ID == null)
                    {
                        bool createNestedGroup = !scaleTransform.IsIdentity;
                        // A non-identity transform gets its own explicit group. Pop then closes
                        // both that group and the transform group under it, collapsing whatever
                        // PopSvgGroup's rules allow.
                        if (createNestedGroup)
                        {
                            this.Push();
                            this.PrependTransform(scaleTransform);
                        }

                        this.currentGroup.Children.Add(svgDocument);

                        if (createNestedGroup)
                        {
                            this.Pop();
                        }
                    }
                    else
                    {
                        var svgUse = this.definitions.CreateSvgUse(svgDocument, rendererContext);
                        // An identity transform leaves the use element without a transform
                        // attribute.
                        if (!scaleTransform.IsIdentity)
                        {
                            svgUse.Transforms = scaleTransform.ToSvg();
                        }

                        this.currentGroup.Children.Add(svgUse);
                    }
                }
            }
            else if (imageSource is BitmapImageSource bitmapImageSource)
            {
                // A null result from the renderer context means the bitmap is skipped.
                var svgImage = this.rendererContext.GetImage(bitmapImageSource);
                if (svgImage != null)
                {
                    var svgUse = this.definitions.CreateSvgUse(svgImage, rendererContext);
                    // Scales from the image's own Width and Height to the rectangle and offsets to
                    // its corner. A 50×50 image drawn into a 100×25 rectangle at (5, 5) gives
                    // scale (2, 0.5) and offset (5, 5).
                    svgUse.Transforms = new Matrix3x2(
                        (float)(rectangle.GetWidth() / svgImage.Width.Value), 0f,
                        0f, (float)(rectangle.GetHeight() / svgImage.Height.Value),
                        (float)rectangle.GetX(), (float)rectangle.GetY()).ToSvg();

                    this.currentGroup.Children.Add(svgUse);
                }
            }
        }

        /// <summary>
        /// Fill and stroke attributes are set by the renderer context, which is given the
        /// definitions list. The element is then appended to whichever group is current.
        /// </summary>
        private void DrawSvgElement(Brush4 color, Stroke pen, SvgElement svgElement)
        {
            // Update color fill.
            this.rendererContext.SetFill(svgElement, in color, this.definitions);

            // Update pen stroke.
            this.rendererContext.SetStroke(svgElement, in pen, this.definitions);

            // Add to parent.
            this.currentGroup.Children.Add(svgElement);
        }

        /// <summary>
        /// Only linear gradients, plain or vector, map in absolute coordinates; every other brush,
        /// including other gradient types, maps relative to the bounding box.
        /// </summary>
        internal static CoordinateMode2 GetFillMappingMode(ColorSpace2 colorSpace)
        {
            if (colorSpace.BrushKind() == ColorSpaceKind2.Gradient)
            {
                var gradientType = ((LinearGradientBrush)colorSpace).GetTransform().GetGradientType();
                if (gradientType == GradientType.Linear || gradientType == GradientType.LinearVector)
                {
                    return CoordinateMode2.Absolute;
                }
            }

            return CoordinateMode2.RelativeToBoundingBox;
        }

        /// <inheritdoc cref="DrawingContext3.Push" />
        public override void Push()
        {
            // Explicit groups are the points Pop returns to.
            var newGroup = new SvgGroup { GroupType = SvgGroupType.Explicit };
            this.currentGroup.Children.Add(newGroup);
            this.currentGroup = newGroup;
        }

        /// <inheritdoc cref="DrawingContext3.Pop" />
        public override void Pop()
        {
            SvgGroup group = this.currentGroup;
            // PrependTransform and IntersectClip open implicit groups that have no pop call of
            // their own. They are closed on the way up until the explicit group is reached, and
            // that group is then closed as well.
            while (group.GroupType != SvgGroupType.Explicit)
            {
                group = PopSvgGroup(group);
            }

            this.currentGroup = PopSvgGroup(group);
        }

        /// <summary>
        /// Closes one group and returns its parent, which the caller makes current. The group must
        /// be its parent's last child, because every removal path takes the parent's last child. A
        /// parent that is not an SvgGroup throws InvalidOperationException. An empty group is
        /// dropped. A group whose single child is a visual element is replaced by that child, with
        /// the group's attributes copied onto it. This requires that the child has no transform of
        /// its own and that, for clip, mask, opacity and the blend style, at most one of the two
        /// sets a value, so nothing is overwritten.
        /// </summary>
        private static SvgGroup PopSvgGroup(SvgGroup group)
        {
            if (group.Parent is not SvgGroup parentGroup)
            {
                throw new InvalidOperationException();
            }

            // Remove empty group.
            if (group.Children.Count <= 0)
            {
                parentGroup.Children.RemoveAt(parentGroup.Children.Count - 1);
            }
            else
            {
                // Optimize SVG to avoid nesting of non-necessary groups.

                if (
                    group.Children.Count == 1 &&
                    group.Children[0] is SvgVisualElement visualElement &&
                    visualElement.Transforms == null &&
                    (visualElement.ClipPath == null || group.ClipPath == null) &&
                    (visualElement.Mask == null || group.Mask == null) &&
                    (visualElement.Opacity == 1 || group.Opacity == 1) &&
                    !(visualElement.ContainsAttribute(ResourceStrings.ResolveString(1898322631)) && group.ContainsAttribute(ResourceStrings.ResolveString(1898322631)))
                    )
                {
                    // Copy group attributes to single child element.
                    group.CopyDrawingGroup(visualElement);

                    // Replace group with visual element.
                    ReplaceElementWithItsContent(group, parentGroup);
                }
                else
                {
                    // Otherwise explicit groups are always flattened into the parent. Layers are
                    // flattened only when they have no mask, opacity 1 and no blend style. Other
                    // groups stay as they are.
                    if (
                        group.GroupType == SvgGroupType.Explicit ||
                        (
                            group.GroupType == SvgGroupType.Layer &&
                            group.Mask == null &&
                            group.Opacity == 1 &&
                            !group.ContainsAttribute(ResourceStrings.ResolveString(1898322631))
                        )
                    )
                    {
                        // Replace group with its content.
                        ReplaceElementWithItsContent(group, parentGroup);
                    }
                }
            }

            return parentGroup;
        }

        /// <summary>
        /// Removes the parent's last child, which must be element itself, then moves element's
        /// children one at a time from the front to the end of the parent. Children [a, b] are
        /// appended as a, then b.
        /// </summary>
        private static void ReplaceElementWithItsContent(SvgElement element, SvgElement parentElement)
        {
            parentElement.Children.RemoveAt(parentElement.Children.Count - 1);

            while (element.Children.Count > 0)
            {
                SvgElement child = element.Children[0];
                element.Children.RemoveAt(0);
                parentElement.Children.Add(child);
            }
        }

        /// <inheritdoc cref="DrawingContext3.PushLayer(BlendMode, MaskedPaint)" />
        public override void PushLayer(BlendMode blendMode = BlendMode.Normal, MaskedPaint opacity = null)
        {
            var newLayer = new SvgGroup { GroupType = SvgGroupType.Layer };

            // Normal blending needs no attribute. Any other mode is written as a style entry, and
            // a mode missing from the table is written as Normal.
            if (blendMode != BlendMode.Normal)
            {
                var svgBlendMode = blendMode switch
                {
                    BlendMode.Normal => SvgBlendMode.Normal,
                    BlendMode.Multiply => SvgBlendMode.Multiply,
                    BlendMode.Screen => SvgBlendMode.Screen,
                    BlendMode.Darken => SvgBlendMode.Darken,
                    BlendMode.Lighten => SvgBlendMode.Lighten,
                    BlendMode.ColorDodge => SvgBlendMode.ColorDodge,
                    BlendMode.ColorBurn => SvgBlendMode.ColorBurn,
                    BlendMode.HardLight => SvgBlendMode.HardLight,
                    BlendMode.SoftLight => SvgBlendMode.SoftLight,
                    BlendMode.Overlay => SvgBlendMode.Overlay,
                    BlendMode.Difference => SvgBlendMode.Difference,
                    BlendMode.Exclusion => SvgBlendMode.Exclusion,
                    BlendMode.Hue => SvgBlendMode.Hue,
                    BlendMode.Saturation => SvgBlendMode.Saturation,
                    BlendMode.Color => SvgBlendMode.Color,
                    BlendMode.Luminosity => SvgBlendMode.Luminosity,
                    _ => SvgBlendMode.Normal
                };
                newLayer.AddStyle(ResourceStrings.ResolveString(1898322631), svgBlendMode.ToString(), 0);
            }

            // The renderer context turns the opacity paint into an optional mask element and a
            // constant opacity. Opacity 1 and a null mask leave no attributes, which lets
            // PopSvgGroup flatten the layer later.
            var opacityMask = this.rendererContext.GetOpacityMask(opacity, this.definitions, out var opacityMaskOpacity);
            if (opacityMaskOpacity != 1)
            {
                newLayer.Opacity = opacityMaskOpacity;
            }
            if (opacityMask != null)
            {
                newLayer.Mask = this.rendererContext.GetUrlReferenceUri(opacityMask);
            }

            this.currentGroup.Children.Add(newLayer);
            this.currentGroup = newLayer;
        }

        /// <inheritdoc cref="DrawingContext3.PopLayer" />
        public override void PopLayer()
        {
            // copiedGroup ends as the innermost copy and currentCopiedGroup as the outermost one.
            SvgGroup copiedGroup = null, currentCopiedGroup = null;
            SvgGroup group = this.currentGroup;
            // Groups opened inside the layer are closed here, but copied first so they can be
            // reopened outside it. For layer L then transform group T then clip group C, C is
            // copied to c1 and T to c2 holding c1. After L closes, c2 is added to the parent and
            // c1 becomes current, so later drawing stays transformed and clipped.
            while (group.GroupType != SvgGroupType.Layer)
            {
                if (copiedGroup == null)
                {
                    currentCopiedGroup = copiedGroup = group.CopyDrawingGroup();
                }
                else
                {
                    var newCopiedGroup = group.CopyDrawingGroup();
                    newCopiedGroup.Children.Add(currentCopiedGroup);
                    currentCopiedGroup = newCopiedGroup;
                }

                group = PopSvgGroup(group);
            }

            this.currentGroup = PopSvgGroup(group);

            if (currentCopiedGroup != null)
            {
                this.currentGroup.Children.Add(currentCopiedGroup);
                this.currentGroup = copiedGroup;
            }
        }

        /// <inheritdoc cref="DrawingContext3.PrependTransform" />
        public override void PrependTransform(Matrix3x2 value)
        {
            // An identity matrix would add an empty group, so it is ignored.
            if (value.IsIdentity)
            {
                return;
            }

            SvgGroup group;
            // An unused transform group whose type is exactly ImplicitTransform absorbs the new
            // transforms at the front of its list, in their own order. Existing [scale] plus new
            // [translate, rotate] becomes [translate, rotate, scale].
            if (this.currentGroup.GroupType == SvgGroupType.ImplicitTransform && this.currentGroup.Children.Count == 0)
            {
                var index = 0;
                foreach (SvgTransform transform in value.ToSvgTransforms())
                {
                    this.currentGroup.Transforms.Insert(index++, transform);
                }
            }
            else
            {
                // Otherwise a new group carries the transform, so elements already drawn keep
                // their coordinates.
                group = new SvgGroup { GroupType = SvgGroupType.ImplicitTransform, Transforms = value.ToSvg() };
                this.currentGroup.Children.Add(group);
                this.currentGroup = group;
            }
        }

        /// <inheritdoc cref="DrawingContext3.IntersectClip(PreciseRect)" />
        public override void IntersectClip(PreciseRect rectangle)
        {
            // The renderer context builds the clip path for the rectangle.
            this.IntersectSvgClip(this.rendererContext.GetClipPath(rectangle));
        }

        /// <inheritdoc cref="DrawingContext3.IntersectClip(PathGeometry4)" />
        public override void IntersectClip(PathGeometry4 path)
        {
            var svgClipPath = this.rendererContext.CreateSvgClipPath();
            // The path geometry becomes the single child of a new clip path.
            svgClipPath.Children.Add(path.ToSvg());

            this.IntersectSvgClip(svgClipPath);
        }

        /// <inheritdoc cref="DrawingContext3.IntersectClip(IEnumerable{(GlyphRun4, Matrix3x2)})" />
        public override void IntersectClip(IEnumerable<(GlyphRun4, Matrix3x2)> transformedGlyphRuns)
        {
            var svgClipPath = this.rendererContext.CreateSvgClipPath();
            // The glyph runs are merged into one geometry that serves as the clip shape.
            svgClipPath.Children.Add(GlyphRun4.ToGeometry(transformedGlyphRuns).ToSvg());

            this.IntersectSvgClip(svgClipPath);
        }

        private void IntersectSvgClip(SvgClipPath clipPath)
        {
            // Registered before the url reference below is written to a group.
            this.rendererContext.AddReferencedElementToDefinitionList(this.definitions, clipPath);

            // An unused transform group takes the clip directly. The added Clip flag makes its
            // type no longer equal ImplicitTransform, so a later PrependTransform opens a new
            // group instead of merging into this one.
            if (this.currentGroup.GroupType == SvgGroupType.ImplicitTransform && this.currentGroup.Children.Count == 0)
            {
                this.currentGroup.ClipPath = this.rendererContext.GetUrlReferenceUri(clipPath);
                this.currentGroup.GroupType |= SvgGroupType.Clip;
            }
            else
            {
                // Otherwise a new implicit clip group wraps later drawing, so nested clip groups
                // intersect their clips. Pop and PopLayer close it on their way up.
                this.currentGroup.Children.Add(
                    this.currentGroup = new SvgGroup { GroupType = SvgGroupType.ImplicitClip, ClipPath = this.rendererContext.GetUrlReferenceUri(clipPath) });
            }
        }

        /// <inheritdoc cref="DrawingContext3.BeginHyperlink" />
        public override void BeginHyperlink(string path, bool isFile, int pageNumber, string screenTip)
        {
            // A non-negative page number opens no group. The current group is only flagged, and
            // EndHyperlink stops at that flag.
            if (pageNumber >= 0)
            {
                this.currentGroup.GroupType |= SvgGroupType.SkippedHyperlink;
                return;
            }

            // The anchor is kept as the group's first child until EndHyperlink moves it.
            var group = new SvgGroup { GroupType = SvgGroupType.Hyperlink };

            group.Children.Add(new SvgAnchor
            {
                Href = Uri.TryCreate(path, UriKind.RelativeOrAbsolute, out var uri) ? uri.ToString() : path,
                Title = screenTip
            });

            this.currentGroup.Children.Add(group);
            this.currentGroup = group;
        }

        /// <inheritdoc cref="DrawingContext3.EndHyperlink" />
        public override void EndHyperlink(PreciseRect rectangle)
        {
            SvgGroup group = this.currentGroup, currentCopiedGroup = null, copiedGroup = null;
            // Walks up to the hyperlink group, closing and copying each group opened since, the
            // same way PopLayer does.
            while ((group.GroupType & SvgGroupType.Hyperlink) == 0)
            {
                // A skipped link ends here: the flagged group becomes current again and the copied
                // chain is reopened under it.
                if ((group.GroupType & SvgGroupType.SkippedHyperlink) != 0)
                {
                    this.currentGroup = group;
                    if (currentCopiedGroup != null)
                    {
                        this.currentGroup.Children.Add(currentCopiedGroup);
                        this.currentGroup = copiedGroup;
                    }

                    return;
                }

                if (copiedGroup == null)
                {
                    currentCopiedGroup = copiedGroup = group.CopyDrawingGroup();
                }
                else
                {
                    var newCopiedGroup = group.CopyDrawingGroup();
                    newCopiedGroup.Children.Add(currentCopiedGroup);
                    currentCopiedGroup = newCopiedGroup;
                }

                group = PopSvgGroup(group);
            }

            // Add transparent rectangle at the end of the group.
            // This makes href link active over all content - not only over the non-empty drawings.
            var rect = rectangle.ToSvg();
            rect.FillOpacity = 0;
            group.Children.Add(rect);

            // Move anchor at the end of the parent group.
            // This makes href link to be clicked on top of drawings.
            var anchor = (SvgAnchor)group.Children[0];
            group.Children.RemoveAt(0);
            // The hyperlink group must be its parent's last child. It is replaced there by the
            // anchor, and its content, including the transparent rectangle, is then moved into the
            // anchor in order.
            this.currentGroup = (SvgGroup)group.Parent;
            this.currentGroup.Children.RemoveAt(this.currentGroup.Children.Count - 1);
            this.currentGroup.Children.Add(anchor);
            anchor.Children.Add(group);

            // Replace group with its content.
            ReplaceElementWithItsContent(group, anchor);

            // Reopens the groups that were closed inside the link, so later drawing keeps their
            // state.
            if (currentCopiedGroup != null)
            {
                this.currentGroup.Children.Add(currentCopiedGroup);
                this.currentGroup = copiedGroup;
            }
        }

        /// <inheritdoc cref="DrawingContext3.IsSignatureAnnotation" />
        public override bool IsSignatureAnnotation(object drawingSource)
        {
            // SVG drawing doesn't support digital signatures.
            return false;
        }

        /// <inheritdoc cref="DrawingContext3.CreateSignatureDrawingContext" />
        public override DrawingContext3 CreateSignatureDrawingContext(PreciseRect rectangle)
        {
            // SVG drawing doesn't support digital signatures.
            return null;
        }

        /// <inheritdoc cref="DrawingContext3.SignatureDetached" />
        public override object SignatureDetached
        {
            get
            {
                return null;
            }
        }

        /// <inheritdoc cref="DrawingContext3.CreateBookmarksUsingHeadings" />
        public override bool CreateBookmarksUsingHeadings
        {
            get
            {
                // SVG drawing doesn't support bookmarks using headings.
                return false;
            }
        }

        /// <inheritdoc cref="DrawingContext3.CreateBookmarksUsingBookmarks" />
        public override bool CreateBookmarksUsingBookmarks
        {
            get
            {
                // SVG drawing doesn't support bookmarks using bookmarks.
                return false;
            }
        }

        /// <inheritdoc cref="DrawingContext3.AddBookmark" />
        public override void AddBookmark(int level, string title)
        {
            // SVG drawing doesn't support bookmarks.
        }

        /// <inheritdoc cref="DrawingContext3.GetImageSource" />
        public override ImageSource3 GetImageSource(object key)
        {
            return this.rendererContext.GetImageSource(key);
        }

        protected override DrawingContext3 CreateImageSourceCore(object key, DoubleSize size, out ImageSource3 imageSource)
        {
            // The renderer context creates both the nested drawing context and the SVG drawing
            // that DrawImage later embeds.
            var drawingContext = this.rendererContext.CreateImageSource(key, size, out SvgDocumentDrawing svgImageSource);
            imageSource = svgImageSource;
            return drawingContext;
        }

        /// <inheritdoc cref="DrawingContext3.WriteComment" />
        public override void WriteComment(string comment)
        {
            // SVG drawing doesn't support comments.
        }
    }
}
