internal sealed partial class SvgDrawingContext2 : DrawingContext3 {
    /// <summary>
    /// Holds the writer context that supplies the XML writer, scale, options, fonts,
    /// pending-element list and ID generator that every write in this class goes through.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly PdfXmlWriteContext writeContext;

    /// <summary>
    /// Source of nesting level, depth, cached images and recorded image sources; it is shared with
    /// any nested context created for pattern tiles.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly IDocumentSource documentSource;

    /// <summary>
    /// Saves openElementCount at each Push so that Pop can end every element opened since then.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Collections.Generic.Stack<int> elementCountStack = new System.Collections.Generic.Stack<int>();

    /// <summary>
    /// Saves currentTransform at each Push so that Pop can restore it; it is paired one-to-one with
    /// elementCountStack.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Collections.Generic.Stack<System.Numerics.Matrix3x2> transformStack = new System.Collections.Generic.Stack<System.Numerics.Matrix3x2>();

    /// <summary>
    /// One LayerState per open PushLayer; the bottom entry is the root layer, and only the root
    /// decides whether output is rasterized.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Collections.Generic.Stack<SvgDrawingContext2.LayerState> layerStack = new System.Collections.Generic.Stack<SvgDrawingContext2.LayerState>();

    /// <summary>
    /// Drawing calls buffered by Record while rasterLayers is null; each entry takes the target
    /// layers as its argument, and Close discards whatever is left.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Collections.Generic.List<System.Action<DrawingLayers>> pendingActions = new System.Collections.Generic.List<System.Action<DrawingLayers>>();

    /// <summary>
    /// Surfaces of the target layers, pushed and popped by the recorded PushLayer and PopLayer
    /// actions; Close disposes any that are still on the stack.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Collections.Generic.Stack<ImageFrame<Pixel>> surfaceStack = new System.Collections.Generic.Stack<ImageFrame<Pixel>>();

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Collections.Generic.Dictionary<CachedImage, DoubleSize> imageSizes = new System.Collections.Generic.Dictionary<CachedImage, DoubleSize>();

    /// <summary>
    /// Accumulated transform from PrependTransform; vector elements receive it as their render
    /// transform, and clip geometry has it baked in.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.Numerics.Matrix3x2 currentTransform = System.Numerics.Matrix3x2.Identity;

    /// <summary>
    /// Count of XML elements this context has started and not yet ended, including the root element
    /// opened by the constructor; Pop, PopLayer and Close end elements down to a saved count.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int openElementCount;

    /// <summary>
    /// Makes Close run its work only once.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool closed;

    /// <summary>
    /// Target set by BeginHyperlink and consumed by EndHyperlink; it is null when no link is
    /// pending.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string hyperlinkTarget;

    /// <summary>
    /// Raster target; while it is non-null, Record runs each drawing call on it at once instead of
    /// buffering the call.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private DrawingLayers rasterLayers;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private RenderCache renderCache;

    /// <summary>
    /// Pixels per drawing unit of the raster surface; WriteRasterizedLayer divides pixel
    /// coordinates by it to get drawing units.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private double rasterScale;

    /// <summary>
    /// The outermost open layer, or null when no layer is open; its IsIsolated flag switches the
    /// whole layer tree to raster-only output.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private SvgDrawingContext2.LayerState rootLayer;

    /// <summary>
    /// Opens the root element and sets openElementCount to 1, so that Close later ends this element
    /// together with any others still open.
    /// </summary>
    internal SvgDrawingContext2(PdfXmlWriteContext context, IDocumentSource source) {
        writeContext = context;
        documentSource = source;
        writeContext.GetWriter().WriteStartElement(ResourceStrings.ResolveString(1898283747), ResourceStrings.ResolveString(1898283792));
        // A scale other than 1 becomes a scale matrix on the root element, so everything written
        // inside is scaled as a group; for example, a scale of 2 writes the matrix 2, 0, 0, 2, 0,
        // 0.
        if (writeContext.GetScale() != 1) {
            writeContext.GetWriter().WriteAttributeString(ResourceStrings.ResolveString(1898283815), FormatMatrix(System.Numerics.Matrix3x2.CreateScale((float)writeContext.GetScale())));
        }
        openElementCount = 1;
    }

    /// <summary>
    /// True only while a root layer exists and has been marked isolated; in that state drawing
    /// calls are recorded for the raster target and produce no vector markup.
    /// </summary>
    private bool IsRasterizing() {
        return rootLayer?.IsIsolated ?? false;
    }

    /// <summary>
    /// Both numbers are forwarded to documentSource, and the setter writes the depth back to it.
    /// </summary>
    public override int PageNumber => documentSource.GetNestingLevel();

    public override int LineNumber {
        get {
            return documentSource.GetDepth();
        }

        set {
            documentSource.SetDepth(value);
        }
    }

    /// <summary>
    /// This context produces no signatures and no bookmarks.
    /// </summary>
    public override object SignatureDetached => null;

    public override bool CreateBookmarksUsingHeadings => false;

    public override bool CreateBookmarksUsingBookmarks => false;

    /// <summary>
    /// Decides whether a layer mask can stay as vector markup: a null mask (or a null Flatten
    /// result) passes, luminosity masks and masks with alpha-mask entries fail, a solid paint
    /// passes, and any other paint must pass CanWriteBrush.
    /// </summary>
    private static bool CanWriteMask(MaskedPaint mask) {
        MaskedPaint flattened = mask?.Flatten();
        if (flattened == null) {
            return true;
        }
        if (flattened.GetLuminosityMask() || flattened.GetAlphaMask().Count != 0) {
            return false;
        }
        if (flattened.GetPaint().jeq().IsSolid()) {
            return true;
        }
        return CanWriteBrush(flattened.GetPaint());
    }

    /// <summary>
    /// A brush is writable as vector markup when it is empty or solid, a pattern with a drawable
    /// tile, or a linear or radial gradient whose stops are all solid colors.
    /// </summary>
    private static bool CanWriteBrush(Brush4 brush) {
        // jep() is the empty case referred to in the summary above; both it and a solid paint are
        // written directly as attributes.
        if (brush.jep() || brush.jeq().IsSolid()) {
            return true;
        }
        if (brush.jeq() is PatternPaint pattern) {
            // A pattern is accepted only when its tile can be written as a visual brush.
            return CanWritePattern(pattern);
        }
        // Anything other than a pattern must be a LinearGradientBrush whose shader is linear or
        // radial; any other paint type makes the caller rasterize.
        if (!((brush.jeq() as LinearGradientBrush) is LinearGradientBrush gradient)) {
            return false;
        }
        if (!(gradient.GetTransform() is LinearGradientShader || gradient.GetTransform() is RadialGradient)) {
            return false;
        }
        // A single non-solid stop rejects the whole gradient, because WriteBrush writes each stop
        // only as a plain color.
        for (int i = 0; i < gradient.GetStopCount(); i++) {
            if (!gradient[i].lsn().jeq().IsSolid()) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Reports whether a clip leaves the page untouched, so IntersectClip can skip writing a clip
    /// group. It needs a positive, finite page size, finite non-degenerate bounds, a first figure
    /// whose aftn() is true, and an axis-aligned or quarter-turn matrix; the transformed corners
    /// must then reach from 0,0 out to the page width and height.
    /// </summary>
    private static bool CoversViewport(PathGeometry4 clip, System.Numerics.Matrix3x2 transform, DoubleSize size) {
        if (size.GetWidth() <= 0 || size.GetHeight() <= 0 || System.Double.IsNaN(size.GetWidth()) || System.Double.IsNaN(size.GetHeight()) || System.Double.IsInfinity(size.GetWidth()) || System.Double.IsInfinity(size.GetHeight())) {
            return false;
        }
        if (!clip.afsq(out PreciseRect bounds) || bounds.IsDegenerate()) {
            return false;
        }
        var figures = clip.afsh();
        // Only the first figure is read, and only its aftn() flag is checked.
        if (!(figures.MoveNext() && ((PathGeometry4.PathFigure)figures.Current).aftn())) {
            return false;
        }
        var left = bounds.GetLeft();
        var top = bounds.GetTop();
        var right = bounds.GetRight();
        var bottom = bounds.GetBottom();
        if (System.Double.IsNaN(left) || System.Double.IsNaN(top) || System.Double.IsNaN(right) || System.Double.IsNaN(bottom) || System.Double.IsInfinity(left) || System.Double.IsInfinity(top) || System.Double.IsInfinity(right) || System.Double.IsInfinity(bottom)) {
            return false;
        }
        // With System.Numerics row vectors, the clip's own matrix is applied first and the current
        // transform second.
        var matrix = clip.afrx() * transform;
        // This rejects matrices that mix shear or rotation with scaling; a pure swap of axes (M11
        // and M22 both 0) is still accepted, because the box of its four corners remains exact.
        if ((matrix.M12 != 0 || matrix.M21 != 0) && (matrix.M11 != 0 || matrix.M22 != 0)) {
            return false;
        }
        // All four corners are transformed because a flip or swap of axes can send any corner to
        // the minimum; for example, on a 100 by 50 page, bounds 0,0 to 100,50 with the identity
        // matrix give min 0,0 and max 100,50, so the clip is skipped.
        var point = new System.Numerics.Vector2((float)left, (float)top);
        var topLeft = MatrixExtensions.TransformPoint(matrix, point);
        point = new System.Numerics.Vector2((float)right, (float)top);
        var topRight = MatrixExtensions.TransformPoint(matrix, point);
        point = new System.Numerics.Vector2((float)left, (float)bottom);
        var bottomLeft = MatrixExtensions.TransformPoint(matrix, point);
        point = new System.Numerics.Vector2((float)right, (float)bottom);
        var bottomRight = MatrixExtensions.TransformPoint(matrix, point);
        var minX = System.Math.Min(System.Math.Min(topLeft.X, topRight.X), System.Math.Min(bottomLeft.X, bottomRight.X));
        var minY = System.Math.Min(System.Math.Min(topLeft.Y, topRight.Y), System.Math.Min(bottomLeft.Y, bottomRight.Y));
        var maxX = System.Math.Max(System.Math.Max(topLeft.X, topRight.X), System.Math.Max(bottomLeft.X, bottomRight.X));
        var maxY = System.Math.Max(System.Math.Max(topLeft.Y, topRight.Y), System.Math.Max(bottomLeft.Y, bottomRight.Y));
        return minX <= 0 && minY <= 0 && maxX >= size.GetWidth() && maxY >= size.GetHeight();
    }

    /// <summary>
    /// A pattern can be written as a tile only when its mask is a TransformedBrush with the default
    /// stretch mode, its viewbox has positive width and height, and it has drawable content of
    /// positive size.
    /// </summary>
    private static bool CanWritePattern(PatternPaint pattern) {
        if (!(pattern.GetMask() is TransformedBrush brush) || brush.GetStretchMode() != default) {
            return false;
        }
        if (brush.GetViewbox().GetWidth() <= 0 || brush.GetViewbox().GetHeight() <= 0) {
            return false;
        }
        var content = pattern.GetSource();
        if (content == null || content.Size.GetWidth() <= 0 || content.Size.GetHeight() <= 0) {
            return false;
        }
        return content.IsDrawable;
    }

    /// <summary>
    /// Writes the mapping-mode attribute (chosen by whether shader.nwb() is default), the spread
    /// method by its enum name, and the shader matrix nwa only when that matrix is not the
    /// identity.
    /// </summary>
    private static void WriteGradientAttributes(System.Xml.XmlWriter writer, GradientShader shader, LinearGradientBrush gradient) {
        writer.WriteAttributeString(ResourceStrings.ResolveString(1898283853), shader.nwb() == default ? ResourceStrings.ResolveString(1898283875) : ResourceStrings.ResolveString(1898283903));
        writer.WriteAttributeString(ResourceStrings.ResolveString(1898283922), gradient.GetSpreadMethod().ToString());
        if (!shader.nwa.IsIdentity) {
            writer.WriteAttributeString(ResourceStrings.ResolveString(1898324457), FormatMatrix(shader.nwa));
        }
    }

    /// <summary>
    /// Builds the per-glyph index string: entries are separated by ';', and each holds a glyph id
    /// and a rounded advance, plus x and y offsets when either is nonzero. Advances and offsets are
    /// scaled by 100 divided by the value from the font context's avjn().
    /// </summary>
    private static string BuildIndices(GlyphRun4 glyphRun) {
        var glyphIds = glyphRun.GetGlyphIds();
        var advances = glyphRun.GetAdvanceWidths();
        var offsets = glyphRun.GetOffsets();
        var builder = new System.Text.StringBuilder(glyphIds.Count * 12);
        var scale = 100d / glyphRun.Context.lyl().baam().avjn();
        var position = 0d;
        int rounded = 0;
        int index = 0;
        // index runs across all clusters, so the aoox() glyph counts of the clusters must add up
        // to the number of glyph ids, advances and offsets.
        foreach (var cluster in glyphRun.GetClusterEnumerator().GetEnumerator()) {
            for (int k = 0; k < cluster.aoox(); k++) {
                if (index > 0) {
                    builder.Append(';');
                }
                // A cluster that does not map one to one gets a "(aoow:aoox)" prefix on its first
                // glyph only; for example, two glyphs for one character write "(1:2)" before the
                // first glyph.
                if (k == 0 && (cluster.aoow() != 1 || cluster.aoox() != 1)) {
                    builder.Append('(').Append(cluster.aoow()).Append(':').Append(cluster.aoox()).Append(')');
                }
                // Positions are accumulated unrounded and each advance is the difference of
                // rounded totals, so rounding errors never add up; for example, scaled advances of
                // 33.3 each give totals 33, 67 and 100 and advances 33, 34 and 33.
                position += advances[index] * scale;
                int advance = (int)System.Math.Round(position) - rounded;
                rounded = (int)System.Math.Round(position);
                builder.Append(glyphIds[index]).Append(',').Append(advance);
                var offset = offsets[index];
                if (offset.GetColumn() != 0 || offset.GetRow() != 0) {
                    builder.Append(',').Append(FormatDouble(offset.GetColumn() * scale)).Append(',').Append(FormatDouble(offset.GetRow() * scale));
                }
                index++;
            }
        }
        return builder.ToString();
    }

    /// <summary>
    /// Writes the attribute only for segments that are not stroked, so stroked segments rely on the
    /// attribute's absence.
    /// </summary>
    private static void WriteStrokedAttribute(System.Xml.XmlWriter writer, bool isStroked) {
        if (!isStroked) {
            writer.WriteAttributeString(ResourceStrings.ResolveString(1898283965), ResourceStrings.ResolveString(1898379109));
        }
    }

    private static string FormatPoint(System.Numerics.Vector2 point) {
        return FormatDouble(point.X) + ResourceStrings.ResolveString(1898437281) + FormatDouble(point.Y);
    }

    /// <summary>
    /// Sends a drawing call to the raster target. The value of bqvy is captured now so that a
    /// buffered call replays with the value it had when it was made, not the value current at
    /// replay time.
    /// </summary>
    private void Record(System.Action<DrawingLayers> action) {
        var measurer = bqvy;
        if (rasterLayers != null) {
            rasterLayers.bqvy = measurer;
            action(rasterLayers);
        } else {
            pendingActions.Add((DrawingLayers target) => {
                target.bqvy = measurer;
                action(target);
            });
        }
    }

    /// <summary>
    /// Turns the part of the raster surface changed since the root layer's snapshot into one image.
    /// It finds the bounding box of pixels whose four channels differ, copies that box into a new
    /// frame, encodes it and writes it as a pending image path.
    /// </summary>
    private void WriteRasterizedLayer(SvgDrawingContext2.LayerState layer) {
        var snapshot = layer.Snapshot;
        try {
            // The snapshot is cleared from the layer before use and disposed in the finally block,
            // so it is released even when the encoding or the write throws.
            layer.Snapshot = null;
            var surface = rasterLayers.GetSurface();
            // The box starts out inverted (left and top at the far edge, right and bottom at -1),
            // so any changed pixel shrinks it, and right less than left afterwards means nothing
            // changed.
            int left = surface.__nc4b9d14dbab6598351e501c1();
            int top = surface.GetPixelHeight();
            int right = -1;
            int bottom = -1;
            for (int y = 0; y < surface.GetPixelHeight(); y++) {
                for (int x = 0; x < surface.__nc4b9d14dbab6598351e501c1(); x++) {
                    var current = surface[x, y];
                    var original = snapshot[x, y];
                    if (current.bias != original.bias || current.biar != original.biar || current.biaq != original.biaq || current.biap != original.biap) {
                        left = System.Math.Min(left, x);
                        top = System.Math.Min(top, y);
                        right = System.Math.Max(right, x);
                        bottom = System.Math.Max(bottom, y);
                    }
                }
            }
            if (right < left) {
                return;
            }
            // The region's size is inclusive of both edges; for example, changed columns 10
            // through 29 make a width of 20.
            using var region = new ImageFrame<Pixel>(right - left + 1, bottom - top + 1);
            for (int y = 0; y < region.GetPixelHeight(); y++) {
                for (int x = 0; x < region.__nc4b9d14dbab6598351e501c1(); x++) {
                    region[x, y] = surface[x + left, y + top];
                }
            }
            using var stream = new System.IO.MemoryStream();
            region.sgp(stream, new gyw());
            stream.Position = 0;
            // Pixel bounds are converted to drawing units; for example, with rasterScale 2, left
            // 10 and width 20 become 5 and 10.
            WriteImagePath(new CachedImage(stream, null, null), new PreciseRect(left / rasterScale, top / rasterScale, region.__nc4b9d14dbab6598351e501c1() / rasterScale, region.GetPixelHeight() / rasterScale), true);
        } finally {
            snapshot?.Dispose();
        }
    }

    /// <summary>
    /// Writes a path element with its transform, fill, stroke attributes, brush children and
    /// geometry. If the fill or a visible stroke cannot be written as markup, the path goes to
    /// RasterizePath with the bounds that geometry.afsp computes for the stroke.
    /// </summary>
    private void WritePath(Brush4 fill, Stroke stroke, PathGeometry4 geometry) {
        if (!CanWriteBrush(fill) || !stroke.IsInvisible() && !CanWriteBrush(stroke.GetPaint())) {
            RasterizePath(fill, stroke, geometry, geometry.afsp(in stroke, true, PreciseRect.bgot, 0.25));
            return;
        }
        var writer = writeContext.GetWriter();
        writer.WriteStartElement(ResourceStrings.ResolveString(1898283949), ResourceStrings.ResolveString(1898283792));
        WriteRenderTransform(writer);
        // Solid paints become attributes and non-solid paints become child elements further down;
        // all attributes have to be written before the first child, because XmlWriter does not
        // allow attributes after element content.
        if (!fill.jep() && fill.jeq().IsSolid()) {
            writer.WriteAttributeString(ResourceStrings.ResolveString(1898283936), FormatColor(fill));
        }
        if (!stroke.IsInvisible()) {
            if (stroke.GetPaint().jeq().IsSolid()) {
                writer.WriteAttributeString(ResourceStrings.ResolveString(1898283995), FormatColor(stroke.GetPaint()));
            }
            writer.WriteAttributeString(ResourceStrings.ResolveString(1898283976), FormatDouble(stroke.GetThickness()));
            // A non-default cap is written to three attributes with the same value, so the start,
            // end and dash caps always match.
            if (stroke.GetCap() != default) {
                writer.WriteAttributeString(ResourceStrings.ResolveString(1898284022), stroke.GetCap().ToString());
                writer.WriteAttributeString(ResourceStrings.ResolveString(1898283039), stroke.GetCap().ToString());
                writer.WriteAttributeString(ResourceStrings.ResolveString(1898283014), stroke.GetCap().ToString());
            }
            if (stroke.GetJoin() != default) {
                writer.WriteAttributeString(ResourceStrings.ResolveString(1898283058), stroke.GetJoin().ToString());
            }
            // 10 is taken as the default miter limit, so only other values are written.
            if (stroke.GetMiterLimit() != 10) {
                writer.WriteAttributeString(ResourceStrings.ResolveString(1898283103), FormatDouble(stroke.GetMiterLimit()));
            }
            var dash = stroke.GetDash();
            // Unless dash.axkk() is true, the dash values are written space-separated, followed by
            // the dash offset axkh(); for example, dashes 3 and 1 give the text "3 1".
            if (!dash.axkk()) {
                var dashes = new System.Text.StringBuilder();
                for (int i = 0; i < dash.axki(); i++) {
                    if (i > 0) {
                        dashes.Append(' ');
                    }
                    dashes.Append(FormatDouble(dash[i]));
                }
                writer.WriteAttributeString(ResourceStrings.ResolveString(1898283078), dashes.ToString());
                writer.WriteAttributeString(ResourceStrings.ResolveString(1898283116), FormatDouble(dash.axkh()));
            }
        }
        if (!fill.jep() && !fill.jeq().IsSolid()) {
            writer.WriteStartElement(ResourceStrings.ResolveString(1898283163), ResourceStrings.ResolveString(1898283792));
            WriteBrush(writer, fill);
            writer.WriteEndElement();
        }
        if (!stroke.IsInvisible()) {
            if (!stroke.GetPaint().jeq().IsSolid()) {
                writer.WriteStartElement(ResourceStrings.ResolveString(1898283147), ResourceStrings.ResolveString(1898283792));
                WriteBrush(writer, stroke.GetPaint());
                writer.WriteEndElement();
            }
        }
        writer.WriteStartElement(ResourceStrings.ResolveString(1898283189), ResourceStrings.ResolveString(1898283792));
        WriteGeometry(writer, geometry);
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Resolves the cached image behind an ImageSource3 and writes it as an image-filled rectangle;
    /// a descriptor with resources or a bitmap registered with the owner context is required, and
    /// anything else throws NotSupportedException.
    /// </summary>
    private void WriteImage(ImageSource3 image, PreciseRect bounds) {
        if (image is ImageDescriptor descriptor && descriptor.resources != null) {
            WriteImagePath(documentSource.rqp(descriptor), bounds, false);
        } else if (image is BitmapImageSource bitmap && documentSource.GetOwnerContext()[bitmap] is CachedImage cached) {
            WriteImagePath(cached, bounds, false);
        } else {
            throw new System.NotSupportedException(ResourceStrings.ResolveString(1898283173));
        }
    }

    /// <summary>
    /// Writes a rectangle path filled with an image brush. The brush's viewbox covers the whole
    /// image size and its viewport is the given bounds, so the image is stretched to fill those
    /// bounds.
    /// </summary>
    private void WriteImagePath(CachedImage image, PreciseRect bounds, bool isPending) {
        var size = GetImageSize(image);
        var writer = writeContext.GetWriter();
        writer.WriteStartElement(ResourceStrings.ResolveString(1898283949), ResourceStrings.ResolveString(1898283792));
        // Pending (rasterized) images skip the render transform, so their bounds are used exactly
        // as given.
        if (!isPending) {
            WriteRenderTransform(writer);
        }
        if (isPending) {
            // The ID suffix is the list count before the Add, so it always equals the position of
            // these bounds in the pending list; for example, with two entries already present, the
            // suffix is 2 and the bounds go to index 2.
            writer.WriteAttributeString(ResourceStrings.ResolveString(1898283251), ResourceStrings.ResolveString(1898283238) + writeContext.GetPendingElements().Count.ToString(System.Globalization.CultureInfo.InvariantCulture));
            writeContext.GetPendingElements().Add(bounds);
        }
        writer.WriteStartElement(ResourceStrings.ResolveString(1898283163), ResourceStrings.ResolveString(1898283792));
        writer.WriteStartElement(ResourceStrings.ResolveString(1898283278), ResourceStrings.ResolveString(1898283792));
        // The image reference comes from the fonts object, keyed by the document name and the
        // image.
        writer.WriteAttributeString(ResourceStrings.ResolveString(1898283327), writeContext.GetFonts().__n53b1fc043638e58982b5c965(writeContext.GetDocumentName(), image));
        writer.WriteAttributeString(ResourceStrings.ResolveString(1898283305), ResourceStrings.ResolveString(1898283359) + FormatDouble(size.GetWidth()) + ResourceStrings.ResolveString(1898437281) + FormatDouble(size.GetHeight()));
        writer.WriteAttributeString(ResourceStrings.ResolveString(1898283346), ResourceStrings.ResolveString(1898283875));
        writer.WriteAttributeString(ResourceStrings.ResolveString(1898283389), FormatDouble(bounds.GetLeft()) + ResourceStrings.ResolveString(1898437281) + FormatDouble(bounds.GetTop()) + ResourceStrings.ResolveString(1898437281) + FormatDouble(bounds.GetWidth()) + ResourceStrings.ResolveString(1898437281) + FormatDouble(bounds.GetHeight()));
        writer.WriteAttributeString(ResourceStrings.ResolveString(1898283372), ResourceStrings.ResolveString(1898283875));
        writer.WriteAttributeString(ResourceStrings.ResolveString(1898283416), ResourceStrings.ResolveString(1898334462));
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteStartElement(ResourceStrings.ResolveString(1898283189), ResourceStrings.ResolveString(1898283792));
        WriteGeometry(writer, new PathGeometry4().afsg().__ne6d567265c16fb91d71c5d87(bounds, true, true).__nf28eb370c7df9fabe4d34c9d());
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    private void WriteRenderTransform(System.Xml.XmlWriter writer) {
        if (!currentTransform.IsIdentity) {
            writer.WriteAttributeString(ResourceStrings.ResolveString(1898283815), FormatMatrix(currentTransform));
        }
    }

    /// <summary>
    /// Writes a pattern as a tiled visual brush. The tile content is drawn by a nested
    /// SvgDrawingContext2 into a separate XML fragment, and that fragment is then copied into the
    /// current writer inside a new element.
    /// </summary>
    private void WriteVisualBrush(System.Xml.XmlWriter writer, PatternPaint pattern, double opacity) {
        var brush = pattern.GetMask() as TransformedBrush;
        // Checked again because WriteVisualBrush throws, rather than falling back, when the mask
        // is not a TransformedBrush with the default stretch mode.
        if (brush == null || brush.GetStretchMode() != default) {
            throw new System.NotSupportedException(ResourceStrings.ResolveString(1898283393));
        }
        var content = pattern.GetSource();
        var size = content.Size;
        writer.WriteStartElement(ResourceStrings.ResolveString(1898283461), ResourceStrings.ResolveString(1898283792));
        // An opacity of exactly 1 is left out.
        if (opacity != 1) {
            writer.WriteAttributeString(ResourceStrings.ResolveString(1898283511), FormatDouble(opacity));
        }
        writer.WriteAttributeString(ResourceStrings.ResolveString(1898283372), ResourceStrings.ResolveString(1898283875));
        // Each viewport mode maps to its own tile-mode string; a value outside the five cases
        // throws NotSupportedException.
        writer.WriteAttributeString(ResourceStrings.ResolveString(1898283416), brush.GetViewportMode() switch {
            null => ResourceStrings.ResolveString(1898334462),
            FontStyle4.None => ResourceStrings.ResolveString(1898283493),
            FontStyle4.Horizontal => ResourceStrings.ResolveString(1898284568),
            FontStyle4.Vertical => ResourceStrings.ResolveString(1898284556),
            FontStyle4.Both => ResourceStrings.ResolveString(1898284544),
            _ => throw new System.NotSupportedException(ResourceStrings.ResolveString(1898284597))
        });
        writer.WriteAttributeString(ResourceStrings.ResolveString(1898283346), ResourceStrings.ResolveString(1898283875));
        var viewport = brush.GetViewport();
        // The viewport is stored in fractions of the content size and is converted here; for
        // example, 0, 0, 0.5, 0.5 on 200 by 100 content gives 0, 0, 100 and 50.
        writer.WriteAttributeString(ResourceStrings.ResolveString(1898283305), FormatDouble(viewport.GetX() * size.GetWidth()) + ResourceStrings.ResolveString(1898437281) + FormatDouble(viewport.GetY() * size.GetHeight()) + ResourceStrings.ResolveString(1898437281) + FormatDouble(viewport.GetWidth() * size.GetWidth()) + ResourceStrings.ResolveString(1898437281) + FormatDouble(viewport.GetHeight() * size.GetHeight()));
        writer.WriteAttributeString(ResourceStrings.ResolveString(1898283389), FormatDouble(brush.GetViewbox().GetX()) + ResourceStrings.ResolveString(1898437281) + FormatDouble(brush.GetViewbox().GetY()) + ResourceStrings.ResolveString(1898437281) + FormatDouble(brush.GetViewbox().GetWidth()) + ResourceStrings.ResolveString(1898437281) + FormatDouble(brush.GetViewbox().GetHeight()));
        writer.WriteAttributeString(ResourceStrings.ResolveString(1898324457), FormatMatrix(brush.Transform2));
        writer.WriteStartElement(ResourceStrings.ResolveString(1898284627), ResourceStrings.ResolveString(1898283792));
        var builder = new System.Text.StringBuilder();
        // A fragment-level writer accepts content that has no single document root and writes no
        // XML declaration.
        using (var fragmentWriter = System.Xml.XmlWriter.Create(builder, new System.Xml.XmlWriterSettings {
            ConformanceLevel = System.Xml.ConformanceLevel.Fragment,
            OmitXmlDeclaration = true
        })) {
            // The nested context uses scale 1 and the content size, so the tile is drawn in its
            // own coordinates, independent of this page's scale and transforms.
            var nestedContext = new PdfXmlWriteContext(fragmentWriter, writeContext.GetDocumentName(), size, writeContext.GetFonts(), 1d);
            // The using block ends the nested context before its output is read below.
            using (var nested = new SvgDrawingContext2(nestedContext, documentSource)) {
                content.Draw(nested);
            }
            // Flushed so that builder holds all of the nested markup before it is copied.
            fragmentWriter.Flush();
            writer.WriteStartElement(ResourceStrings.ResolveString(1898283747), ResourceStrings.ResolveString(1898283792));
            nestedContext.WriteFragment(writer, builder.ToString());
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Records the path for the raster target first, and then writes vector markup only when not
    /// rasterizing.
    /// </summary>
    private protected override void DrawPathCore(Brush4 fill, Stroke stroke, PathGeometry4 geometry) {
        Record(target => target.DrawPath(fill, stroke, geometry));
        if (IsRasterizing()) {
            return;
        }
        WritePath(fill, stroke, geometry);
    }

    /// <summary>
    /// Formats a finite double with the invariant culture and rewrites any exponent form as plain
    /// digits; NaN and infinity throw NotSupportedException.
    /// </summary>
    internal static string FormatDouble(double value) {
        if (double.IsNaN(value) || double.IsInfinity(value)) {
            throw new System.NotSupportedException(ResourceStrings.ResolveString(1898284660));
        }
        var text = value.ToString(ResourceStrings.ResolveString(1898421578), System.Globalization.CultureInfo.InvariantCulture);
        int exponentIndex = text.IndexOf('E');
        if (exponentIndex < 0) {
            return text;
        }
        // The sign is removed before the mantissa is parsed and added back as a prefix at the end.
        bool negative = text[0] == '-';
        int exponent = int.Parse(text.Substring(exponentIndex + 1), System.Globalization.CultureInfo.InvariantCulture);
        var mantissa = text.Substring(negative ? 1 : 0, exponentIndex - (negative ? 1 : 0));
        int dotIndex = mantissa.IndexOf('.');
        // pointPosition is where the separator falls after the exponent is applied; for example, a
        // mantissa with its separator at index 1 and exponent -5 gives -4, so four zeros are
        // placed after the leading prefix and before the digits.
        int pointPosition = (dotIndex < 0 ? mantissa.Length : dotIndex) + exponent;
        var digits = mantissa.Replace(ResourceStrings.ResolveString(1898442050), string.Empty);
        if (pointPosition <= 0) {
            text = ResourceStrings.ResolveString(1898284690) + new string('0', -pointPosition) + digits;
        } else if (pointPosition >= digits.Length) {
            text = digits + new string('0', pointPosition - digits.Length);
        } else {
            text = digits.Insert(pointPosition, ResourceStrings.ResolveString(1898442050));
        }
        return negative ? ResourceStrings.ResolveString(1898408509) + text : text;
    }

    /// <summary>
    /// Writes all six matrix elements in the order M11, M12, M21, M22, M31, M32, joined by the same
    /// separator that FormatPoint uses.
    /// </summary>
    internal static string FormatMatrix(System.Numerics.Matrix3x2 matrix) {
        return FormatDouble(matrix.M11) + ResourceStrings.ResolveString(1898437281) + FormatDouble(matrix.M12) + ResourceStrings.ResolveString(1898437281) + FormatDouble(matrix.M21) + ResourceStrings.ResolveString(1898437281) + FormatDouble(matrix.M22) + ResourceStrings.ResolveString(1898437281) + FormatDouble(matrix.M31) + ResourceStrings.ResolveString(1898437281) + FormatDouble(matrix.M32);
    }

    /// <summary>
    /// The color is written as a prefix followed by alpha, red, green and blue, each formatted with
    /// the same format string; a brush whose jev() fails throws NotSupportedException.
    /// </summary>
    internal static string FormatColor(Brush4 brush) {
        if (!brush.jev(out byte alpha, out byte red, out byte green, out byte blue)) {
            throw new System.NotSupportedException(ResourceStrings.ResolveString(1898284683));
        }
        return ResourceStrings.ResolveString(1898374950) + alpha.ToString(ResourceStrings.ResolveString(1898405435), System.Globalization.CultureInfo.InvariantCulture) + red.ToString(ResourceStrings.ResolveString(1898405435), System.Globalization.CultureInfo.InvariantCulture) + green.ToString(ResourceStrings.ResolveString(1898405435), System.Globalization.CultureInfo.InvariantCulture) + blue.ToString(ResourceStrings.ResolveString(1898405435), System.Globalization.CultureInfo.InvariantCulture);
    }

    internal static void WriteGeometry(System.Xml.XmlWriter writer, PathGeometry4 geometry) {
        WriteGeometry(writer, geometry, System.Numerics.Matrix3x2.Identity);
    }

    /// <summary>
    /// Writes a geometry element with its fill rule, a combined matrix (the geometry's own matrix
    /// first, then transform), and one child element per figure holding that figure's segments.
    /// </summary>
    internal static void WriteGeometry(System.Xml.XmlWriter writer, PathGeometry4 geometry, System.Numerics.Matrix3x2 transform) {
        writer.WriteStartElement(ResourceStrings.ResolveString(1898284747), ResourceStrings.ResolveString(1898283792));
        writer.WriteAttributeString(ResourceStrings.ResolveString(1898284790), geometry.afrz() == FillRule2.Nonzero ? ResourceStrings.ResolveString(1898284827) : ResourceStrings.ResolveString(1898284773));
        var matrix = geometry.afrx() * transform;
        if (!matrix.IsIdentity) {
            writer.WriteAttributeString(ResourceStrings.ResolveString(1898324457), FormatMatrix(matrix));
        }
        bool figureOpen = false;
        // Each figure element is left open so that the segments after it are written as its
        // children; it is ended when the next figure begins or after the loop.
        using (var segments = geometry.afsh()) {
            while (segments.MoveNext()) {
                var segment = segments.Current;
                var kind = segment.afyo();
                switch (kind) {
                case PathGeometry4.SegmentKind.Figure:
                    if (figureOpen) {
                        writer.WriteEndElement();
                    }
                    var figure = (PathGeometry4.PathFigure)segment;
                    writer.WriteStartElement(ResourceStrings.ResolveString(1898284809), ResourceStrings.ResolveString(1898283792));
                    writer.WriteAttributeString(ResourceStrings.ResolveString(1898284858), FormatPoint(figure.aftm()));
                    if (!figure.aftn()) {
                        writer.WriteAttributeString(ResourceStrings.ResolveString(1898284843), ResourceStrings.ResolveString(1898379109));
                    }
                    if (figure.afto()) {
                        writer.WriteAttributeString(ResourceStrings.ResolveString(1898284890), ResourceStrings.ResolveString(1898379135));
                    }
                    figureOpen = true;
                    break;
                case PathGeometry4.SegmentKind.Line:
                    var line = (PathGeometry4.LineSegment)segment;
                    writer.WriteStartElement(ResourceStrings.ResolveString(1898284873), ResourceStrings.ResolveString(1898283792));
                    writer.WriteAttributeString(ResourceStrings.ResolveString(1898284919), FormatPoint(line.afui()));
                    WriteStrokedAttribute(writer, line.afuj());
                    writer.WriteEndElement();
                    break;
                case PathGeometry4.SegmentKind.Bezier:
                    var bezier = (PathGeometry4.BezierSegment)segment;
                    writer.WriteStartElement(ResourceStrings.ResolveString(1898284900), ResourceStrings.ResolveString(1898283792));
                    // A cubic segment writes its three points into one attribute, joined by a
                    // separator different from the one inside each point.
                    writer.WriteAttributeString(ResourceStrings.ResolveString(1898284919), FormatPoint(bezier.afyy()) + ResourceStrings.ResolveString(1898437289) + FormatPoint(bezier.afyz()) + ResourceStrings.ResolveString(1898437289) + FormatPoint(bezier.afza()));
                    WriteStrokedAttribute(writer, bezier.afzb());
                    writer.WriteEndElement();
                    break;
                case PathGeometry4.SegmentKind.QuadraticBezier:
                    var quadratic = (PathGeometry4.QuadraticSegment)segment;
                    writer.WriteStartElement(ResourceStrings.ResolveString(1898284940), ResourceStrings.ResolveString(1898283792));
                    writer.WriteAttributeString(ResourceStrings.ResolveString(1898284919), FormatPoint(quadratic.afzt()) + ResourceStrings.ResolveString(1898437289) + FormatPoint(quadratic.afzu()));
                    WriteStrokedAttribute(writer, quadratic.afzv());
                    writer.WriteEndElement();
                    break;
                case PathGeometry4.SegmentKind.Arc:
                    var arc = (PathGeometry4.ArcSegment)segment;
                    writer.WriteStartElement(ResourceStrings.ResolveString(1898284973), ResourceStrings.ResolveString(1898283792));
                    writer.WriteAttributeString(ResourceStrings.ResolveString(1898285022), FormatPoint(arc.afwv()));
                    writer.WriteAttributeString(ResourceStrings.ResolveString(1898285010), FormatDouble(arc.afwu().GetWidth()) + ResourceStrings.ResolveString(1898437281) + FormatDouble(arc.afwu().GetHeight()));
                    writer.WriteAttributeString(ResourceStrings.ResolveString(1898284997), FormatDouble(arc.afwy()));
                    // The arc's afwx() flag is written with XmlConvert, which gives lowercase true
                    // or false.
                    writer.WriteAttributeString(ResourceStrings.ResolveString(1898285041), System.Xml.XmlConvert.ToString(arc.afwx()));
                    writer.WriteAttributeString(ResourceStrings.ResolveString(1898285026), arc.afww() ? ResourceStrings.ResolveString(1898284086) : ResourceStrings.ResolveString(1898284047));
                    WriteStrokedAttribute(writer, arc.afwz());
                    writer.WriteEndElement();
                    break;
                }
            }
        }
        if (figureOpen) {
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a non-solid brush as markup: a writable pattern becomes a visual brush; otherwise the
    /// paint must be a linear or radial gradient, and anything else throws NotSupportedException.
    /// </summary>
    internal void WriteBrush(System.Xml.XmlWriter writer, Brush4 brush) {
        if (brush.jeq() is PatternPaint pattern && CanWritePattern(pattern)) {
            WriteVisualBrush(writer, pattern, brush.jer());
            return;
        }
        var gradient = (brush.jeq() as LinearGradientBrush) ?? throw new System.NotSupportedException(ResourceStrings.ResolveString(1898284070));
        var shader = gradient.GetTransform();
        if (shader is LinearGradientShader linear) {
            writer.WriteStartElement(ResourceStrings.ResolveString(1898284146), ResourceStrings.ResolveString(1898283792));
            writer.WriteAttributeString(ResourceStrings.ResolveString(1898284858), FormatPoint(linear.biel()));
            writer.WriteAttributeString(ResourceStrings.ResolveString(1898284180), FormatPoint(linear.biem()));
            WriteGradientAttributes(writer, linear, gradient);
        } else if (shader is RadialGradient radial) {
            writer.WriteStartElement(ResourceStrings.ResolveString(1898284171), ResourceStrings.ResolveString(1898283792));
            writer.WriteAttributeString(ResourceStrings.ResolveString(1898284205), FormatPoint(radial.axkx()));
            writer.WriteAttributeString(ResourceStrings.ResolveString(1898284250), FormatPoint(radial.axky()));
            writer.WriteAttributeString(ResourceStrings.ResolveString(1898284239), FormatDouble(radial.axkz()));
            // The same radius value axkz() is written to both radius attributes.
            writer.WriteAttributeString(ResourceStrings.ResolveString(1898284285), FormatDouble(radial.axkz()));
            WriteGradientAttributes(writer, radial, gradient);
        } else {
            throw new System.NotSupportedException(ResourceStrings.ResolveString(1898284275));
        }
        // The stop-collection element name depends on the gradient kind chosen above.
        writer.WriteStartElement(shader is LinearGradientShader ? ResourceStrings.ResolveString(1898284370) : ResourceStrings.ResolveString(1898284346), ResourceStrings.ResolveString(1898283792));
        for (int i = 0; i < gradient.GetStopCount(); i++) {
            var stop = gradient[i];
            writer.WriteStartElement(ResourceStrings.ResolveString(1898284394), ResourceStrings.ResolveString(1898283792));
            // Each stop's opacity is multiplied by the brush opacity; for example, a stop at 0.5
            // in a brush at 0.4 is written with 0.2.
            writer.WriteAttributeString(ResourceStrings.ResolveString(1898284437), FormatColor(stop.lsn().jfc(stop.lsn().jer() * brush.jer())));
            writer.WriteAttributeString(ResourceStrings.ResolveString(1898284425), FormatDouble(stop.lso()));
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// The returned context and the image source are the same RecordedDrawingContext, registered
    /// with documentSource under the key so that GetImageSource can find it later.
    /// </summary>
    protected override DrawingContext3 CreateImageSourceCore(object key, DoubleSize size, out ImageSource3 imageSource) {
        var recorded = new RecordedDrawingContext(size, key, null);
        documentSource.rqo(key, recorded);
        imageSource = recorded;
        return recorded;
    }

    /// <summary>
    /// Ends the drawing. Unbalanced Push or PushLayer calls throw; otherwise the raster target is
    /// closed and every open element, the root included, is ended. The finally block disposes
    /// surfaces, caches and the snapshot even when that work throws.
    /// </summary>
    public override void Close() {
        if (closed) {
            return;
        }
        try {
            // This check runs before any element is ended, so a throw leaves the XML unfinished,
            // but resources are still released and closed is still set.
            if (elementCountStack.Count != 0 || transformStack.Count != 0 || layerStack.Count != 0) {
                throw new System.InvalidOperationException(ResourceStrings.ResolveString(1898284478));
            }
            if (rasterLayers is DrawingLayers layers) {
                layers.Close();
            }
            System.Xml.XmlWriter writer = writeContext.GetWriter();
            while (openElementCount > 0) {
                writer.WriteEndElement();
                openElementCount--;
            }
        } finally {
            foreach (var surface in surfaceStack) {
                surface.Dispose();
            }
            surfaceStack.Clear();
            renderCache?.Dispose();
            rasterBitmap?.Dispose();
            rootLayer?.Snapshot?.Dispose();
            pendingActions.Clear();
            closed = true;
        }
    }

    /// <summary>
    /// Clear is drawn as a rectangle covering the page size from the options, with a default
    /// stroke; an empty brush (jep()) draws nothing.
    /// </summary>
    public override void Clear(Brush4 brush) {
        if (!brush.jep()) {
            DrawRectangle(brush, default, new PreciseRect(0, 0, writeContext.GetOptions().GetWidth(), writeContext.GetOptions().GetHeight()));
        }
    }

    public override void DrawGlyphRun(GlyphRun4 glyphRun, System.Numerics.Vector2 origin) {
        DrawGlyphRun(glyphRun, System.Numerics.Matrix3x2.CreateTranslation(origin), default);
    }

    /// <summary>
    /// Writes a glyph run as a glyphs element when its brush can stay as markup, or as outline
    /// geometry otherwise; a visible pen is always drawn as a separate outline path.
    /// </summary>
    public override void DrawGlyphRun(GlyphRun4 glyphRun, System.Numerics.Matrix3x2 transform, Stroke pen) {
        // A buffered call captures glyphRun.Build() rather than the glyph run itself, while an
        // immediate call uses the glyph run as given.
        var recordedRun = rasterLayers == null ? glyphRun.Build() : glyphRun;
        var recordedPen = pen;
        Record(target => target.DrawGlyphRun(recordedRun, transform, recordedPen));
        if (IsRasterizing()) {
            return;
        }
        var brush = glyphRun.Context.lyp();
        if (!brush.jep()) {
            var deferred = new DeferredGlyphRun(in glyphRun, in transform, bqvy);
            // The brush is fitted to the glyph run's bounds in absolute coordinates before any
            // check, so both the markup and the fallback paths use the fitted brush.
            BoundsExtensions.ApplyBounds(ref brush, ref deferred, CoordinateMode2.Absolute);
        }
        var linear = new System.Numerics.Matrix3x2(transform.M11, transform.M12, transform.M21, transform.M22, 0, 0);
        // A non-solid brush needs the inverse of the run's linear part, because the glyphs element
        // carries that linear part as its own transform attribute.
        bool needsInverse = !brush.jep() && !brush.jeq().IsSolid() && !linear.IsIdentity;
        // An unwritable brush or a singular linear part (for example, a zero scale) falls back to
        // outline geometry; WritePath may then rasterize, and the pen is drawn in that same call,
        // so the method returns.
        if (!CanWriteBrush(brush) || needsInverse && !System.Numerics.Matrix3x2.Invert(linear, out _)) {
            var geometry = glyphRun.ToGeometry(transform);
            var penBounds = new CachedMatrixTransform(geometry, in pen);
            BoundsExtensions.ApplyBounds(ref pen, ref penBounds, CoordinateMode2.Absolute);
            WritePath(brush, pen, geometry);
            return;
        }
        if (needsInverse) {
            System.Numerics.Matrix3x2.Invert(linear, out var inverse);
            // The brush is pre-multiplied by the inverse, so that after the element's transform
            // applies the linear part again, the brush lands where ApplyBounds placed it.
            brush = brush.jfa(brush.jeq().Transform(inverse));
        }
        var font = glyphRun.Context.lyl().baam().avjh() ?? throw new System.NotSupportedException(ResourceStrings.ResolveString(1898284506));
        if (!brush.jep()) {
            var writer = writeContext.GetWriter();
            // The glyphs element takes its origin and linear part from transform, so the current
            // transform needs a wrapping group element, which is ended after the glyphs element.
            bool hasTransform = !currentTransform.IsIdentity;
            if (hasTransform) {
                writer.WriteStartElement(ResourceStrings.ResolveString(1898283747), ResourceStrings.ResolveString(1898283792));
                writer.WriteAttributeString(ResourceStrings.ResolveString(1898283815), FormatMatrix(currentTransform));
            }
            writer.WriteStartElement(ResourceStrings.ResolveString(1898297884), ResourceStrings.ResolveString(1898283792));
            writer.WriteAttributeString(ResourceStrings.ResolveString(1898297873), writeContext.GetFonts().__ndf70883331e3eab99c399108(writeContext.GetDocumentName(), font));
            // The glyph ids used by this run are registered with the fonts object for this font.
            writeContext.GetFonts().__n0c3883e7e96886d726067acc(writeContext.GetDocumentName(), font, glyphRun.GetGlyphIds());
            writer.WriteAttributeString(ResourceStrings.ResolveString(1898297863), FormatDouble(glyphRun.Context.lyl().baao()));
            // The translation part of transform becomes the origin attributes, and only the
            // remaining linear part is written as a matrix.
            writer.WriteAttributeString(ResourceStrings.ResolveString(1898297897), FormatDouble(transform.M31));
            writer.WriteAttributeString(ResourceStrings.ResolveString(1898297951), FormatDouble(transform.M32));
            if (transform.M11 != 1 || transform.M12 != 0 || transform.M21 != 0 || transform.M22 != 1) {
                writer.WriteAttributeString(ResourceStrings.ResolveString(1898283815), FormatMatrix(new System.Numerics.Matrix3x2(transform.M11, transform.M12, transform.M21, transform.M22, 0, 0)));
            }
            if (brush.jeq().IsSolid()) {
                writer.WriteAttributeString(ResourceStrings.ResolveString(1898283936), FormatColor(brush));
            }
            var text = glyphRun.ToString();
            // Text that begins with one resource string gets another prepended, so that a leading
            // sequence is kept as literal text.
            writer.WriteAttributeString(ResourceStrings.ResolveString(1898297933), text.StartsWith(ResourceStrings.ResolveString(1898332246), System.StringComparison.Ordinal) ? (ResourceStrings.ResolveString(1898297977) + text) : text);
            writer.WriteAttributeString(ResourceStrings.ResolveString(1898297970), BuildIndices(glyphRun));
            if (glyphRun.Context.lyr() == BidiDirection.RightToLeft) {
                writer.WriteAttributeString(ResourceStrings.ResolveString(1898297952), ResourceStrings.ResolveString(1898341588));
            }
            // The two font flags choose one of three style values, and no attribute is written
            // when both are false.
            if (font.__n9183cb5d553adf3ab4ce8f2f() || font.__nbfad2e2cd19aea710ee59f16()) {
                writer.WriteAttributeString(ResourceStrings.ResolveString(1898298000), font.__n9183cb5d553adf3ab4ce8f2f() ? (font.__nbfad2e2cd19aea710ee59f16() ? ResourceStrings.ResolveString(1898298067) : ResourceStrings.ResolveString(1898298022)) : ResourceStrings.ResolveString(1898298047));
            }
            if (!brush.jeq().IsSolid()) {
                writer.WriteStartElement(ResourceStrings.ResolveString(1898298102), ResourceStrings.ResolveString(1898283792));
                WriteBrush(writer, brush);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            if (hasTransform) {
                writer.WriteEndElement();
            }
        }
        // The outline is written with the empty brush Brush4.jei, so only the pen is painted.
        if (!pen.IsInvisible()) {
            var outline = glyphRun.ToGeometry(transform);
            var outlineBounds = new CachedMatrixTransform(outline, in pen);
            BoundsExtensions.ApplyBounds(ref pen, ref outlineBounds, CoordinateMode2.Absolute);
            WritePath(Brush4.jei, pen, outline);
        }
    }

    public override void DrawImage(ImageSource3 image, PreciseRect bounds) {
        // Replayable images are not recorded as a whole: ReplayWithinClip is given this context,
        // so its calls come back through these methods and are recorded one by one.
        if (image is IReplayable replayable) {
            replayable.ReplayWithinClip(this, bounds);
            return;
        }
        Record(target => target.DrawImage(image, bounds));
        if (IsRasterizing()) {
            return;
        }
        WriteImage(image, bounds);
    }

    /// <summary>
    /// Push opens no element; it saves the depth and transform that the matching Pop returns to.
    /// </summary>
    public override void Push() {
        Record(target => target.Push());
        elementCountStack.Push(openElementCount);
        transformStack.Push(currentTransform);
    }

    /// <summary>
    /// Ends every element opened since the matching Push, such as clip groups; for example, a Push
    /// at depth 3 followed by two clips leaves depth 5, and Pop ends two elements.
    /// </summary>
    public override void Pop() {
        // The stack is checked before Record, so an unbalanced Pop throws without reaching the
        // raster target.
        if (elementCountStack.Count == 0) {
            throw new System.InvalidOperationException(ResourceStrings.ResolveString(1898284478));
        }
        Record(target => target.Pop());
        int count = elementCountStack.Pop();
        currentTransform = transformStack.Pop();
        while (openElementCount > count) {
            writeContext.GetWriter().WriteEndElement();
            openElementCount--;
        }
    }

    /// <summary>
    /// A clip becomes an open group element with a clip child; the group stays open, so the drawing
    /// that follows is nested inside it until Pop, PopLayer or Close ends it.
    /// </summary>
    public override void IntersectClip(PathGeometry4 clip) {
        Record(target => target.IntersectClip(clip));
        if (IsRasterizing()) {
            return;
        }
        // A clip that covers the whole page would have no effect, so no group is written.
        if (CoversViewport(clip, currentTransform, writeContext.GetOptions())) {
            return;
        }
        writeContext.GetWriter().WriteStartElement(ResourceStrings.ResolveString(1898283747), ResourceStrings.ResolveString(1898283792));
        writeContext.GetWriter().WriteStartElement(ResourceStrings.ResolveString(1898298080), ResourceStrings.ResolveString(1898283792));
        // The current transform is baked into the clip geometry, because the group carries no
        // render transform of its own.
        WriteGeometry(writeContext.GetWriter(), clip, currentTransform);
        writeContext.GetWriter().WriteEndElement();
        openElementCount++;
    }

    /// <summary>
    /// Opens a layer. A normal blend with a writable mask becomes a group with an ID and an
    /// optional opacity or opacity mask. Any other layer marks the root layer isolated, and from
    /// then on the whole root layer is drawn only on the raster target and written as one image
    /// when it is popped.
    /// </summary>
    public override void PushLayer(BlendMode blendMode = BlendMode.Normal, MaskedPaint mask = null) {
        bool canWrite = blendMode == BlendMode.Normal && (mask == null || CanWriteMask(mask));
        var layer = new LayerState {
            Depth = openElementCount,
            Transform = currentTransform,
            LayerId = writeContext.NextId()
        };
        bool isRoot = layerStack.Count == 0;
        if (isRoot) {
            rootLayer = layer;
        }
        if (!canWrite) {
            // Rasterization applies to the root and not just this layer, because the blend or mask
            // affects everything drawn inside the root.
            rootLayer.IsIsolated = true;
            // If the root group was already written as markup, its ID is added to the seen keys.
            if (rootLayer.IsWritten) {
                writeContext.GetSeenKeys().Add(rootLayer.LayerId);
            }
            StartRasterizing();
        }
        // Captured before Record, so the action sees whether a raster target existed when the
        // layer was pushed.
        bool hasTarget = rasterLayers != null;
        Record(target => {
            if (isRoot && (layer.IsIsolated || hasTarget)) {
                // The root layer's surface is copied before its layer is pushed, so that
                // WriteRasterizedLayer can later compare pixels against it and find what changed.
                layer.Snapshot = target.GetSurface().yrd();
            }
            target.PushLayer(blendMode, mask);
            surfaceStack.Push(target.GetSurface());
        });
        layerStack.Push(layer);
        if (IsRasterizing()) {
            return;
        }
        layer.IsWritten = true;
        writeContext.GetWriter().WriteStartElement(ResourceStrings.ResolveString(1898283747), ResourceStrings.ResolveString(1898283792));
        writeContext.GetWriter().WriteAttributeString(ResourceStrings.ResolveString(1898283251), layer.LayerId);
        var flattened = mask?.Flatten();
        if (flattened != null) {
            // A solid mask becomes a single opacity value taken from the paint's jer().
            if (flattened.GetPaint().jeq().IsSolid()) {
                writeContext.GetWriter().WriteAttributeString(ResourceStrings.ResolveString(1898283511), FormatDouble(flattened.GetPaint().jer()));
            } else {
                writeContext.GetWriter().WriteStartElement(ResourceStrings.ResolveString(1898298130), ResourceStrings.ResolveString(1898283792));
                var maskBrush = flattened.GetPaint().jfi();
                // The mask brush is moved into page space with the current transform, and its
                // opacity is multiplied by the paint's opacity; for example, 0.5 and 0.8 give 0.4.
                maskBrush = maskBrush.jfa(maskBrush.jeq().Transform(currentTransform));
                WriteBrush(writeContext.GetWriter(), maskBrush.jfc(maskBrush.jer() * flattened.GetPaint().jer()));
                writeContext.GetWriter().WriteEndElement();
            }
        }
        openElementCount++;
    }

    /// <summary>
    /// Closes the newest layer, restores its transform, and ends elements back to the depth it was
    /// pushed at. When the root layer closes and was isolated, the changed pixels are written as an
    /// image.
    /// </summary>
    public override void PopLayer() {
        // PopLayer without a matching PushLayer throws before anything is recorded.
        if (layerStack.Count == 0) {
            throw new System.InvalidOperationException(ResourceStrings.ResolveString(1898298171));
        }
        var layer = layerStack.Pop();
        Record(target => {
            target.PopLayer();
            surfaceStack.Pop();
            // Only isolated layers keep their snapshot, for WriteRasterizedLayer; other layers
            // release theirs here.
            if (!layer.IsIsolated) {
                layer.Snapshot?.Dispose();
                layer.Snapshot = null;
            }
        });
        currentTransform = layer.Transform;
        while (openElementCount > layer.Depth) {
            writeContext.GetWriter().WriteEndElement();
            openElementCount--;
        }
        if (layerStack.Count == 0) {
            if (layer.IsIsolated) {
                WriteRasterizedLayer(layer);
            }
            // Clearing rootLayer ends rasterizing mode for the calls that follow.
            rootLayer = null;
        }
    }

    public override void BeginHyperlink(string url, bool newWindow, int pageIndex, string description) {
        // A page index of 0 or more becomes an internal target built around the 1-based page
        // number (index 0 becomes 1); a negative index uses the URL.
        hyperlinkTarget = pageIndex >= 0 ? (ResourceStrings.ResolveString(1898298197) + (pageIndex + 1).ToString(System.Globalization.CultureInfo.InvariantCulture) + ResourceStrings.ResolveString(1898298239)) : url;
    }

    /// <summary>
    /// Consumes the pending target so that it is used only once, then writes a rectangle path over
    /// the bounds carrying the link attribute; nothing is written for an empty target or while
    /// rasterizing.
    /// </summary>
    public override void EndHyperlink(PreciseRect bounds) {
        var target = hyperlinkTarget;
        hyperlinkTarget = null;
        if (string.IsNullOrEmpty(target)) {
            return;
        }
        if (IsRasterizing()) {
            return;
        }
        var writer = writeContext.GetWriter();
        writer.WriteStartElement(ResourceStrings.ResolveString(1898283949), ResourceStrings.ResolveString(1898283792));
        WriteRenderTransform(writer);
        writer.WriteAttributeString(ResourceStrings.ResolveString(1898283936), ResourceStrings.ResolveString(1898298220));
        writer.WriteAttributeString(ResourceStrings.ResolveString(1898298268), target);
        writer.WriteStartElement(ResourceStrings.ResolveString(1898283189), ResourceStrings.ResolveString(1898283792));
        WriteGeometry(writer, new PathGeometry4().afsg().__ne6d567265c16fb91d71c5d87(bounds, true, true).__nf28eb370c7df9fabe4d34c9d());
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    public override bool IsSignatureAnnotation(object annotation) {
        return false;
    }

    public override DrawingContext3 CreateSignatureDrawingContext(PreciseRect bounds) {
        return null;
    }

    public override void AddBookmark(int level, string title) {
    }

    /// <summary>
    /// Returns what documentSource holds for the key, such as a context registered by
    /// CreateImageSourceCore.
    /// </summary>
    public override ImageSource3 GetImageSource(object key) {
        return documentSource.rqn(key);
    }

    public override void WriteComment(string text) {
    }

    /// <summary>
    /// With System.Numerics row vectors, the new matrix is applied before the existing transform;
    /// for example, prepending scale 2 to translate 10,0 maps point 1,0 to 2,0 and then to 12,0.
    /// </summary>
    public override void PrependTransform(System.Numerics.Matrix3x2 matrix) {
        Record(target => target.PrependTransform(matrix));
        currentTransform = matrix * currentTransform;
    }

    /// <summary>
    /// Per-layer record kept on layerStack: the element depth and transform to return to on
    /// PopLayer, the ID written on its group, whether the group was written as markup, whether
    /// rasterization was chosen, and the surface copy used for the pixel comparison.
    /// </summary>
    private sealed class LayerState {
        internal int Depth;
        internal System.Numerics.Matrix3x2 Transform;
        internal string LayerId;
        internal bool IsWritten;
        internal bool IsIsolated;
        internal ImageFrame<Pixel> Snapshot;
    }
}
