/// <summary>
/// Renders parsed page content, meaning text, paths, images, forms, shadings, groups and
/// optional-content marks, into a DrawingContextBase. RenderPage builds a renderer for a page and
/// walks its content tree through RenderContainer, which hands each child to a method for its kind.
/// Every state push, transform and clip goes both to drawingContext and to clipTracker, so
/// PushState/PopState, ApplyTransform and the ClipTo methods keep the two in step and must stay
/// paired. Forms, annotations, alpha masks and tiling patterns are drawn into cached tiles by
/// nested ContentRenderer2 instances in GetOrRenderTile, and their transparencyFlags are merged
/// back into the caller. Pattern brushes are painted by clipping to the shape and drawing the
/// pattern content, except when IsTileRendering holds, where paint goes straight to the context.
/// </summary>
internal sealed class ContentRenderer2
{
    /// <summary>
    /// Point passed to bflu and byiq whenever a rectangle or matrix is mapped into drawing
    /// coordinates; it comes from the constructor's aiwBounds argument.
    /// </summary>
    private readonly Point2D origin;
    /// <summary>
    /// Not readonly because BeginHiddenRange wraps it in a dto and EndHiddenRange restores the
    /// wrapped context from bqtr.
    /// </summary>
    private DrawingContextBase drawingContext;
    private readonly RenderContext renderContext;
    private readonly DrawingSurface surface;
    /// <summary>
    /// Key of the tile this renderer draws into, or null for a page renderer; CreateShadingPattern
    /// falls back to ContentId.arum when it is null.
    /// </summary>
    private readonly DrawKey parentKey;
    /// <summary>
    /// Combined as clipTracker.bvtu() * baseTransform wherever a device scale is needed: minimum
    /// stroke width, shading raster size, raster cache keys and pattern transforms.
    /// </summary>
    private readonly System.Numerics.Matrix3x2 baseTransform;
    /// <summary>
    /// Tracks the same pushes, transforms and clips as drawingContext, so that clip bounds (bvtt)
    /// and the current matrix (bvtu) can be read back without querying the context.
    /// </summary>
    private readonly ihn clipTracker = new ihn();
    /// <summary>
    /// Created lazily by GetClipLayer on the first text item that has a fill or is clipped;
    /// RenderText's null checks rely on it staying null until then.
    /// </summary>
    private ClipLayer clipLayer;
    /// <summary>
    /// Element being drawn; CreateShadingPattern reads its transform and path data, so it is set
    /// before paint is resolved and cleared after a path is done.
    /// </summary>
    private Element7 currentElement;
    /// <summary>
    /// True while currentElement's transform has not yet been applied; RenderPath and
    /// CreateShadingPattern apply it only when it is needed.
    /// </summary>
    private bool transformPending;
    /// <summary>
    /// Flags collected while rendering; GetOrRenderTile stores a nested renderer's flags with its
    /// tile and ORs them into the parent's flags.
    /// </summary>
    private TransparencyFlags transparencyFlags;
    /// <summary>
    /// Glyph runs to clip to while a pattern brush fills text; DrawGlyphRunWithPaint adds to it and
    /// clears it right after each fill.
    /// </summary>
    private System.Collections.Generic.List<(TextRun4 GlyphRun, System.Numerics.Matrix3x2 GlyphTransform)> glyphClips;
    /// <summary>
    /// Last element transform applied through SetTransform, compared against the next one so an
    /// unchanged transform is not applied again.
    /// </summary>
    private Matrix currentTransform = Matrix.byir();
    /// <summary>
    /// End marker of the active hidden optional-content range; non-null only while drawing is
    /// routed through the dto wrapper.
    /// </summary>
    private RangeMarkerNode hiddenRangeEnd;
    /// <summary>
    /// Parameter names do not match their use: aiwBounds becomes origin, contentInfo the render
    /// context, rasterizationOptions the surface and renderedImageShading the parent tile key.
    /// </summary>
    internal ContentRenderer2(Point2D aiwBounds, DrawingContextBase drawContext, RenderContext contentInfo, DrawingSurface rasterizationOptions, DrawKey renderedImageShading, System.Numerics.Matrix3x2 transform)
    {
        this.origin = aiwBounds;
        this.drawingContext = drawContext;
        this.renderContext = contentInfo;
        this.surface = rasterizationOptions;
        this.parentKey = renderedImageShading;
        this.baseTransform = transform;
    }

    /// <summary>
    /// Shared tolerance for the bfmi and EqualsWith rectangle comparisons in RenderContent.
    /// </summary>
    private static readonly ValueRounder rounder = new ValueRounder(4);

    /// <summary>
    /// True when the context's bztv() is a TileRenderer.hzk; in that mode glyphs, paths and layer
    /// masks go to the context without pattern handling.
    /// </summary>
    private bool IsTileRendering()
    {
        return drawingContext.bztv() is TileRenderer.hzk;
    }

    /// <summary>
    /// Creates the clip layer on first use with the origin, this renderer, the current context and
    /// the layout cache, then reuses it.
    /// </summary>
    private ClipLayer GetClipLayer()
    {
        return this.clipLayer ?? (this.clipLayer = new ClipLayer(this.origin, this, drawingContext, renderContext.GetLayoutCache()));
    }

    /// <summary>
    /// Always true, so RenderImage turns a pattern-coloured image into a filled form whenever the
    /// colour-space test passes.
    /// </summary>
    private bool CanRenderPatternImages()
    {
        return true;
    }

    /// <summary>
    /// Scale is the surface's X scale, else its Y scale, else 1, and becomes a uniform base
    /// transform; for example, GetScaleX() null and GetScaleY() 2 gives a 2× scale. The outline
    /// colour is PenColor.bnpc when surface.CanRead() holds and ColorValue2.ayjw otherwise, and the
    /// display scale is 1.
    /// </summary>
    public static void RenderPage(PdfPage page, DrawingContextBase target, RenderContext context, DrawingSurface surface)
    {
        var bounds = page.assy().aiat();
        var scale = surface.GetScaleX() ?? surface.GetScaleY() ?? 1;
        new ContentRenderer2(bounds, target, context, surface, null, System.Numerics.Matrix3x2.CreateScale((float)scale)).RenderContent(page.GetScreenTransform(), page.GetContent(), page.GetAnnotations(), (DoubleRect)page.assy(), (DoubleRect)page.asta(context.GetTarget()), 1, page.astd(), surface.CanRead() ? PenColor.bnpc : ColorValue2.ayjw);
    }

    /// <summary>
    /// Runs the matrix-taking overload first when byiy() is false, and then renders content exactly
    /// like the other overload.
    /// </summary>
    private void RenderContent(Matrix aiwTransform, ContentStream2 content, AnnotationCollection2 markups, DoubleRect contentAreaBounds, DoubleRect originalContentAreaBounds, double pageDisplayScale, int ignoredLayersMask, ColorValue2 outlineVisuals)
    {
        if (!aiwTransform.byiy())
        {
            // Maps the content rectangle through the transform to find where its bottom-left
            // corner would land.
            var clip = contentAreaBounds;
            
            aiwTransform.byjr(ref clip);
            var bottomLeft = clip.GetBottomLeft();

            // Offset that moves the transformed bottom-left back onto the original left/bottom;
            // for a rectangle at left 0, bottom 0 whose corner maps to (-50, 10), the offset is
            // (50, -10).
            var offset = Matrix.byjh(contentAreaBounds.GetLeft() - bottomLeft.X(), contentAreaBounds.GetBottom() - bottomLeft.Y());

            aiwTransform.byjn(offset);
            
            // Passing false means no state is pushed, so this transform stays for the whole of the
            // rendering.
            ApplyTransform(aiwTransform, bottomLeft, false);
        }

        RenderContent(content, markups, contentAreaBounds, originalContentAreaBounds, pageDisplayScale, ignoredLayersMask, outlineVisuals);
    }

    /// <summary>
    /// Sets up clips, an optional outline layer and scaling, renders the content tree, then draws
    /// annotations outside the scaling and mask clip but still inside the content-area clip and
    /// outline layer.
    /// </summary>
    internal void RenderContent(ContentStream2 content, AnnotationCollection2 markups, DoubleRect contentAreaBounds, DoubleRect originalContentAreaBounds, double pageDisplayScale, int ignoredLayersMask, ColorValue2 outlineVisuals)
    {
        bool hasScaling = (pageDisplayScale != 1);
        // Scales about (0, 0) by the display scale; with 0.5 a mask rectangle of 200×100 becomes
        // 100×50. Identity is used when the scale is 1.
        var maskScale = hasScaling ? Matrix.byjj(pageDisplayScale, pageDisplayScale, 0, 0) : Matrix.byir();

        bool hasMask, hasOpacityGroup;
        DoubleRect maskBounds;

        // A mask is recognised only when the root's czfl is a clipping ShapePath, not rejected by
        // its __nbd2eb3049297ddab6f6cbc3a check, with exactly one closed figure whose segments zqt
        // reads as a width and height that are both non-negative.
        if (content.csks().czfl is ShapePath clipPath && clipPath.GetClipped() && !clipPath.__nbd2eb3049297ddab6f6cbc3a() && clipPath.GetFigures().Count == 1 && clipPath.GetFigures()[0] is PathShape2 figure && figure.GetIsClosed() && figure.GetSegments().zqt(figure.GetStartPoint(), out var clipWidth, out var clipHeight) && clipWidth >= 0 && clipHeight >= 0)
        {
            hasMask = true;
            maskBounds = new DoubleRect(figure.GetStartPoint(), new PageDimensions(clipWidth, clipHeight));

            if (hasScaling)
            {
                maskScale.byjr(ref maskBounds);
            }
        }
        else
        {
            hasMask = false;
            maskBounds = default;
        }

        bool hasMarkups = (markups != null) && (markups.Count > 0);

        // && binds tighter than ||, so the content area is clipped when there are markups, when
        // there is no mask, or when bfmi holds between mask and content area and the two are not
        // equal within the rounder.
        hasOpacityGroup = hasMarkups || !hasMask || maskBounds.bfmi(contentAreaBounds, rounder) && !contentAreaBounds.EqualsWith(maskBounds, rounder);

        // Content area mapped into drawing coordinates; used for both the clip and the outline
        // rectangle.
        var transformedOriginalContentAreaBounds = contentAreaBounds.bflu(this.origin);

        if (hasOpacityGroup)
        {
            ClipToRect(transformedOriginalContentAreaBounds);
        }

        // The outline rectangle is filled under the content, and a Normal layer is pushed so
        // everything drawn afterwards composites over it; the layer is popped at the very end.
        var hasOutlineViewGroup = !outlineVisuals.aykd();

        if (hasOutlineViewGroup)
        {
            drawingContext.DrawRectangle(outlineVisuals, default(Pen2), transformedOriginalContentAreaBounds);
            drawingContext.PushLayer(BlendMode2.Normal, null);
        }

        // With a mask, clipping to the original area depends on its bfmi and equality test against
        // the mask; without one, it is needed when no content clip was made or when the content
        // area and original area relate one way by bfmi but not the other.
        var maskNeedsClip = hasMask ? maskBounds.bfmi(originalContentAreaBounds, rounder) && !originalContentAreaBounds.EqualsWith(maskBounds, rounder) : !hasOpacityGroup || contentAreaBounds.bfmi(originalContentAreaBounds, rounder) && !originalContentAreaBounds.bfmi(contentAreaBounds, rounder);

        // State is saved only when markups follow and the content may leave a clip or transform
        // behind: an original-area clip, scaling, or any item that is clipped or whose qhk fails
        // byiz(). Annotations then draw without those leftovers.
        bool hasMarkupsHandling = hasMarkups && (maskNeedsClip || hasScaling || content.cslk(item => item.GetClipped() || !item.qhk.byiz()));

        if (hasMarkupsHandling)
        {
            PushState();
        }

        if (maskNeedsClip)
        {
            var originalContentAreaBoundsTransformed = originalContentAreaBounds.bflu(origin);

            ClipToRect(originalContentAreaBoundsTransformed);
        }

        if (hasScaling)
        {
            // Scale is re-expressed about origin through byiq before being applied to both context
            // and tracker.
            var scaleMatrix = maskScale.byiq(this.origin);

            ApplyTransform(scaleMatrix);
        }

        RenderContainer(content.csks());
        
        if (hasMarkupsHandling)
        {
            PopState();
        }

        if (hasMarkups)
        {
            // Runs after PopState, so annotations ignore the display scale and original-area clip
            // but keep the content-area clip.
            RenderAnnotations(markups, ignoredLayersMask);
        }

        if (hasOutlineViewGroup)
        {
            drawingContext.PopLayer();
        }
    }

    /// <summary>
    /// Draws each visible annotation's appearance form as a tile, skipping entries that ccyx
    /// rejects or whose layer aqbc reports as hidden.
    /// </summary>
    private void RenderAnnotations(AnnotationCollection2 markups, int ignoredLayersMask)
    {
        using (var entries = markups.bltl())
        {
            while (entries.MoveNext())
            {
                var markup = entries.Current;

                if (!markup.ccyx(renderContext.GetTarget(), null, out var markupHasScaling, out var markupForm, out var markupBounds, out var markupTransformBounds))
                {
                    continue;
                }

                var markupLayer = markup.czap;
                
                if (markupLayer != null && renderContext.Document != null && renderContext.Document.aqbc(markupLayer))
                {
                    continue;
                }

                var scaleForMarkup = Matrix.byir();

                // When scaling applies, the parameter is replaced by Matrix.byka's result; the
                // reassigned value carries into the following iterations, and a nonzero value is
                // passed to byje with the bounds' aial and aiao.
                if (markupHasScaling)
                {
                    ignoredLayersMask = Matrix.byka(ignoredLayersMask);

                    if (ignoredLayersMask != 0)
                    {
                        scaleForMarkup.byje(ignoredLayersMask, markupBounds.aial(), markupBounds.aiao());
                    }
                }

                // Form fields rendered for the Docx target build their matrix from the field
                // object and bounds through Matrix.bykc; all other annotations use the form's
                // media box.
                var markupZeroTransform = (renderContext.GetTarget() == gra.Docx) && (markup is FormFieldBase formField) ? Matrix.bykc(formField.GetFieldObject().azcy(), markupBounds) : markupForm.GetMediaBox();

                var markupTransform = AnnotationBase2.MultiplyTransform(markupBounds, markupTransformBounds, markupZeroTransform);

                // The MultiplyTransform result and then the zero transform are both folded into
                // scaleForMarkup, in that order, before the tile is drawn.
                scaleForMarkup.byjn(markupTransform);

                scaleForMarkup.byjn(markupZeroTransform);

                var hasBlendMode = markup.cczj().TryGetStyle(out var markupMixBlendMode);

                // A blend-mode layer wraps only this annotation's tile and marks the renderer as
                // using a non-default blend mode.
                if (hasBlendMode)
                {
                    drawingContext.PushLayer((BlendMode2)markupMixBlendMode, null);
                    transparencyFlags |= TransparencyFlags.HasNonDefaultBlendMode;
                }

                DrawTile(scaleForMarkup, new DrawKey(markupForm, ContentId.arum, markups.ccci, null, null, 0, 1));

                if (hasBlendMode)
                {
                    drawingContext.PopLayer();
                }
            }
        }
    }

    /// <summary>
    /// Looks up the tile for a key, rendering and caching it on a miss. On a hit as well as a miss,
    /// the tile's stored flags, limited to providersMask, are ORed into this renderer's flags, so
    /// cached tiles still report their transparency.
    /// </summary>
    private TileRenderer GetOrRenderTile(DrawKey renderedImageShading, TransparencyFlags providersMask)
    {
        var newRenderedImage = renderContext.FindImage(renderedImageShading);
        if (newRenderedImage == null)
        {
            // The tile is filled by a nested renderer with a default base transform, drawing the
            // key's content into the context that AddImage returns; the context is disposed when
            // the using block ends.
            using (var tileContext = renderContext.AddImage(renderedImageShading, out newRenderedImage))
            {
                tileContext.Metadata = drawingContext.Metadata;

                var cr = renderedImageShading.GetBrush();
                
                var tileRenderer = new ContentRenderer2(cr.aiat(), tileContext, renderContext, surface, renderedImageShading, default(System.Numerics.Matrix3x2));

                var content = renderedImageShading.CreateResource();

                // When CreateResource returns null nothing is drawn, but the tile is still cached
                // along with the nested renderer's flags.
                if (content != null)
                {
                    tileRenderer.RenderContent(content, renderedImageShading.Resources, (DoubleRect)cr, (DoubleRect)renderedImageShading.ResolveBrush(renderContext.GetTarget()), renderedImageShading.GetOpacity(), renderedImageShading.GetLayerIndex(), ColorValue2.ayjw);
                }

                newRenderedImage.btwa(tileRenderer.transparencyFlags);
            }
        }

        transparencyFlags |= newRenderedImage.btvz() & providersMask;
        return newRenderedImage;
    }

    /// <summary>
    /// Draws a cached tile of the key's brush rectangle under the given transform. An empty
    /// rectangle draws nothing.
    /// </summary>
    private void DrawTile(in Matrix transform, DrawKey shadedArea)
    {
        var cr = (DoubleRect)shadedArea.GetBrush();

        if (cr.IsEmpty())
        {
            return;
        }

        // The tile is fetched before the transform is pushed; its rendering uses its own context
        // and renderer, so this renderer's state does not affect it.
        var newRenderedImage = GetOrRenderTile(shadedArea, TransparencyFlags.All);

        // With sig true, state is pushed only when the transform is applied, and the returned flag
        // says whether the PopState below is needed.
        var needsRestore = ApplyTransform(transform, this.origin, true);

        var transformedBounds = cr.bflu(this.origin);

        // A tile context takes the tile as an image directly; otherwise DrawRasterImage decides
        // between a cached raster and direct drawing.
        if (IsTileRendering())
        {
            drawingContext.DrawImage(newRenderedImage, transformedBounds);
        }
        else
        {
            DrawRasterImage(newRenderedImage, transformedBounds);
        }

        if (needsRestore)
        {
            PopState();
        }
    }

    /// <summary>
    /// Builds the layer paint for an element's opacity and optional soft mask. Opacity at or below
    /// 0 gives Black, and no mask gives a density of the opacity.
    /// </summary>
    private ColorValue CreateOpacityMask(double opacity, LineFormat alphaMask, Element7 pit)
    {
        if (opacity <= 0)
        {
            return ColorValue.Black;
        }

        if (alphaMask == null)
        {
            return ColorValue.FromDensity(opacity);
        }

        var alphaMaskInverted = alphaMask.teb();

        var alphaMaskText = alphaMask.ted();

        var alphaMaskBounds = (DoubleRect)alphaMaskText.adfx();

        // An empty mask group needs no rendering: an inverted mask gives a grayscale colour from
        // tef() at the given opacity, and otherwise the plain opacity density is used.
        if (alphaMaskBounds.IsEmpty())
        {
            return alphaMaskInverted ? new ColorValue(true, alphaMask.tef().ToPaintColor(opacity, null, 0), renderContext.GetPaletteIndex(alphaMask.cyff?.btcj())).ToGrayscale() : ColorValue.FromDensity(opacity);
        }

        var renderedImageShading = new DrawKey(alphaMaskText, null, null, null, null, 0, 1);
        // The mask tile excludes the blend-mode flag from propagation, so a blend mode inside the
        // mask group does not mark this renderer.
        var renderedImage = GetOrRenderTile(renderedImageShading, TransparencyFlags.All & ~TransparencyFlags.HasNonDefaultBlendMode);

        var alphaMaskCompleteRendering = new ame(alphaMask, renderedImageShading, renderedImage, renderContext, surface, default);
        var alphaMaskTransform = alphaMaskText.GetMediaBox();

        // The mask transform is the group's media box, then the element graphics state's zfw, then
        // the element's own qhk, each applied through byjo.
        alphaMaskTransform.byjo(pit.qhj.aruy().zfw);
        alphaMaskTransform.byjo(pit.qhk);

        var alphaMaskPattern = new BrushMapping(default, Bounds.bahp, alphaMaskBounds.bflu(origin), BrushUnits.Absolute, alphaMaskTransform.byiq(origin));

        var alphaImageShading = new CompositeFill(alphaMaskCompleteRendering, alphaMaskPattern);

        // The inverted flag decides whether tef()'s components are passed along with the pattern
        // paint.
        return new ColorValue(alphaMaskInverted, ColorValue2.ayku(alphaImageShading, !alphaMaskInverted ? null : alphaMask.tef().GetComponents(), opacity), renderContext.GetPaletteIndex(alphaMask.cyff?.btcj()));
    }

    /// <summary>
    /// Pushes a layer when qht reports blend, mask or opacity data for the element, and returns
    /// true so the caller knows to pop it.
    /// </summary>
    internal bool TryRenderLayeredItem(Element7 pit)
    {
        if (pit.qht(out var mixBlendMode, out var alphaMask, out var opacity, out var hasNonDefaultBlendMode, out _, out _))
        {
            if (hasNonDefaultBlendMode)
            {
                transparencyFlags |= TransparencyFlags.HasNonDefaultBlendMode;
            }

            PushLayerWithPaint((BlendMode2)mixBlendMode, CreateOpacityMask(opacity, alphaMask, pit));

            return true;
        }

        return false;
    }

    /// <summary>
    /// Dispatches each child by its content kind; a layer pushed by TryRenderLayeredItem is popped
    /// after the child, even for kinds not in the switch.
    /// </summary>
    private void RenderContainer(ContentContainer dcs)
    {
        foreach (var childContainer in dcs.cpyn())
        {
            bool pushedActivityIdBackup;
            Element7 activityId;

            pushedActivityIdBackup = childContainer.crpl(out activityId) && TryRenderLayeredItem(activityId);

            switch (childContainer.crpi())
            {
                case ContentKind3.Text:

                    RenderText(childContainer);
                    break;

                case ContentKind3.Path:

                    RenderPath(childContainer);
                    break;

                case ContentKind3.Image:

                    var raster = (PictureElement)childContainer.crpj();

                    RenderImage(raster, false, null);
                    break;

                case ContentKind3.Form:

                    RenderForm((FormNode)childContainer.crpj());
                    break;

                case ContentKind3.Shading:

                    RenderShadingItem((yl)childContainer.crpj(), true, false, true);
                    break;

                case ContentKind3.Group:

                    RenderGroup((AnchoredShape)childContainer.crpj());
                    break;

                case ContentKind3.Mark:

                    HandleMark((RangeMarkerNode)childContainer.crpj());
                    break;
            }

            if (pushedActivityIdBackup)
            {
                drawingContext.PopLayer();
            }
        }
    }

    /// <summary>
    /// Applies the text object's transform once for all of its items and clears transformPending,
    /// so CreateShadingPattern does not apply it again while the text is drawn.
    /// </summary>
    private void RenderText(dje_zFHBJ7L8WKZJWU8ET53W2PXJ7TXXDREUWKHPPQJNQ_ejd fsc)
    {
        SetTransform(ref fsc.crpk().qhk);

        transformPending = false;

        using (var items = fsc.crpn())
        {
            while (items.MoveNext())
            {
                var tep = items.Current;

                switch (tep.GetKind())
                {
                    case ContentKind3.Text:

                        var wb = (ContainerItem)tep;

                        currentElement = wb;

                        var s = wb.__n3bbe834bb131d8f55f76aedd(out _);

                        // Text whose resolved font is a bzy is drawn glyph by glyph through
                        // RenderType3Text; axpo() on the clip layer runs first.
                        if (s is bzy text)
                        {
                            clipLayer?.axpo();

                            RenderType3Text(wb, text);
                        }
                        else
                        {
                            // GetPaint's third out value receives the fill result and its fourth
                            // the stroke result, despite their names; text is handed to the clip
                            // layer when it is filled, stroked or clipped.
                            var hasFill = GetPaint(wb, out var color, out var outline, out var thicknessScaling, out var preserveSegmentEnds);

                            var hasShadow = wb.GetClipped();

                            if (hasFill || hasShadow)
                            {
                                GetClipLayer().axpn(wb, s, color, outline, thicknessScaling, preserveSegmentEnds, hasFill, hasShadow);
                            }
                        }
                        break;

                    case ContentKind3.Mark:

                        HandleMark((RangeMarkerNode)tep);
                        break;
                }
            }
        }

        // Set again after the text so the next path or shading applies its own transform.
        transformPending = true;

        // A text mask that axpo yields is added to clipTracker only.
        if (clipLayer != null && clipLayer.axpo(out var textMask))
        {
            clipTracker.bvts(textMask);
        }
    }

    /// <summary>
    /// Draws each glyph's procedure as a tile under the text matrix, moving the pen by kerning and
    /// advance widths. Nothing is drawn when the paint operator is None or Clip.
    /// </summary>
    private void RenderType3Text(ContainerItem wb, bzy wbt)
    {
        var db = wb.qhj.aruw();
        
        var p = db.lpf();

        if (p == PaintOperator.None || p == PaintOperator.Clip)
        {
            return;
        }

        var pc = wbt.cysy;
        
        var h = wbt.ahdn();

        var qe = wbt.bjqi();

        var j = db.lpd();

        var dg = db.lot();

        var wordSpacing = db.lov();
        
        var c = db.lox();

        var h1 = wbt.ahdj();

        var m1 = wb.cxzy;

        // Base glyph matrix: j scaled by c horizontally, j vertically, shifted by lph(), then
        // combined with the font matrix h1 through byjn.
        var m = new Matrix(j * c, 0, 0, j, 0, db.lph());

        m.byjn(h1);

        var ph = ColorFactory.brgs(wb, ref wb.qhj);

        ContentId clonedPaint = null;

        ColorValue4 e;
        
        // A layer is pushed only when FromDensity returns a value, and it is popped after the last
        // glyph.
        ColorValue po = ColorValue.FromDensity(wb.__n18d3845991e4e61b8ea12bf6());

        var lc = po != null;
        
        if (lc)
        {
            drawingContext.PushLayer(BlendMode2.Normal, po);
        }

        var bbe = wb.cyaf().GetEnumerator(wbt.__n7cafd339de9b021d4107e8b4());
        
        while (bbe.MoveNext())
        {
            var s = bbe.GetNumberSum();

            if (s != 0)
            {
                // Kerning from the enumerator's number sum; a sum of 250 with j 12 and c 1 passes
                // -3 to byjp.
                m1.byjp(-s * 0.001 * j * c);
            }

            var ch = bbe.Current[0];

            if (pc[ch] is Utf8Sequence glyphName && h.bszs(glyphName, out var gs))
            {
                var pco = ph;

                // Glyphs for which adzq() is false share one cloned paint, built on the first such
                // glyph and reused for the rest of the run.
                if (!gs.adzq())
                {
                    if (clonedPaint == null)
                    {
                        var wb1 = wb.cqub.cpxk(wb.cxzx, pco, true);

                        var db1 = wb1;

                        wb1.__nf100a2ae282dbca22ff81fea(e = ph.arus().bnte());

                        db1.__n272f545a7aa5cb2dff4f8e7f(e);

                        clonedPaint = ColorFactory.brgs(wb1, ref wb1.qhj);
                    }

                    pco = clonedPaint;
                }

                // Each glyph is drawn inside its own saved state so its tile transform does not
                // carry into the next glyph.
                PushState();

                var ms = m;
                
                ms.byjo(m1);

                DrawTile(ms, new DrawKey(gs, pco, wb.cqua.btsm, null, null, 0, 1));
                
                PopState();
            }

            // Width qe[ch] and the point (0, 0) are both mapped through h1, and the X difference
            // is the advance; with a width that maps to 0.5, j 12, dg 0, c 1 and no space, the pen
            // moves 6. Character 32 also adds word spacing.
            var advance = h1.byjr(new Point2D(qe[ch], 0d));

            var h2 = advance.X();
            
            advance = default;
            
            advance = h1.byjr(advance);
            
            m1.byjp(((h2 - advance.X()) * j + dg + (ch == 32 ? wordSpacing : 0)) * c);
        }

        if (lc)
        {
            drawingContext.PopLayer();
        }
    }

    /// <summary>
    /// Draws a glyph run, filling pattern brushes by clipping to the glyphs and then drawing the
    /// pattern's content, after which a stroke is drawn with ColorValue2.ayjw as the brush.
    /// </summary>
    internal void DrawGlyphRunWithPaint(TextRun4 glyphRun, System.Numerics.Matrix3x2 glyphTransform, Pen2 outlineVisuals)
    {
        var pat = glyphRun.Font.caxc();

        if (IsTileRendering())
        {
            drawingContext.DrawGlyphRun(glyphRun, glyphTransform, outlineVisuals);
            return;
        }

        var brushIsTransformed = TryTransformPattern(ref pat, out var isPatternBrush);

        if (brushIsTransformed)
        {
            glyphRun = glyphRun.ApplyStyle(pat);
        }
        
        PreparePen(ref outlineVisuals, out var isPatternOutline);
        
        // The run is collected only for a pattern brush, and the list is cleared right after the
        // fill, so it holds just this run.
        if (isPatternBrush)
        {
            (glyphClips ?? (glyphClips = new System.Collections.Generic.List<(TextRun4 GlyphRun, System.Numerics.Matrix3x2 GlyphTransform)>())).Add((glyphRun, glyphTransform));
        }
        
        if (isPatternBrush & isPatternOutline)
        {
            FillPatternClipped<object>(pat, ClipToGlyphClips, null);
            
            glyphClips.Clear();

            drawingContext.DrawGlyphRun(glyphRun.ApplyStyle(ColorValue2.ayjw), glyphTransform, outlineVisuals);
        }
        else if (isPatternBrush)
        {
            FillPatternClipped<object>(pat, ClipToGlyphClipsForFill, null);
            
            glyphClips.Clear();

            // For a brush-only pattern, the stroke pass runs only when the pen's chaf() is false.
            if (!outlineVisuals.chaf())
            {
                drawingContext.DrawGlyphRun(glyphRun.ApplyStyle(ColorValue2.ayjw), glyphTransform, outlineVisuals);
            }
        }
        else if (isPatternOutline)
        {
            drawingContext.DrawGlyphRun(glyphRun, glyphTransform, outlineVisuals);
        }
        else
        {
            drawingContext.DrawGlyphRun(glyphRun, glyphTransform, outlineVisuals);
        }
    }

    /// <summary>
    /// Builds a path from the figures and fills, strokes or clips with it. An element with no
    /// figures is skipped entirely.
    /// </summary>
    private void RenderPath(dje_zFHBJ7L8WKZJWU8ET53W2PXJ7TXXDREUWKHPPQJNQ_ejd fsc)
    {
        var e = fsc.crpm().GetEnumerator();

        if (e.MoveNext())
        {
            var fzs = (ShapePath)fsc.crpg();

            currentElement = fzs;

            // The element's transform is applied lazily, and only when the path is painted or
            // clipped; the same flag lets CreateShadingPattern apply it during GetPaint.
            transformPending = true;

            var maskPreviouslySubtractedFromClip = fzs.GetClipped();

            bool hasFill;

            // Single | so GetPaint always runs; hasFill combines fill and stroke, while
            // hasFillPaint is the fill result alone.
            if ((hasFill = GetPaint(fzs, out var color, out var outline, out var hasFillPaint, out _)) | maskPreviouslySubtractedFromClip)
            {
                if (transformPending)
                {
                    SetTransform(ref currentElement.qhk);

                    transformPending = false;
                }

                // The fill rule comes from GetOutline when there is a fill paint or no clip, and
                // from GetFill for a clip-only path.
                var figure = new PathBuilder().csvq().__n68183a8967e1fa1f39f6ce68(TypeConversions.InvertFillRule(hasFillPaint || !maskPreviouslySubtractedFromClip ? fzs.GetOutline() : fzs.GetFill()));

                do
                {
                    e.Current.Draw(figure, origin, true, true);
                }
                while (e.MoveNext());

                var csx = figure.__n9d2434347907ad9620bdbacc();

                if (hasFill)
                {
                    DrawPathWithPaint(color, outline, csx);
                }

                if (maskPreviouslySubtractedFromClip)
                {
                    if (hasFillPaint)
                    {
                        FillRule fillRule;

                        // For a painted path that also clips, the geometry is rebuilt with
                        // GetFill's rule when it differs from the rule used for drawing.
                        if ((fillRule = TypeConversions.InvertFillRule(fzs.GetFill())) != csx.csvj())
                        {
                            csx = csx.cswf(fillRule);
                        }
                    }

                    // In debug mode a path that cswa can give as bounds clips as a rectangle.
                    if (renderContext.GetDebugMode() && csx.cswa(out Bounds fid))
                    {
                        ClipToRect(fid);
                    }
                    else
                    {
                        ClipToPath(csx);
                    }
                }
            }

            // Reset so later shading patterns do not read this path's element and transform.
            currentElement = null;

            transformPending = true;
        }
    }

    /// <summary>
    /// Fills and strokes a path, with the same pattern handling as DrawGlyphRunWithPaint but
    /// clipping to the path geometry.
    /// </summary>
    internal void DrawPathWithPaint(ColorValue2 brush, Pen2 outlineVisuals, PathBuilder bgt)
    {
        if (IsTileRendering())
        {
            drawingContext.DrawPath(brush, outlineVisuals, bgt);
            return;
        }

        TryTransformPattern(ref brush, out var isPatternBrush);

        PreparePen(ref outlineVisuals, out var isPatternOutline);

        if (isPatternBrush & isPatternOutline)
        {
            FillPatternClipped(brush, (renderer, geometry) => renderer.ClipToPath(geometry), bgt);
            
            drawingContext.DrawPath(ColorValue2.ayjw, outlineVisuals, bgt);
        }
        else if (isPatternBrush)
        {
            FillPatternClipped(brush, (renderer, geometry) => renderer.ClipToPath(geometry), bgt);

            if (!outlineVisuals.chaf())
            {
                drawingContext.DrawPath(ColorValue2.ayjw, outlineVisuals, bgt);
            }
        }
        else if (isPatternOutline)
        {
            drawingContext.DrawPath(brush, outlineVisuals, bgt);
        }
        else
        {
            drawingContext.DrawPath(brush, outlineVisuals, bgt);
        }
    }

    /// <summary>
    /// Clip, the pattern's mapping transform (ceum) and the pattern drawing all happen inside one
    /// saved state, so none of them outlive the fill. The paint must be a CompositeFill whose fill
    /// is a BrushMapping and whose shape is a TransformedShape2.
    /// </summary>
    private void FillPatternClipped<TClipParams>(ColorValue2 pattern, System.Action<ContentRenderer2, TClipParams> clipMethod, TClipParams clipParams)
    {
        PushState();

        clipMethod(this, clipParams);

        var fill = (CompositeFill)pattern.ayke();

        var mapping = (BrushMapping)fill.GetFill();

        ApplyTransform(mapping.ceum);

        ((TransformedShape2)fill.GetShape()).Draw2(this, drawingContext, mapping.GetViewbox(), clipTracker.bvtt(), mapping.GetBackground());
        
        PopState();
    }

    /// <summary>
    /// Only pattern paints are touched. needsClip reports jiu.cdcz for the pattern's drawable
    /// flags, and when jiu.cdcy holds the shape is rebuilt with the mapping, tracker and base
    /// transforms combined.
    /// </summary>
    private bool TryTransformPattern(ref ColorValue2 paint, out bool needsClip)
    {
        if (paint.ayke().GetModel() == ColorModel.Pattern)
        {
            var fill = (CompositeFill)paint.ayke();

            var shape = (TransformedShape2)fill.GetShape();

            var flags = shape.CreateDrawable();

            needsClip = jiu.cdcz(flags);

            if (jiu.cdcy(flags))
            {
                // With System.Numerics row-vector order, ceum applies first, then the tracked
                // transform, then baseTransform.
                paint = paint.ayko(fill.WithShape(shape.WithTransform(((BrushMapping)fill.GetFill()).ceum * clipTracker.bvtu() * baseTransform)));

                return true;
            }

            return false;
        }
        
        needsClip = false;

        return false;
    }
    
    /// <summary>
    /// A pen whose width is exactly double.Epsilon gets GetMinimumStrokeWidth's width, and its
    /// paint then goes through the same pattern transform as brushes.
    /// </summary>
    private void PreparePen(ref Pen2 pen, out bool needsClip)
    {
        if (pen.chae() == double.Epsilon)
        {
            pen = pen.cham(GetMinimumStrokeWidth());
        }

        var paint = pen.chad();

        if (TryTransformPattern(ref paint, out needsClip))
        {
            pen = pen.chal(paint);
        }
    }

    /// <summary>
    /// Draws a tile into the given bounds. When jiu.cdcz is false for its flags the tile is turned
    /// into a cached image source; otherwise it is drawn directly into this context within a
    /// clipped, saved state.
    /// </summary>
    internal void DrawRasterImage(TileRenderer cr, Bounds bnd)
    {
        if (!jiu.cdcz(cr.btvz()))
        {
            object key;
            System.Numerics.Matrix3x2 cumsub;
            
            // The cache key is the tile alone, or when jiu.cdcy holds the tile paired with the
            // device scale rounded to 3 decimals, so 1.23456 and 1.2349 share the key for 1.235.
            if (!jiu.cdcy(cr.btvz()))
            {
                key = cr;
                cumsub = default;
            }
            else
            {
                cumsub = clipTracker.bvtu() * baseTransform;

                var s = PolygonGeometry2.GetMaxScale(cumsub);

                s = System.Math.Round(s, 3);
                
                key = ((object)cr, s);
            }

            var dk = drawingContext.GetImageSource(key);

            if (dk is null)
            {
                // When bztt returns no context a RestoringDrawingContext over the current one is
                // used; when dk stays null the nested renderer clips to the bounds and translates
                // to their bahu/bahw offset before the tile draws.
                var c = drawingContext.bztt(key, bnd.baig(), out dk) ?? new RestoringDrawingContext(drawingContext);

                try
                {
                    var e = new ContentRenderer2(cr.btvy().GetBrush().aiat(), c, renderContext, surface, cr.btvy(), cumsub);

                    if (dk is null)
                    {
                        e.PushState();
                        c.IntersectClip(bnd);

                        if ((bnd.bahu() != 0) || (bnd.bahw() != 0))
                        {
                            e.ApplyTransform(PolygonGeometry2.CreateTranslationMatrix(bnd.bahu(), bnd.bahw()));
                        }
                    }

                    // The tile draws itself through the nested renderer into the chosen context,
                    // which the finally block disposes.
                    cr.btwc(e, c);

                    if (dk is null)
                    {
                        e.PopState();
                    }
                }
                finally
                {
                    if (c != null)
                    {
                        ((System.IDisposable)c).Dispose();
                    }
                }
            }

            if (dk is not null)
            {
                drawingContext.DrawImage(dk, bnd);
            }
        }
        else
        {
            PushState();
            ClipToRect(bnd);

            if ((bnd.bahu() != 0) || (bnd.bahw() != 0))
            {
                ApplyTransform(PolygonGeometry2.CreateTranslationMatrix(bnd.bahu(), bnd.bahw()));
            }

            cr.btwc(this, drawingContext);
            
            PopState();
        }
    }

    /// <summary>
    /// Draws an image element and returns the decoded image, or null when it is hidden, turned into
    /// a form, or not decoded.
    /// </summary>
    private PictureElement.jxm RenderImage(PictureElement r, bool aj, Bounds? c)
    {
        if (r.cgvm().Info is PdfBaseObject optionalContent && renderContext.Document != null && renderContext.Document.aqbc(optionalContent))
        {
            return null;
        }

        PictureElement.jxm p;

        // An image for which acam() holds, painted with a Pattern colour space, is drawn as a 1×1
        // form containing the image, used by a filled unit rectangle with the element's paint and
        // transform, and rendered as a group.
        if (r.cgvm().acam())
        {
            if ((r.qhj.arus().bnte().GetColorSpace().__nbc4c259515423400f79d7852() == ColorSpaceKind.Pattern) && CanRenderPatternImages())
            {
                var cp = new PageDimensions(1, 1);

                var ml = new FormXObject(r.cqua.btsn, cp);

                ml.SetGroup(new gqo());

                var h = ml;

                var bq = h.Annotations;

                bq.bttg();

                bq.csks().cpxm(r.cgvm(), null);

                bq.btth(false, false);

                var o = r.cqub.cpxz();

                var fsc = o.csks().cpxl(null).AddRectangle(default, cp);

                fsc.SetFilled(true);

                fsc.qhj = ColorFactory.brgs(r, ref r.qhj);
                fsc.qhk = r.qhk;
                fsc.__n2a469a0eb2f3b61e5b909188(new LineFormat(h, false).__n40a31f4507e2f97af99c23f0());

                RenderGroup(o);

                return null;
            }
        }

        // The font cache is left out when aj is set, which RasterizeShading does, or when cgvo()
        // holds.
        p = r.cgvs(surface.Clips, aj || r.cgvo() ? null : renderContext.FontCache, renderContext.GetOptions());

        if (p == null)
        {
            return null;
        }
        
        Bounds bnd;

        // Without given bounds the element transform decides: when bykd yields a rectangle the
        // transform resets to identity and that rectangle is used, otherwise the full transform is
        // applied to the unit rectangle.
        if (!c.HasValue) 
        {
            DoubleRect unitRect;

            if (r.qhk.bykd(out unitRect))
            {
                var q = Matrix.byir();
                
                SetTransform(ref q);
            }
            else
            {
                SetTransform(ref r.qhk);
                
                unitRect = DoubleRect.Unit();
            }

            bnd = unitRect.bflu(origin);
        }
        else
        {
            bnd = c.GetValueOrDefault();
        }

        drawingContext.DrawImage(p, bnd);

        return p;
    }

    /// <summary>
    /// Draws a form XObject as a tile. Nothing happens when there is no form, its adfx() bounds
    /// report aias(), or its optional content is hidden.
    /// </summary>
    private void RenderForm(FormNode er)
    {
        var erw = er.cyrq;

        if (erw == null)
        {
            return;
        }

        if (erw.adfx().aias())
        {
            return;
        }

        if (erw.Info is PdfBaseObject optionalContent && renderContext.Document != null && renderContext.Document.aqbc(optionalContent))
        {
            return;
        }

        SetTransform(ref er.qhk);

        // A thumbnail that bjnx resolves is drawn with its own bounds, layer index and xke(); any
        // exception there makes the form itself be drawn instead.
        if ((erw.Thumbnail != null) && erw.Thumbnail.bjnx(renderContext.SubContexts, out var ca, out _))
        {
            try
            {
                var array = erw.GetMediaBox();
                
                DrawTile(array, new DrawKey(ca, er.bgja(erw.HasGroupOfType()), er, erw.adfx(), erw.adfx(), ca.astd(), ca.xke()));
            }
            catch
            {
                var array = erw.GetMediaBox();
                
                DrawTile(array, new DrawKey(erw, er.bgja(erw.HasGroupOfType()), er, null, null, 0, 1));
            }
        }
        else
        {
            var array = erw.GetMediaBox();
            
            DrawTile(array, new DrawKey(erw, er.bgja(erw.HasGroupOfType()), er, null, null, 0, 1));
        }
    }

    /// <summary>
    /// Starts from the tracked clip bounds and intersects them with the shading's cytt rectangle,
    /// shifted by offset. Returns true when the result reports baic() or its bahy() or baia() edge
    /// is positive infinity; an unbounded area draws nothing.
    /// </summary>
    private bool IsShadingClippedOut(ExtGStateResource shading, Point2D offset, out Bounds ax)
    {
        ax = clipTracker.bvtt();

        if (shading.cytt is var cads && cads != null)
        {
            ax.baiv(((DoubleRect)cads).bflu(offset));
        }
        
        if (ax.baic())
        {
            return true;
        }

        if (double.IsPositiveInfinity(ax.bahy()) || double.IsPositiveInfinity(ax.baia()))
        {
            return true;
        }
        
        return false;
    }

    /// <summary>
    /// Fills the clip area with a shading, trying a native gradient first; exceptions from the
    /// gradient attempt are discarded so rasterising takes over.
    /// </summary>
    internal void RenderShadingItem(yl wsh, bool tryGradient, bool useBackground, bool applyTransform)
    {
        if (applyTransform)
        {
            SetTransform(ref wsh.qhk);
        }

        var shading = wsh.rnx;

        Bounds ax;

        if (IsShadingClippedOut(wsh.rnx, origin, out ax))
        {
            return;
        }

        try
        {
            if (tryGradient)
            {
                var identity = System.Numerics.Matrix3x2.Identity;

                if (TryCreateGradient(shading, useBackground, wsh.qhj.arus().bntc(), identity, out var gradient))
                {
                    drawingContext.DrawRectangle(new ColorValue2((ColorSpace)gradient), default(Pen2), ax);
                    return;
                }
            }
        }
        catch
        {
        }

        // Tile contexts get the shading through btwf and record that a shading was rasterised.
        if (drawingContext.bztv() is TileRenderer.hzk tileContext)
        {
            transparencyFlags |= TransparencyFlags.HasRasterizedShading;
            tileContext.btwf(wsh, origin, useBackground);
            return;
        }

        RasterizeShading(wsh, ax, origin, useBackground, true);
    }

    /// <summary>
    /// Rasterises a shading at an explicit offset without trying a gradient, and without prepending
    /// the element transform to the raster.
    /// </summary>
    internal void RenderShadingWithBounds(yl wsh, Point2D ae, bool acc)
    {
        if (IsShadingClippedOut(wsh.rnx, ae, out var ax))
        {
            return;
        }

        RasterizeShading(wsh, ax, ae, acc, false);
    }

    /// <summary>
    /// Renders a shading to a bitmap sized from the device scale and draws it into the bounds,
    /// caching the result per shading, area, background flag and pixel size.
    /// </summary>
    private void RasterizeShading(yl wsh, Bounds bnd, Point2D ae, bool acc, bool forceCachedImage)
    {
        var axw = TypeConversions.ToBoundsAt(bnd, ae);
        
        var abl = PolygonGeometry2.GetMaxScale(clipTracker.bvtu() * baseTransform);
        
        var im = System.Math.Max(axw.GetWidth(), axw.GetHeight());

        // Caps the longer side of the raster at 2048: a scale of 4 on a 1000×500 area gives 4000,
        // so the scale drops to 2.048 and the raster is 2048×1024.
        if (abl * im > 2048)
        {
            abl = 2048 / im;
        }

        var i = (int)System.Math.Ceiling(abl * axw.GetWidth());
        
        var j = (int)System.Math.Ceiling(abl * axw.GetHeight());

        if (renderContext.GlyphCache.TryGetValue((wsh.rnx, axw, acc, i, j), out var ek))
        {
            // A cached null marks an earlier failed rasterisation, so nothing is drawn and it is
            // not retried.
            if (ek is not null)
            {
                drawingContext.DrawImage(ek, bnd);
                transparencyFlags |= TransparencyFlags.HasRasterizedShading;
            }
        }
        else
        {
            var arrayPool = System.Buffers.ArrayPool<byte>.Shared;
            byte[] imgPixels = null;

            try
            {
                var img = wsh.rnx.bmkx(axw, acc, i, j, out var rottenContext, out imgPixels, 8, false, true, null, null, arrayPool, true);

                if (img is not null)
                {
                    var bmt = wsh.cqub.cpxm(img, ColorFactory.brgs(wsh, ref wsh.qhj), false, true);

                    // The image element maps the unit square onto the raster area; with
                    // forceCachedImage the shading element's transform is combined in through
                    // byjo.
                    bmt.qhk = new Matrix(axw.Width, 0, 0, axw.Height, axw.X, axw.Y);

                    if (forceCachedImage)
                    {
                        bmt.qhk.byjo(wsh.qhk);
                    }

                    ek = RenderImage(bmt, true, new Bounds?(bnd));

                    // The result is cached even when null, so a failure is remembered for the same
                    // key.
                    renderContext.GlyphCache.Add((wsh.rnx, axw, acc, i, j), ek);

                    if (ek is not null)
                    {
                        transparencyFlags |= TransparencyFlags.HasRasterizedShading;
                    }
                }
            }
            finally
            {
                // The pixel buffer is rented from the shared pool and returned even when bmkx or
                // drawing throws.
                if (imgPixels is not null)
                {
                    arrayPool.Return(imgPixels);
                }
            }
        }
    }

    /// <summary>
    /// Applies the group transform, then resets currentTransform to identity so the first child's
    /// transform is not taken as already applied; the group transform is restored as current after
    /// the children, inside the same saved state.
    /// </summary>
    private void RenderGroup(AnchoredShape bfr)
    {
        SetTransform(ref bfr.qhk);

        PushState();

        currentTransform = Matrix.byir();

        RenderContainer(bfr.csks());

        currentTransform = bfr.qhk;

        PopState();
    }

    private void HandleMark(RangeMarkerNode ic)
    {
        switch (ic.GetPosition())
        {
            case MarkBoundary.Start:

                BeginHiddenRange(ic);
                break;

            case MarkBoundary.End:

                EndHiddenRange(ic);
                break;
        }
    }

    /// <summary>
    /// Only one hidden range is tracked at a time, and marks met while one is active are ignored.
    /// An OC span that aqbc reports as hidden records its end marker and wraps the context in a
    /// dto.
    /// </summary>
    private void BeginHiddenRange(RangeMarkerNode ic)
    {
        if (hiddenRangeEnd != null)
        {
            return;
        }

        if ((ic.GetStyle().bndr() == SpanKind2.OC) && (ic.GetProperties().afnf() is PdfBaseObject optionalContent) && (renderContext.Document != null) && renderContext.Document.aqbc(optionalContent))
        {
            hiddenRangeEnd = ic.ResolveEnd();

            drawingContext = new dto(drawingContext);
        }
    }

    /// <summary>
    /// Only the exact recorded end marker, by reference, unwraps the context; any other end mark
    /// does nothing.
    /// </summary>
    private void EndHiddenRange(RangeMarkerNode ic)
    {
        if (object.ReferenceEquals(hiddenRangeEnd, ic))
        {
            drawingContext = ((dto)drawingContext).bqtr;
            hiddenRangeEnd = null;
        }
    }

    /// <summary>
    /// Outside tile mode a pattern-based mask has its samples transformed like any pattern paint
    /// before the layer is pushed.
    /// </summary>
    internal void PushLayerWithPaint(BlendMode2 qvp, ColorValue xsl)
    {
        if (xsl != null)
        {
            if (!IsTileRendering())
            {
                var ert = xsl.GetSamples();
                if (TryTransformPattern(ref ert, out var needsClip))
                {
                    xsl = new ColorValue(xsl.IsMask(), ert, xsl.GetTransferTable());
                }
            }
        }

        drawingContext.PushLayer(qvp, xsl);
    }

    /// <summary>
    /// PushState and PopState must stay paired, since each changes both the context stack and the
    /// tracker stack.
    /// </summary>
    internal void PushState()
    {
        drawingContext.Push();

        clipTracker.bvtp();
    }

    internal void PopState()
    {
        drawingContext.Pop();

        clipTracker.bvtq();
    }

    /// <summary>
    /// The matrix is prepended to the context transform and applied to the tracker in the same
    /// order.
    /// </summary>
    internal void ApplyTransform(in System.Numerics.Matrix3x2 matrix)
    {
        drawingContext.PrependTransform(matrix);

        clipTracker.bvtr(matrix);
    }

    /// <summary>
    /// Applies the matrix about a point when byiy() is false, pushing state first when sig is set.
    /// Returns true only when it pushed, so the caller knows to pop.
    /// </summary>
    private bool ApplyTransform(in Matrix matrix, Point2D ae, bool sig)
    {
        if (!matrix.byiy())
        {
            if (sig)
            {
                PushState();
            }

            var vm = matrix.byiq(ae);

            ApplyTransform(vm);

            return sig;
        }

        return false;
    }

    /// <summary>
    /// Does nothing when currentTransform.bykf matches cst. Otherwise, when byjs() holds, it
    /// combines cst into the current transform and applies that about origin; cst is recorded as
    /// current either way.
    /// </summary>
    private void SetTransform(ref Matrix cst)
    {
        if (!currentTransform.bykf(ref cst))
        {
            if (currentTransform.byjs())
            {
                currentTransform.byjn(cst);

                var x = currentTransform.byiq(origin);

                ApplyTransform(x);
            }

            currentTransform = cst;
        }
    }

    /// <summary>
    /// Each clip goes to both the context and the tracker so that later bvtt bounds reflect it.
    /// </summary>
    internal void ClipToRect(in Bounds cns)
    {
        drawingContext.IntersectClip(cns);

        clipTracker.bvts(cns);
    }

    internal void ClipToPath(PathBuilder g)
    {
        drawingContext.IntersectClip(g);

        clipTracker.bvts(g);
    }

    /// <summary>
    /// The tracker receives the glyph runs as a clip built by ClipLayer.axpp with the given clip
    /// state.
    /// </summary>
    internal void ClipToGlyphs(System.Collections.Generic.IEnumerable<(TextRun4 GlyphRun, System.Numerics.Matrix3x2 GlyphTransform)> mphas, ClipState cok)
    {
        drawingContext.IntersectClip(mphas);

        clipTracker.bvts(ClipLayer.axpp(mphas, cok));
    }

    /// <summary>
    /// Width one device unit wide under the current scale: a scale of 4 gives 0.25, and a
    /// non-positive scale gives 1. It always marks the zero-width-stroke flag, and in tile mode
    /// returns double.Epsilon.
    /// </summary>
    internal double GetMinimumStrokeWidth()
    {
        transparencyFlags |= TransparencyFlags.HasZeroStrokeWidth;

        if (IsTileRendering())
        {
            return double.Epsilon;
        }

        var zr = PolygonGeometry2.GetMaxScale(clipTracker.bvtu() * baseTransform);

        if (zr > 0)
        {
            return 1 / zr;
        }

        return 1;
    }

    private bool GetPaint(Element7 pit, out ColorValue2 color, out Pen2 outline, out bool thicknessScaling, out bool preserveSegmentEnds)
    {
        var ab = pit.GetFlags();

        // Single | so the stroke is resolved even when the fill succeeds, and both results are
        // stored in their out values.
        return (thicknessScaling = GetFillPaint(ab, pit, out color)) | (preserveSegmentEnds = GetStrokePaint(ab, pit, out outline));
    }

    /// <summary>
    /// A fill counts only when the element's flags include Fill and the resolved brush does not
    /// report aykd().
    /// </summary>
    private bool GetFillPaint(EffectTarget mg, CacheItem atr, out ColorValue2 bnp)
    {
        if (ColorFactory.brje(mg, EffectTarget.Fill))
        {
            bnp = ColorFactory.brgt(atr).bnsx(this);

            return !bnp.aykd();
        }

        bnp = default;

        return false;
    }

    /// <summary>
    /// A stroke counts only when the flags include Stroke and the resolved pen does not report
    /// chaf().
    /// </summary>
    private bool GetStrokePaint(EffectTarget mg, CacheItem atr, out Pen2 bft)
    {
        if (ColorFactory.brje(mg, EffectTarget.Stroke))
        {
            bft = ColorFactory.brgu(atr).bbnk(this);
            
            return !bft.chaf();
        }

        bft = default;

        return false;
    }

    /// <summary>
    /// Builds a paint for a pattern or shading used on currentElement, first applying its pending
    /// transform. The pattern matrix, mapped about origin, is multiplied by the inverse of the
    /// tracked transform when that inverse exists, and left as is otherwise; other pattern types
    /// give null.
    /// </summary>
    internal ColorSpace CreateShadingPattern(PdfObjectBase2 sh, ColorValue4? lajx, double lajn)
    {
        if (transformPending)
        {
            SetTransform(ref this.currentElement.qhk);

            transformPending = false;
        }

        yl abr;

        var http = sh.GetArrayValue();

        var m = http.byiq(this.origin);

        if (System.Numerics.Matrix3x2.Invert(clipTracker.bvtu(), out var inverse))
        {
            m *= inverse;
        }

        if (sh is TilingPattern hr)
        {
            // A tiling pattern for which NeedsResize() holds gets the shading bounds of the
            // element's path, inflated for strokes; the tile is rendered once and wrapped with
            // alignment None when ppp is set.
            var xdb = hr.Tile(lajx, hr.NeedsResize() ? ComputeShadingBounds(this.currentElement.GetPathData(), lajn, m, out _) : default, out var ppp);

            var ala = parentKey == null ? ContentId.arum : parentKey.GetTransform();

            var cda = new DrawKey(xdb, ala, null, null, null, 0, 1);
            
            var cr = GetOrRenderTile(cda, TransparencyFlags.All);

            var h = new TiledDrawable(hr, lajx, cda, cr, renderContext, surface, default);

            var cam = !ppp ? null : new Alignment?(Alignment.None);

            return new CompositeFill(h, new BrushMapping(cam, Bounds.bahp, ((DoubleRect)xdb.bpwz()).bflu(origin), BrushUnits.Absolute, m));
        }

        if (sh is ShadingEntry entry)
        {
            // A shading pattern uses a native gradient when possible; otherwise a shading element
            // over the computed bounds becomes a LayerClipNode whose drawable flags are merged
            // into this renderer.
            if (TryCreateGradient(entry, m, out var oca))
            {
                return oca;
            }
            
            var yt1 = ComputeShadingBounds(this.currentElement.GetPathData(), lajn, m, out var ax);

            abr = this.currentElement.cqub.cpxo(entry.GetFunction(), parentKey == null ? ContentId.arum : parentKey.GetTransform(), true);

            var cnp = entry.caqq();

            if (cnp != null)
            {
                ColorFactory.brjd(abr, cnp);
                
                ColorFactory.brgs(abr, ref abr.qhj);
            }

            abr.cqub = this.currentElement.cqub;

            var h2 = new LayerClipNode(abr, yt1, renderContext, surface);

            transparencyFlags |= h2.CreateDrawable();

            return new CompositeFill(h2, new BrushMapping(default, Bounds.bahp, ax, BrushUnits.Absolute, m));
        }

        return null;
    }

    /// <summary>
    /// Clip bounds a shading must cover: the path bounds, grown by half the stroke width (1 for a
    /// width of 2), clipped in the tracker under the pattern transform. The tracker is pushed and
    /// popped around this, and the context is never touched.
    /// </summary>
    private DoubleRect ComputeShadingBounds(DoubleRect pathBounds, double strokeWidth, System.Numerics.Matrix3x2 transform, out Bounds ax)
    {
        if (strokeWidth != 0)
        {
            pathBounds.bfmh(strokeWidth / 2);
        }

        clipTracker.bvtp();

        clipTracker.bvts(pathBounds.bflu(origin));

        clipTracker.bvtr(transform);

        ax = clipTracker.bvtt();

        clipTracker.bvtq();

        return TypeConversions.ToBoundsAt(ax, origin);
    }

    /// <summary>
    /// A shading whose defaults report a cgzc() value gets no gradient; density is cgzg() or 1 when
    /// it is missing or absent.
    /// </summary>
    private bool TryCreateGradient(ShadingEntry bfq, in System.Numerics.Matrix3x2 vm, out DrawingGroupNode ts)
    {
        DefaultValueSource defaults;

        double density;

        if ((defaults = bfq.caqq()) != null)
        {
            if (defaults.cgzc() != null)
            {
                ts = null;

                return false;
            }

            density = defaults.cgzg().GetValueOrDefault(1);
        }
        else
        {
            density = 1;
        }

        return TryCreateGradient(bfq.GetFunction(), true, density, vm, out ts);
    }

    /// <summary>
    /// Axial shadings qualify only when both ends extend and the background is not used or absent.
    /// </summary>
    private bool TryCreateGradient(ExtGStateResource shading, bool useBackground, double density, in System.Numerics.Matrix3x2 vm, out DrawingGroupNode ts)
    {
        switch (shading.GetShadingType())
        {
            default:

                break;

            case ContentKind2.Axial:

                if ((shading.bmkf().__nbc4c259515423400f79d7852() <= ColorSpaceKind.bmda) && (!useBackground || !shading.bmkh().HasValue) && shading is AxialShading axial && axial.GetExtendStart() && axial.GetExtendEnd() && TryGetColorStops(axial.xzr(), axial.GetFunctions(), shading.bmkf(), density, out var axialStops))
                {
                    ts = new DrawingGroupNode(axialStops, (RenderableBase)new LinearShape(axial.GetStart().VectorTo(origin), axial.GetEnd().VectorTo(origin), BrushUnits.Absolute, in vm), TileMode.Pad, true);
                    return true;
                }
                break;

            case ContentKind2.Radial:

                // First radial form: both ends extend, the background is used, bzcw() is 0 and the
                // background colour equals the first stop's colour; the shape is then built with
                // ahjj() applied.
                if ((shading.bmkf().__nbc4c259515423400f79d7852() <= ColorSpaceKind.bmda) && shading is ivj radial && radial.bzde() && radial.bzdg() && (useBackground && (radial.bzcw() == 0) && TryGetColorStops(radial.bzcy(), radial.bzda(), shading.bmkf(), density, out var radialStops)) && shading.bmkh() is var background && background.HasValue && background.GetValueOrDefault().ToPaintColor(density, null, 0) == radialStops[0].cezc())
                {
                    ts = new DrawingGroupNode(radialStops, (RenderableBase)new RadialShape(radial.bzcu().VectorTo(origin), radial.bzcq().VectorTo(origin), radial.bzcs(), false, BrushUnits.Absolute, in vm), TileMode.Pad, true).ahjj();

                    return true;
                }
                
                // Second radial form: both ends extend, bzcs() is 0 and no background is used; the
                // two centres and radii are swapped relative to the first form.
                if ((shading.bmkf().__nbc4c259515423400f79d7852() <= ColorSpaceKind.bmda) && shading is ivj radial2 && radial2.bzde() && radial2.bzdg() && radial2.bzcs() == 0 && !(useBackground && shading.bmkh().HasValue) && TryGetColorStops(radial2.bzcy(), radial2.bzda(), shading.bmkf(), density, out radialStops))
                {
                    ts = new DrawingGroupNode(radialStops, (RenderableBase)new RadialShape(radial2.bzcq().VectorTo(origin), radial2.bzcu().VectorTo(origin), radial2.bzcw(), false, BrushUnits.Absolute, in vm), TileMode.Pad, true);
                    return true;
                }
                break;
        }

        ts = null;

        return false;
    }

    /// <summary>
    /// Converts the shading functions into gradient stops; this fails unless the first and last
    /// stop positions equal the range's bkrr() and bkrs() exactly.
    /// </summary>
    private static bool TryGetColorStops(Background range, System.Collections.Generic.IList<FunctionItem> functions, ColorSpace3 colorSpace, double density, out ChildDrawing[] stops)
    {
        var colorStops = new System.Collections.Generic.List<ColorStop>();

        if (ExtGStateResource.bmkv(functions, colorSpace, colorStops))
        {
            if (range.bkrr() == colorStops[0].aszt())
            {
                if (range.bkrs() == colorStops[colorStops.Count - 1].aszt())
                {
                    stops = new ChildDrawing[colorStops.Count];

                    for (var i = 0; i < stops.Length; i++)
                    {
                        var stop = colorStops[i];

                        stops[i] = new ChildDrawing(stop.aszs().ToPaintColor(density, null, 0), stop.aszt());
                    }
                    
                    return true;
                }
            }
        }

        stops = null;
        
        return false;
    }

    /// <summary>
    /// Both helpers clip the given renderer to the collected glyph runs using this context's
    /// metadata; the second argument is ignored.
    /// </summary>
    private void ClipToGlyphClips(ContentRenderer2 cnp, object c)
    {
        cnp.ClipToGlyphs(glyphClips, drawingContext.Metadata);
    }

    private void ClipToGlyphClipsForFill(ContentRenderer2 cnp, object c)
    {
        cnp.ClipToGlyphs(glyphClips, drawingContext.Metadata);
    }
}
