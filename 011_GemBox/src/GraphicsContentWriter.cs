/*
 * Turns a sequence of drawing calls into a tree of content elements, covering paths, painting,
 * clipping, text positioning, colour and state settings, images, forms and markers. Path calls
 * collect PathSegment objects in currentSegment and segments until a painting call reaches
 * FinishPath. FinishPath either merges them into the last ShapePath or adds a new path, then
 * clears all path state. Text calls keep a line matrix and a text matrix, and AddTextRun stamps
 * the text matrix onto each new text object. BeginPath and ClosePath nest element groups and
 * shadow them with a chain of GraphicsStateFrame objects, which GetEffectiveColorSpace reads to
 * set a temporary colour key.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;

/// <summary>
/// State setters forward to GraphicsStateExtensions with true as the last argument. The writer
/// itself keeps only path, text-matrix, group and frame state.
/// </summary>
internal sealed class GraphicsContentWriter : ahb, IGraphicsContext, IDisposable, IStyleProvider
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private AffineTransform2 textMatrix;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private AffineTransform2 lineMatrix;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool textMatrixSet;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool mergePaths = true;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool disposed;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool segmentStarted;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private List<PathSegment> segments;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PathSegment currentSegment;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private FillMode clipFillMode;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private FillRule2 pendingRule;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private GraphicsStateFrame stateFrame;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private EventHandler<ContentEventArgs> contentRequested;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private EventHandler closed;

    internal GraphicsContentWriter(PdfDocument document, ColorSpace3 colorSpace, ContentElementCollection elements)
        : base(document, colorSpace, elements)
    {
        // The starting scope depends on whether the owner's cell lookup returns a cell. With a
        // cell, the writer starts in path-object scope.
        rvj = ((elements.Owner.budv.bucm.__n1ac6f579494279e4e092e863() != null) ? ContentScope.PathObject : ContentScope.PageDescriptionLevel);
        // The owner's flag set starts at None. DrawLine, the text-showing calls and AddTextRun OR
        // flags back into it.
        elements.Owner.budv.bucw = ConfigHost.cqi.None;
    }

    public void __ncb5e2e44744742cdce7d1a89(double width)
    {
        // Forwards the stroke width. The following setters down to SetRotation forward cap, join,
        // miter limit, dash pattern, rendering intent and flatness the same way.
        GraphicsStateExtensions.SetStrokeWidth(this, width, true);
    }

    public void SetFillBrush(LineCap2 lineCap)
    {
        GraphicsStateExtensions.SetStrokeLineCap(this, lineCap, true);
    }

    public void SetFont(BlendKind lineJoin)
    {
        GraphicsStateExtensions.SetStrokeLineJoin(this, lineJoin, true);
    }

    public void SetOpacity(double miterLimit)
    {
        GraphicsStateExtensions.SetStrokeMiterLimit(this, miterLimit, true);
    }

    public void SetStrokeStyle(CellValue dashPattern)
    {
        GraphicsStateExtensions.SetStrokeDashPattern(this, dashPattern, true);
    }

    public void SetLineCap(ColorIntentValue intent)
    {
        GraphicsStateExtensions.SetRenderingIntent(this, intent, true);
    }

    public void SetRotation(double flatness)
    {
        GraphicsStateExtensions.SetFlatness(this, flatness, true);
    }

    public void SetTransform(Annotation2 change)
    {
        // Passes a whole change object to DispatchChange instead of setting one property.
        GraphicsStateExtensions.DispatchChange(this, change);
    }

    public void BeginPath()
    {
        // The new group takes the current transform and the effective colour space before it is
        // passed to rvm.
        ElementGroup group = rvl.AddGroup(GetEffectiveColorSpace());
        group.Transform = rvk;
        rvm(group);
        // Pushes a copy of the current frame so that ClosePath can pop back to it. Without a
        // frame, nothing is tracked.
        if (stateFrame != null)
        {
            stateFrame = stateFrame.Clone();
        }
    }

    public void ClosePath()
    {
        // Pops the frame pushed by the matching BeginPath before the group itself is closed.
        if (stateFrame != null)
        {
            stateFrame = stateFrame.GetParent();
        }
        ElementGroup group = rvn();
        // The closed group's properties become the writer's current properties again.
        bvns = group.Properties;
        group.Children().ResetVersion();
        // An empty group is removed, so a nesting pair with no drawing in it leaves no element.
        if (group.Children().Count == 0)
        {
            rvl.Remove(group);
        }
    }

    public void __n9887cdd18044325aafe05dd9(double m11, double m12, double m21, double m22, double offsetX, double offsetY)
    {
        // Concatenates the six-value matrix onto rvk. Every element added afterwards copies rvk as
        // its Transform.
        rvk.AppendMatrix(new AffineTransform2(m11, m12, m21, m22, offsetX, offsetY));
    }

    private void EnsureSegments()
    {
        if (segments == null)
        {
            // On first use, this only creates the list and enters path-object scope. On later
            // calls it commits the open segment, so each new subpath keeps the previous one.
            rvj = ContentScope.PathObject;
            segments = new List<PathSegment>();
            return;
        }
        CommitCurrentSegment();
    }

    private void CommitCurrentSegment()
    {
        // A segment is kept only when MoveTo4 started it and either anau accepts it or a clip is
        // pending. Any other segment is dropped without notice.
        if (currentSegment != null && (currentSegment.anau() || pendingRule == FillRule2.Clip) && segmentStarted)
        {
            (segments ?? (segments = new List<PathSegment>())).Add(currentSegment);
        }
    }

    public void MoveTo4(Point4 point)
    {
        // If the current segment has no parts yet, another move only relocates its start. For
        // example, MoveTo4(a) then MoveTo4(b) yields one segment starting at b.
        if (currentSegment != null && currentSegment.anak().Count == 0)
        {
            currentSegment.anam(point);
        }
        else
        {
            EnsureSegments();
            currentSegment = new PathSegment(point, false);
        }
        segmentStarted = true;
    }

    public void MoveTo(Point4 point)
    {
        // Appends a straight part. currentSegment must already exist, as created by MoveTo4,
        // StrokePath or AddEllipse.
        currentSegment.anak().Add(new CurveSegment(point));
    }

    public void __n986034f2c5a9806feec0a5b1(Point4 control1, Point4 control2, Point4 end)
    {
        currentSegment.anak().Add(new CurveSegment(control1, control2, end));
    }

    public void QuadraticBezierTo(Point4 control, Point4 end)
    {
        // The first control point comes from the current segment's anar. The given control and end
        // are the other two points.
        currentSegment.anak().Add(new CurveSegment(currentSegment.anar(), control, end));
    }

    public void ArcTo(Point4 control, Point4 end)
    {
        // The end point is passed twice, so the curve's second control point coincides with its
        // end.
        currentSegment.anak().Add(new CurveSegment(control, end, end));
    }

    public void StrokePath()
    {
        if (currentSegment == null)
        {
            return;
        }
        // Marks the segment with anao(true) and commits it. A fresh segment then starts at the old
        // segment's anal point.
        currentSegment.anao(true);
        CommitCurrentSegment();
        currentSegment = new PathSegment(currentSegment.anal(), false);
        // The fresh segment is discarded at the next commit unless MoveTo4 restarts it.
        segmentStarted = false;
    }

    public void AddEllipse(Point4 location, double width, double height)
    {
        EnsureSegments();
        // The ellipse is stored as a finished segment immediately. A new, unstarted segment at
        // location then waits for MoveTo4.
        segments.Add(new PathSegment(location, width, height, true));
        currentSegment = new PathSegment(location, false);
        segmentStarted = false;
    }

    public void FillPath()
    {
        // Each painting call below only picks a rule and a fill mode for FinishPath. The ones that
        // call anao(true) first need a current segment to exist.
        FinishPath(FillRule2.Stroke, FillMode.NonzeroWindingNumber);
    }

    public void StrokeAndFillPath()
    {
        currentSegment.anao(true);
        FinishPath(FillRule2.Stroke, FillMode.NonzeroWindingNumber);
    }

    public void SaveState()
    {
        FinishPath(FillRule2.Fill, FillMode.NonzeroWindingNumber);
    }

    [Obsolete("Use FillPath instead.")]
    public void RestoreState()
    {
        FinishPath(FillRule2.Fill, FillMode.NonzeroWindingNumber);
    }

    public void ResetTransform()
    {
        FinishPath(FillRule2.Fill, FillMode.EvenOdd);
    }

    public void Flush()
    {
        // Combining both flags produces a single path that is both stroked and filled.
        FinishPath(FillRule2.Stroke | FillRule2.Fill, FillMode.NonzeroWindingNumber);
    }

    public void ClearClip()
    {
        FinishPath(FillRule2.Stroke | FillRule2.Fill, FillMode.EvenOdd);
    }

    public void EndLayer()
    {
        currentSegment.anao(true);
        FinishPath(FillRule2.Stroke | FillRule2.Fill, FillMode.NonzeroWindingNumber);
    }

    public void BeginLayer()
    {
        currentSegment.anao(true);
        FinishPath(FillRule2.Stroke | FillRule2.Fill, FillMode.EvenOdd);
    }

    public void EndGroup()
    {
        // With rule None, the segments survive only if they merge into a matching last path or a
        // pending clip adds Clip to the rule.
        FinishPath(FillRule2.None, FillMode.NonzeroWindingNumber);
    }

    private void FinishPath(FillRule2 rule, FillMode fillMode)
    {
        // Commits the last open segment before the list is judged.
        CommitCurrentSegment();
        if (segments?.Count > 0)
        {
            ColorSpace3 colorSpace = GetEffectiveColorSpace();
            // Adds a clip requested by BeginGroup or ApplyClip. For example, Fill plus a pending
            // Clip gives Fill|Clip.
            rule |= pendingRule;
            ShapePath lastPath = rvl.LastPath;
            // Merging needs a last path that matches the colour space, transform, rule and both
            // fill modes, and mergePaths must be on. Otherwise a new path is added with the
            // current transform.
            if (lastPath?.MatchesShape(colorSpace, ref rvk, rule, fillMode, clipFillMode) == true && mergePaths)
            {
                lastPath.GetPathBuilder().bwgv(segments);
            }
            else if (rule != FillRule2.None)
            {
                rvl.AddPath(segments, colorSpace, rule, fillMode, clipFillMode).Transform = rvk;
            }
        }
        // All path state resets whether or not anything was drawn, so the next path starts empty
        // and the scope returns to page level.
        segments = null;
        currentSegment = null;
        segmentStarted = false;
        clipFillMode = FillMode.NonzeroWindingNumber;
        pendingRule = FillRule2.None;
        rvj = ContentScope.PageDescriptionLevel;
    }

    public void BeginGroup()
    {
        // Requests a nonzero clip. It takes effect only at the next FinishPath.
        rvj = ContentScope.ClippingPathObject;
        pendingRule = FillRule2.Clip;
    }

    public void ApplyClip()
    {
        rvj = ContentScope.ClippingPathObject;
        // Same as BeginGroup, but the clip uses the even-odd fill mode.
        clipFillMode = FillMode.EvenOdd;
        pendingRule = FillRule2.Clip;
    }

    public void Reset()
    {
        // Enters text scope and sets both matrices to GetEmpty. Setting textMatrixSet makes the
        // first run use this matrix instead of deriving one.
        rvj = ContentScope.TextObject;
        textMatrix = (lineMatrix = AffineTransform2.GetEmpty());
        textMatrixSet = true;
    }

    public void Commit()
    {
        // Leaves text scope. Both matrices become the default struct value, not GetEmpty.
        AffineTransform2 empty = (lineMatrix = default(AffineTransform2));
        textMatrix = empty;
        rvj = ContentScope.PageDescriptionLevel;
    }

    public void SetMiterLimit(double spacing)
    {
        GraphicsStateExtensions.SetTextCharacterSpacing(this, spacing, true);
    }

    public void SetFlatness(double spacing)
    {
        GraphicsStateExtensions.SetTextWordSpacing(this, spacing, true);
    }

    public void SetShadowBlur(double scaling)
    {
        // Scaling arrives as a percentage and is stored as a fraction, so 150 becomes 1.5.
        GraphicsStateExtensions.SetTextHorizontalScaling(this, scaling / 100.0, true);
    }

    public void __nfab840cca138a769388046e9(double leading)
    {
        GraphicsStateExtensions.SetTextLeading(this, leading, true);
    }

    public void __nfae61458c7b643fabba56bd2(FontBase font, double size)
    {
        GraphicsStateExtensions.SetTextFont(this, font, size, true);
    }

    public void SetColorSpace(PaintMode mode)
    {
        GraphicsStateExtensions.SetTextRenderingMode(this, mode, true);
    }

    public void SetScale(double rise)
    {
        GraphicsStateExtensions.SetTextRise(this, rise, true);
    }

    public void DrawLine(Point4 offset)
    {
        // Moves the line start by offset within line-matrix space and makes it the new text
        // position.
        lineMatrix.PrependTranslation(in offset);
        textMatrix = lineMatrix;
        textMatrixSet = true;
    }

    public void DrawPolyline(Point4 offset)
    {
        // Also sets leading to the negated bsli of the offset, so a bsli of −14 gives a leading of
        // 14.
        GraphicsStateExtensions.SetTextLeading((ColorRange)this, 0.0 - offset.bsli(), true);
        lineMatrix.PrependTranslation(in offset);
        textMatrix = lineMatrix;
        textMatrixSet = true;
    }

    public void DrawCubicBezier(double m11, double m12, double m21, double m22, double offsetX, double offsetY)
    {
        // Replaces both matrices outright instead of composing with the old line matrix.
        lineMatrix = new AffineTransform2(m11, m12, m21, m22, offsetX, offsetY);
        textMatrix = lineMatrix;
        textMatrixSet = true;
    }

    private double GetTextLeading()
    {
        return bvns.bdal().aiiz();
    }

    public void DrawLine()
    {
        // When the current properties report the Leading flag, it is ORed into the owner's flag
        // set.
        if (bvns.bdal().aijs(ConfigHost.cqi.Leading))
        {
            rvl.Owner.budv.bucw |= ConfigHost.cqi.Leading;
        }
        // Advances one line by calling SkewBy with the negated leading, so a leading of 12 passes
        // −12.
        lineMatrix.SkewBy(0.0 - GetTextLeading());
        textMatrix = lineMatrix;
        textMatrixSet = true;
    }

    public void DrawRectangle(TextContent text)
    {
        AddTextRun(text);
    }

    /// <summary>
    /// Performs the same line advance as DrawLine() and then adds the text as a run.
    /// </summary>
    public void __n90a2fe8d22ceea21f8580762(TextContent text)
    {
        if (bvns.bdal().aijs(ConfigHost.cqi.Leading))
        {
            rvl.Owner.budv.bucw |= ConfigHost.cqi.Leading;
        }
        lineMatrix.SkewBy(0.0 - GetTextLeading());
        textMatrix = lineMatrix;
        textMatrixSet = true;
        AddTextRun(text);
    }

    public void __n90a2fe8d22ceea21f8580762(double wordSpacing, double characterSpacing, TextContent text)
    {
        if (bvns.bdal().aijs(ConfigHost.cqi.Leading))
        {
            rvl.Owner.budv.bucw |= ConfigHost.cqi.Leading;
        }
        // Word and character spacing are set before the advance, so they already apply to this
        // run.
        GraphicsStateExtensions.SetTextWordSpacing((ColorRange)this, wordSpacing, true);
        GraphicsStateExtensions.SetTextCharacterSpacing((ColorRange)this, characterSpacing, true);
        lineMatrix.SkewBy(0.0 - GetTextLeading());
        textMatrix = lineMatrix;
        textMatrixSet = true;
        AddTextRun(text);
    }

    public void FillRectangle(TextContent text)
    {
        PdfValue value = text.bhug();
        // A string becomes one run. A one-element array is read as a position adjustment, and a
        // longer array becomes a run as a whole. Other kinds are ignored.
        switch (value.__nf4a2788f9aeacdc340dc7741())
        {
            case ValueKind.String:
                AddTextRun(text);
                return;
            case ValueKind.Array:
            {
                PdfArray array = (PdfArray)(object)value;
                if (array.Count == 1)
                {
                    ConfigHost config = bvns.bdal();
                    // The element must be numeric. It is negated and scaled by aijd/1000, so 250
                    // with an aijd of 12 gives −3.
                    double offset = (0.0 - ((NumericValue)(object)array[0]).GetDouble()) * config.aijd() * 0.001;
                    // With custom widths, the offset goes to SkewBy. Otherwise it is first
                    // multiplied by aiix and applied with ScaleBy.
                    if (config.aijb().UsesCustomWidths())
                    {
                        textMatrix.SkewBy(offset);
                    }
                    else
                    {
                        offset *= config.aiix();
                        textMatrix.ScaleBy(offset);
                    }
                    // Marks the adjusted matrix as set, so the next run uses it instead of
                    // deriving one.
                    textMatrixSet = true;
                }
                else
                {
                    AddTextRun(text);
                }
                return;
            }
        }
    }

    private void AddTextRun(TextContent text)
    {
        // Text for which bhui is true adds nothing and leaves both matrices untouched.
        if (text.bhui())
        {
            return;
        }
        // Without a fresh position, bhuo derives the matrix from the last text object, and that
        // object's aiju flags are ORed into the owner's flags.
        if (!textMatrixSet)
        {
            TextObject lastText = rvl.LastText;
            if (lastText != null)
            {
                rvl.Owner.budv.bucw |= lastText.Properties.bdal().aiju();
                lastText.GetContent().bhuo(ref textMatrix, lastText.Properties.bdal());
                textMatrixSet = true;
            }
        }
        // The text object takes the current transform and the text matrix. Clearing textMatrixSet
        // makes the next run continue from this object.
        TextObject textObject = rvl.AddText(text, GetEffectiveColorSpace(), false);
        textObject.Transform = rvk;
        textObject.ajky = textMatrix;
        textMatrixSet = false;
    }

    public void __n08e0bdfad792bb59e6a5bb05(Point4 location)
    {
        // Returns to page scope. Only when the owner has a cell does it store a new dea with the
        // location on that cell.
        rvj = ContentScope.PageDescriptionLevel;
        Cell cell = rvl.Owner.budv.bucm.__n1ac6f579494279e4e092e863();
        if (cell != null)
        {
            dea data = new dea();
            data.alqu(location);
            cell.SetCellData(data);
        }
    }

    public void __n08e0bdfad792bb59e6a5bb05(Point4 location, Point4 topLeft, Point4 bottomRight)
    {
        rvj = ContentScope.PageDescriptionLevel;
        Cell cell = rvl.Owner.budv.bucm.__n1ac6f579494279e4e092e863();
        if (cell != null)
        {
            dea data = new dea();
            data.alqu(location);
            // The box is built from bslh and bsli of topLeft, followed by bslh and bsli of
            // bottomRight.
            data.alqw(BoundingBox3.Create(topLeft.bslh(), topLeft.bsli(), bottomRight.bslh(), bottomRight.bsli()));
            cell.SetCellData(data);
        }
    }

    public void DrawImage(ColorSpace colorSpace)
    {
        // Sets the stroke colour space, while DrawImageMask sets the fill colour space.
        GraphicsStateExtensions.SetStrokeColor(this, colorSpace, true);
    }

    public void DrawImageMask(ColorSpace colorSpace)
    {
        GraphicsStateExtensions.SetFillColor(this, colorSpace, true);
    }

    public void SetDashPattern(IList<double> components)
    {
        // Components go through Color3.ambg without parameters. The overloads below pass
        // parameters or target the fill colour instead.
        GraphicsStateExtensions.SetStrokeColorValue(this, Color3.ambg(components, (ParameterSet)null, false), true);
    }

    public void SetDashPattern(IList<double> components, ParameterSet parameters)
    {
        GraphicsStateExtensions.SetStrokeColorValue(this, Color3.ambg(components, parameters, false), true);
    }

    public void SetPositions(IList<double> components)
    {
        GraphicsStateExtensions.SetFillColorValue(this, Color3.ambg(components, (ParameterSet)null, false), true);
    }

    public void SetPositions(IList<double> components, ParameterSet parameters)
    {
        GraphicsStateExtensions.SetFillColorValue(this, Color3.ambg(components, parameters, false), true);
    }

    public void SetDashOffset(double gray)
    {
        // The gray, RGB and CMYK setters build a paint in the matching device colour space. The
        // first method of each pair sets stroke and the second sets fill.
        GraphicsStateExtensions.SetStrokePaint(this, new ColorSpecification2(GrayColorSpace.Instance, new GrayColor(gray)), true);
    }

    public void SetGradientOffset(double gray)
    {
        GraphicsStateExtensions.SetFillPaint(this, new ColorSpecification2(GrayColorSpace.Instance, new GrayColor(gray)), true);
    }

    public void SetColorRgb(double red, double green, double blue)
    {
        GraphicsStateExtensions.SetStrokePaint(this, new ColorSpecification2(DeviceRgbColorSpace.Instance, new RgbColor3(red, green, blue)), true);
    }

    public void SetStrokeRgb(double red, double green, double blue)
    {
        GraphicsStateExtensions.SetFillPaint(this, new ColorSpecification2(DeviceRgbColorSpace.Instance, new RgbColor3(red, green, blue)), true);
    }

    public void SetColorCmyk(double cyan, double magenta, double yellow, double black)
    {
        GraphicsStateExtensions.SetStrokePaint(this, new ColorSpecification2(DeviceCmykColorSpace.Instance, new CmykColor(cyan, magenta, yellow, black)), true);
    }

    public void SetStrokeCmyk(double cyan, double magenta, double yellow, double black)
    {
        GraphicsStateExtensions.SetFillPaint(this, new ColorSpecification2(DeviceCmykColorSpace.Instance, new CmykColor(cyan, magenta, yellow, black)), true);
    }

    public void __n41557dae27086fecd11d0510(PdfAnnotation annotation)
    {
        // Adds a clip element for the annotation, placed with the current transform.
        rvl.AddClip(annotation, GetEffectiveColorSpace(), false).Transform = rvk;
    }

    public void DrawText(PdfImage image)
    {
        // The image gets __nceedd0e8e47e185f70559824 first and is added with true as the third
        // argument. The generic overload below passes false.
        image.__nceedd0e8e47e185f70559824();
        rvl.AddImage(image, GetEffectiveColorSpace(), true, false).Transform = rvk;
    }

    public void __n41557dae27086fecd11d0510(ContentObject2 contentObject)
    {
        // Images become image elements, and every other object type is added as a form.
        if (contentObject.__nff178f52de5bf3299e4ecfc2() == PdfObjectType2.Image)
        {
            rvl.AddImage((PdfImage)(object)contentObject, GetEffectiveColorSpace(), false, false).Transform = rvk;
        }
        else
        {
            rvl.AddForm(contentObject, GetEffectiveColorSpace()).Transform = rvk;
        }
    }

    public void DrawPath(ElementInfo info)
    {
        // Point markers carry the info. The overloads taking properties also run them through
        // PrepareProperties.
        rvl.AddMarker(MarkerKind.Point).aujk = info;
    }

    public void DrawPath(ElementInfo info, htq properties)
    {
        Element6 marker = rvl.AddMarker(MarkerKind.Point);
        marker.aujk = info;
        marker.aujl = PrepareProperties(properties);
    }

    public void __naece2ba9a6a700a0582689f4(ElementInfo info)
    {
        rvl.AddMarker(MarkerKind.Start).aujk = info;
    }

    public void __naece2ba9a6a700a0582689f4(ElementInfo info, htq properties)
    {
        Element6 marker = rvl.AddMarker(MarkerKind.Start);
        marker.aujk = info;
        marker.aujl = PrepareProperties(properties);
    }

    public void __n0ec640810d55cc49adefd4d0()
    {
        rvl.AddMarker(MarkerKind.End);
    }

    private static htq PrepareProperties(htq properties)
    {
        // Only a dictionary value for which blfz is false gets __nceedd0e8e47e185f70559824.
        // Anything else is returned unchanged.
        if (properties.bpyh.__nf4a2788f9aeacdc340dc7741() == ValueKind.Dictionary && !properties.bpyh.blfz())
        {
            properties.__nceedd0e8e47e185f70559824();
        }
        return properties;
    }

    /// <summary>
    /// Empty bodies: these calls are accepted and do nothing.
    /// </summary>
    public void EndDocument()
    {
    }

    public void BeginPage()
    {
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public ContentRequest ResourceValue
    {
        get
        {
            ContentEventArgs args = null;
            // Each read raises the event with a fresh args object. With no handlers, args stays
            // null and so does the result.
            contentRequested?.Invoke(this, args = new ContentEventArgs());
            return args?.ajpn();
        }
    }

    [SpecialName]
    public void AddPageStarted(EventHandler<ContentEventArgs> handler)
    {
        // Lock-free add that retries Combine and CompareExchange until no other thread has swapped
        // the delegate in between.
        EventHandler<ContentEventArgs> eventHandler = contentRequested;
        EventHandler<ContentEventArgs> previous;
        do
        {
            previous = eventHandler;
            EventHandler<ContentEventArgs> value = (EventHandler<ContentEventArgs>)Delegate.Combine(previous, handler);
            eventHandler = Interlocked.CompareExchange(ref contentRequested, value, previous);
        }
        while (eventHandler != previous);
    }

    [SpecialName]
    public void AddPageEnded(EventHandler<ContentEventArgs> handler)
    {
        // Lock-free remove, using the same retry loop with Delegate.Remove.
        EventHandler<ContentEventArgs> eventHandler = contentRequested;
        EventHandler<ContentEventArgs> previous;
        do
        {
            previous = eventHandler;
            EventHandler<ContentEventArgs> value = (EventHandler<ContentEventArgs>)Delegate.Remove(previous, handler);
            eventHandler = Interlocked.CompareExchange(ref contentRequested, value, previous);
        }
        while (eventHandler != previous);
    }

    [SpecialName]
    public void AddFlushed(EventHandler handler)
    {
        // The same lock-free add, applied to the closed event.
        EventHandler eventHandler = closed;
        EventHandler previous;
        do
        {
            previous = eventHandler;
            EventHandler value = (EventHandler)Delegate.Combine(previous, handler);
            eventHandler = Interlocked.CompareExchange(ref closed, value, previous);
        }
        while (eventHandler != previous);
    }

    [SpecialName]
    public void AddClosed(EventHandler handler)
    {
        // The same lock-free remove, applied to the closed event.
        EventHandler eventHandler = closed;
        EventHandler previous;
        do
        {
            previous = eventHandler;
            EventHandler value = (EventHandler)Delegate.Remove(previous, handler);
            eventHandler = Interlocked.CompareExchange(ref closed, value, previous);
        }
        while (eventHandler != previous);
    }

    public void SetMetadata(PendingOperation operation, ErrorInfo error)
    {
    }

    public void SetLink(string name, ContentOperandList operands)
    {
    }

    public void EndPage()
    {
    }

    public void SetTitle(string title)
    {
    }

    public void Dispose()
    {
        // Repeated calls return at once, so closed fires only once.
        if (disposed)
        {
            return;
        }
        disposed = true;
        // Keeps calling ClosePath while rvl.Owner.budw is set, unwinding groups left open by
        // BeginPath.
        while (rvl.Owner.budw != null)
        {
            ClosePath();
        }
        rvl.ResetVersion();
        closed?.Invoke(this, EventArgs.Empty);
    }

    internal void SyncStateFromDictionary(PdfValue value)
    {
        // A dictionary value creates or reuses a frame anchored at the current transform and
        // collection.
        if (value.__nf4a2788f9aeacdc340dc7741() == ValueKind.Dictionary)
        {
            (stateFrame ?? (stateFrame = new GraphicsStateFrame())).Initialize(rvk, rvl);
            return;
        }
        GraphicsStateFrame frame = stateFrame;
        if (frame != null)
        {
            // Any other value re-anchors a nested frame with GetEmpty, or drops a root frame,
            // which turns off frame tracking.
            if (frame.parent != null)
            {
                stateFrame.Initialize(AffineTransform2.GetEmpty(), rvl);
            }
            else
            {
                stateFrame = null;
            }
        }
    }

    private ColorSpace3 GetEffectiveColorSpace()
    {
        bool colorKeySet = false;
        GraphicsStateFrame frame = stateFrame;
        // A colour key is considered only when a frame exists and bvns.bdan().bqhj() yields a
        // dictionary.
        if (frame != null && bvns.bdan().bqhj().__nf4a2788f9aeacdc340dc7741() == ValueKind.Dictionary)
        {
            AffineTransform2 matrix = stateFrame.ComposeMatrix(rvk, rvl);
            // The key is set only when the composed matrix differs from the frame's matrix and is
            // invertible. The frame's matrix is then appended to it.
            if (!matrix.ValueEquals(ref stateFrame.matrix) && matrix.IsInvertible())
            {
                matrix.AppendMatrix(in stateFrame.matrix);
                GraphicsStateExtensions.SetColorKey(this, matrix);
                colorKeySet = true;
            }
        }
        // bvnt reads the colour space while the key is in place. Afterwards the key is reset to
        // GetEmpty so that it does not carry into later state.
        ColorSpace3 result = bvnt();
        if (colorKeySet)
        {
            GraphicsStateExtensions.SetColorKey(this, AffineTransform2.GetEmpty());
        }
        return result;
    }

    /// <summary>
    /// These explicit interface members expose the text matrix, the merge switch, the last path and
    /// the effective colour space.
    /// </summary>
    AffineTransform2 IStyleProvider.GetPalette()
    {
        return textMatrix;
    }

    bool IStyleProvider.IsEnabled()
    {
        return mergePaths;
    }

    void IStyleProvider.__n9c3d2d25ddaf9040a449f0c4(bool value)
    {
        mergePaths = value;
    }

    ShapePath IStyleProvider.GetSettings()
    {
        return rvl.LastPath;
    }

    ColorSpace3 IStyleProvider.GetMetadata()
    {
        return GetEffectiveColorSpace();
    }

    /// <summary>
    /// One link of the frame chain, holding a matrix, the collection it is anchored to, and its
    /// parent.
    /// </summary>
    private sealed class GraphicsStateFrame
    {
        internal GraphicsStateFrame parent;

        internal AffineTransform2 matrix;

        internal ContentElementCollection layer;

        public void Initialize(AffineTransform2 state, ContentElementCollection page)
        {
            matrix = state;
            layer = page;
        }

        public GraphicsStateFrame Clone()
        {
            // The copy keeps the matrix and collection and links back to this frame as its parent.
            return new GraphicsStateFrame
            {
                matrix = matrix,
                layer = layer,
                parent = this
            };
        }

        public GraphicsStateFrame GetParent()
        {
            return parent;
        }

        public AffineTransform2 ComposeMatrix(AffineTransform2 ctm, ContentElementCollection page)
        {
            // Walks from page up to the frame's collection, prepending each owner's Transform on
            // the way. layer must be page or one of its ancestors.
            while (page != layer)
            {
                ctm.PrependMatrix(in page.Owner.Transform);
                page = page.Owner.budw;
            }
            return ctm;
        }
    }
}
