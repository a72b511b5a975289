/*
 * Turns drawing calls into GDI-style records appended to the CommandSink's element list, while
 * CachingDrawingCanvas tracks state and writes brush, pen, font and image objects into the same
 * list. Shape calls follow one order: BoundsExtensions.ApplyBounds adjusts the brush or pen
 * against the shape, the brush and pen are emitted, BeginPath and EndPath bracket the shape
 * record, and a final record strokes, fills, does both or aborts the path. Coordinates are
 * multiplied by the canvas GetTranslation vector to reach device units. Glyph runs become text
 * records where possible and path geometry otherwise.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Numerics;
using System.Text;

#pragma warning disable CA1806 // Do not ignore method results
#pragma warning disable CS1956 // Member implements interface member with multiple matches

internal sealed class CommandDrawingContext : DrawingContext3
{
    /// <summary>
    /// Owns the element list that every record is appended to; Close clears it.
    /// </summary>
    private readonly CommandSink context;
    /// <summary>
    /// Supplies the scale vector, clip region, transform and nesting state, and writes
    /// object-selection records into the same element list.
    /// </summary>
    private readonly CachingDrawingCanvas drawingContext;

    [SuppressMessage("CodeQuality", "IDE0052:Remove unread private members", Justification = "<Pending>")]
    private readonly Matrix3x2 textMatrix;
    [SuppressMessage("CodeQuality", "IDE0052:Remove unread private members", Justification = "<Pending>")]
    private readonly Matrix3x2 transformMatrix;

    public CommandDrawingContext(CommandSink context, CachingDrawingCanvas drawingContext)
    {
        this.context = context;
        this.drawingContext = drawingContext;
        transformMatrix = textMatrix = Matrix3x2.Identity;
    }

    /// <summary>
    /// Read from the sink on every access rather than stored, so records always go to the sink's
    /// current list.
    /// </summary>
    private List<Box> Elements => this.context.GetElements();

    private void AddElement(Box element) => Elements.Add(element);

    /// <summary>
    /// PageNumber reports the canvas nesting level, and LineNumber reads and writes the canvas
    /// depth.
    /// </summary>
    public override int PageNumber => this.drawingContext.GetNestingLevel();

    public override int LineNumber
    {
        get => this.drawingContext.GetDepth();
        set => this.drawingContext.SetDepth(value);
    }

    public override void Close() => this.context.Clear();

    public override void Clear(Brush4 brush)
    {
        // The rectangle starts at the origin and takes its size from the clip region, so Clear
        // paints the whole drawing area with the brush.
        var drawingArea = this.drawingContext.GetClipRegion();
        var rectangle = IntRect.Create(0, 0, drawingArea.GetWidth(), drawingArea.GetHeight());
        this.FillAndStrokePath(brush, default, rectangle);
    }

    public override void DrawLine(Stroke pen, Vector2 start, Vector2 end)
    {
        var geometry = new LineFillOperation(start, end, in pen);
        // ApplyBounds takes the pen by reference, so any adjustment it makes against the line
        // geometry is what EmitPen writes next.
        BoundsExtensions.ApplyBounds(ref pen, ref geometry, CoordinateMode2.Absolute);

        // An empty brush is emitted so the line path has no fill; StrokePath alone paints it.
        this.drawingContext.EmitBrush(Brush4.Empty, Elements);
        this.drawingContext.EmitPen(pen, Elements);

        // This vector is used as a per-axis multiplier, so a point (3,4) with a value of (2,2) is
        // written as (6,8).
        var transformScale = this.drawingContext.GetTranslation();
        this.AddElement(BeginPathRecord.Create());
        this.AddElement(MoveToExRecord.CreateMoveTo((BoundedItem)(start * transformScale)));
        this.AddElement(LineToRecord.Create((BoundedItem)(end * transformScale)));
        this.AddElement(EndPathRecord.Create());

        // The stroke record's bounds are the rectangle spanned by the two end points, scaled the
        // same way.
        var rectangle = IntRect.Create(new PreciseRect(start, end), transformScale);
        this.AddElement(StrokePathRecord.Create(rectangle));
    }

    public override void DrawRectangle(Brush4 brush, Stroke pen, PreciseRect rectangle)
    {
        // The brush and pen are adjusted only when they will paint; an empty brush or an invisible
        // pen passes through unchanged.
        if (!brush.IsEmpty())
        {
            var rectangleInfo = new TransformContext(in rectangle);
            BoundsExtensions.ApplyBounds(ref brush, ref rectangleInfo, CoordinateMode2.Absolute);
        }

        if (!pen.IsInvisible())
        {
            var geometry = new RectStrokeSpec(in rectangle, pen.GetThickness());
            BoundsExtensions.ApplyBounds(ref pen, ref geometry, CoordinateMode2.Absolute);
        }

        this.FillAndStrokePath(brush, pen, IntRect.Create(rectangle, this.drawingContext.GetTranslation()));
    }

    /// <summary>
    /// Shared by Clear and DrawRectangle. The emitted brush and pen decide, through
    /// CreatePaintRecord, whether the rectangle path is filled, stroked, both, or aborted.
    /// </summary>
    private void FillAndStrokePath(Brush4 fill, Stroke stroke, IntRect rectangle)
    {
        this.drawingContext.EmitBrush(fill, Elements);
        this.drawingContext.EmitPen(stroke, Elements);
        this.AddElement(BeginPathRecord.Create());
        this.AddElement(RectangleRecord.Create(rectangle));
        this.AddElement(EndPathRecord.Create());
        this.AddElement(CreatePaintRecord(fill, stroke, rectangle));
    }

    public override void DrawRoundedRectangle(Brush4 brush, Stroke pen, PreciseRect rectangle, DoubleSize cornerRadius)
    {
        if (!brush.IsEmpty())
        {
            var geometry = new TransformContext(in rectangle);
            BoundsExtensions.ApplyBounds(ref brush, ref geometry, CoordinateMode2.Absolute);
        }

        if (!pen.IsInvisible())
        {
            var geometry = new RectStrokeSpec(in rectangle, pen.GetThickness());
            BoundsExtensions.ApplyBounds(ref pen, ref geometry, CoordinateMode2.Absolute);
        }

        var bounds = IntRect.Create(rectangle, this.drawingContext.GetTranslation());
        // Corner radii are scaled like coordinates, so the rounding stays in proportion in device
        // units.
        var corner = BoundedItem.Scale(cornerRadius, this.drawingContext.GetTranslation());

        this.drawingContext.EmitBrush(brush, Elements);
        this.drawingContext.EmitPen(pen, Elements);
        this.AddElement(BeginPathRecord.Create());
        this.AddElement(RoundRectRecord.Create(bounds, corner));
        this.AddElement(EndPathRecord.Create());
        this.AddElement(CreatePaintRecord(brush, pen, bounds));
    }

    public override void DrawEllipse(Brush4 brush, Stroke pen, Vector2 center, DoubleSize measure)
    {
        // Built before the brush check because its bounds and rotation are also needed for the pen
        // geometry and the recorded rectangle.
        var ellipse = new EllipseFillOperation(center, measure);
        if (!brush.IsEmpty())
        {
            BoundsExtensions.ApplyBounds(ref brush, ref ellipse, CoordinateMode2.Absolute);
        }

        if (!pen.IsInvisible())
        {
            var geometry = new ShapeBounds(center, measure, pen.GetThickness(), ellipse.GetRotation());
            BoundsExtensions.ApplyBounds(ref pen, ref geometry, CoordinateMode2.Absolute);
        }

        // The ellipse is recorded as the scaled rectangle that bounds it.
        var rectangle = IntRect.Create(ellipse.GetBounds(), this.drawingContext.GetTranslation());
        this.drawingContext.EmitBrush(brush, Elements);
        this.drawingContext.EmitPen(pen, Elements);
        this.AddElement(BeginPathRecord.Create());
        this.AddElement(EllipseRecord.Create(rectangle));
        this.AddElement(EndPathRecord.Create());
        this.AddElement(CreatePaintRecord(brush, pen, rectangle));
    }

    public override void DrawPolygon(Stroke pen, Vector2[] points)
    {
        // DrawPolygon only strokes: it emits an empty brush and appends StrokePath whatever the
        // pen.
        if (!pen.IsInvisible())
        {
            var geometry = new PolylineStrokeSpec(points, in pen);
            BoundsExtensions.ApplyBounds(ref pen, ref geometry, CoordinateMode2.Absolute);
        }

        var transformScale = this.drawingContext.GetTranslation();
        var drawingPoints = Array.ConvertAll(points, p => BoundedItem.Scale(p, transformScale));
        this.drawingContext.EmitBrush(Brush4.Empty, Elements);
        this.drawingContext.EmitPen(pen, Elements);

        this.AddElement(BeginPathRecord.Create());
        // The first scaled point becomes the MoveTo, so at least one point is required; an empty
        // array throws IndexOutOfRangeException here.
        this.AddElement(MoveToExRecord.CreateMoveTo(drawingPoints[0]));
        this.AddElement(PolygonRecord.Create(drawingPoints));
        this.AddElement(EndPathRecord.Create());

        // Bounds are taken from the unscaled points and scaled when converted to IntRect.
        var rectangle = IntRect.Create(new PolylineShape(points).Bounds(), transformScale);
        this.AddElement(StrokePathRecord.Create(rectangle));
    }

    public override void DrawBezier(Brush4 brush, Stroke pen, Vector2[] points, FillRule2 fillRule)
    {
        // The same point list supplies the fill bounds for the brush and the bounds of the final
        // paint record.
        var shape = new PolylineShape(points);
        if (!brush.IsEmpty())
        {
            BoundsExtensions.ApplyBounds(ref brush, ref shape, CoordinateMode2.Absolute);
        }

        if (!pen.IsInvisible())
        {
            var geometry = new PolylineStrokeSpec(points, in pen);
            BoundsExtensions.ApplyBounds(ref pen, ref geometry, CoordinateMode2.Absolute);
        }

        var transformScale = this.drawingContext.GetTranslation();
        var drawingPoints = Array.ConvertAll(points, p => BoundedItem.Scale(p, transformScale));
        this.drawingContext.EmitBrush(brush, Elements);
        this.drawingContext.EmitPen(pen, Elements);

        this.AddElement(BeginPathRecord.Create());
        this.AddElement(MoveToExRecord.CreateMoveTo(drawingPoints[0]));
        // The first point is also consumed by MoveTo; PolyBezier still receives the full scaled
        // list.
        this.AddElement(PolyBezierRecord.Create(drawingPoints));
        this.AddElement(EndPathRecord.Create());
        this.AddElement(CreatePaintRecord(brush, pen, IntRect.Create(shape.Bounds(), transformScale)));
    }

    private protected override void DrawPathCore(Brush4 brush, Stroke pen, PathGeometry4 geometry)
    {
        this.drawingContext.EmitBrush(brush, Elements);
        this.drawingContext.EmitPen(pen, Elements);
        // The geometry yields its own records for the given scale vector, bracketed by BeginPath
        // and EndPath.
        this.AddPathRecords(geometry);
        this.AddElement(CreatePaintRecord(brush, pen, IntRect.Create(geometry.GetBounds(), this.drawingContext.GetTranslation())));
    }

    /// <summary>
    /// Draws glyph run.
    /// </summary>
    /// <param name="glyphRun">Glyph run to be drawn.</param>
    /// <param name="baselineOrigin">Point where the first character's baseline begins.</param>
    public override void DrawGlyphRun(GlyphRun4 glyphRun, Vector2 baselineOrigin)
    {
        this.DrawGlyphRun(glyphRun, Matrix3x2.CreateTranslation(baselineOrigin), default);
    }

    /// <summary>
    /// Draws glyph run.
    /// </summary>
    /// <param name="glyphRun">Glyph run to be drawn.</param>
    /// <param name="glyphRunTransform">Matrix which defines how should glyph run be transformed</param>
    /// <param name="textStroke">Stroke applied to the glyph outlines.</param>
    public override void DrawGlyphRun(GlyphRun4 glyphRun, Matrix3x2 glyphRunTransform, Stroke textStroke)
    {
        // Clearing Translation leaves only the scale, rotation and skew part, so IsIdentity is
        // true exactly when the transform is a pure offset.
        var linearTransform = glyphRunTransform;
        linearTransform.Translation = default;

        // A run containing U+FFFD, a transform with scale 2, or a visible outline stroke is drawn
        // as path geometry with the run's brush. A run with only an offset such as (10,20) becomes
        // text records at that offset.
        if (glyphRun.GetText().Any(c => c == '\uFFFD') ||  // missing glyphs
            !linearTransform.IsIdentity ||                  // requested transform
            !textStroke.IsInvisible()                       // text outline
        )
        {
            this.DrawPath(glyphRun.Context.GetBrush(), textStroke, glyphRun.ToGeometry(glyphRunTransform));
            return;
        }

        // Draw text directly as text records when no path conversion is needed.
        this.DrawGlyphRun_Fast(glyphRun, glyphRunTransform.Translation);
    }

    private void DrawGlyphRun_Fast(GlyphRun4 glyphRun, Vector2 baselineOrigin)
    {
        // The baseline origin in device units; every glyph position below is derived from it.
        var point = baselineOrigin * this.drawingContext.GetTranslation();

        var align = TextAlignFlags.TA_BASELINE; // vertical align
        if (glyphRun.Context.GetDirection() == BidiDirection.RightToLeft)
        {
            // Right-to-left runs are anchored at their right edge with RTL reading order, which
            // matches the leftward advance applied in the loop.
            align |= TextAlignFlags.TA_RIGHT | TextAlignFlags.TA_RTLREADING;
        }

        var textContext = glyphRun.Context;
        var fill = textContext.GetBrush();
        if (!fill.IsEmpty())
        {
            var glyphRunTransform = Matrix3x2.CreateTranslation(baselineOrigin);
            var deferredGlyphRun = new DeferredGlyphRun(in glyphRun, in glyphRunTransform, this.RenderOptions);
            // The text brush is adjusted against the run placed at the baseline origin before it
            // is emitted as the text color.
            BoundsExtensions.ApplyBounds(ref fill, ref deferredGlyphRun, CoordinateMode2.Absolute);
        }

        var font = textContext.GetFont();
        // State is emitted in this order before any text record: font, text alignment, transparent
        // background mode, then the solid text brush.
        this.drawingContext.EmitFont(font, Elements);
        this.drawingContext.EmitGeometry(align, Elements);
        this.drawingContext.EmitOpacity(BackgroundMode.TRANSPARENT, Elements);
        this.drawingContext.EmitSolidBrush(fill, Elements);

        var glyphs = glyphRun.GetText();
        var advanceOffsets = glyphRun.GetOffsets();

        // The sign applied to each advance: +1 moves the pen right, and -1 moves it left for
        // right-to-left text.
        var textDirection = textContext.GetDirection() == BidiDirection.RightToLeft ? -1 : 1;
        // Glyph offsets and advances are in font-size units, so they are multiplied by the font
        // scale times the horizontal device scale.
        var fontSize = (float)font.GetScale() * this.drawingContext.GetTranslation().X;

        // par indexes characters of the text and advanceOffsetIndex indexes glyphs; each cluster
        // moves them on by its char count and glyph count.
        var par = 0;
        var advanceOffsetIndex = 0;

        var position = point;

        // The pending run: its characters, one advance per character, and the point where its
        // first glyph starts.
        var currentRunText = new StringBuilder();
        var currentRunAdvances = new List<uint>();
        Vector2 currentRunStartPosition = point;

        // Emit completed text record
        void EmitDrawTextInternal()
        {
            // Nothing is emitted for an empty run, so repeated flushes add no empty records.
            if (currentRunText.Length == 0)
            {
                return;
            }

            // Take keeps at most one advance per character, matching the string passed alongside
            // it.
            uint[] advances = currentRunAdvances.Take(currentRunText.Length).ToArray();

            var drawText = ExtTextOutRecord.Create(currentRunText.ToString(), (BoundedItem)currentRunStartPosition, default(RecordOptions), advances);
            this.AddElement(drawText);

            // Both buffers are reset, so the next glyph starts a new run and sets a new start
            // position.
            currentRunText.Length = 0;
            currentRunAdvances.Clear();
        }

        foreach (var glyphCluster in glyphRun.GetClusterEnumerator())
        {
            var glyphClusterGlyphs = glyphs.Subslice(par, glyphCluster.GetCharCount());

            // Multiple code units in the cluster or a vertically offset glyph are written as a separate run.
            var requireSplittingShow =
                glyphClusterGlyphs.Count > 1 ||
                advanceOffsets[advanceOffsetIndex].GetRow() != 0;

            if (requireSplittingShow)
            {
                EmitDrawTextInternal();
            }

            var glyphAdvanceOffset = glyphRun.GetOffsets()[advanceOffsetIndex];
            // The vertical offset is negated before scaling, so a positive row offset moves the
            // glyph toward smaller y.
            var advanceOffset = new Vector2((float)glyphAdvanceOffset.GetColumn(), (float)(-glyphAdvanceOffset.GetRow()));

            var glyphStartPosition = position + (advanceOffset * fontSize);

            // Only the first glyph of a run fixes the record's start point; later glyphs are
            // placed by the advances.
            if (currentRunText.Length == 0)
            {
                currentRunStartPosition = glyphStartPosition;
            }

            var advanceStepDouble = glyphRun.GetAdvanceWidths()[advanceOffsetIndex] * fontSize;
            position.X += textDirection * advanceStepDouble;

            // Record advances are whole device units, so the scaled advance is rounded.
            var advanceOffsetUInt = (uint)Math.Round(advanceStepDouble);

            if (glyphClusterGlyphs.Count > 0)
            {
                // Integer division splits the advance evenly and the last character takes the
                // remainder: an advance of 10 over 3 characters gives 3, 3 and 4.
                var advanceOffsetMod = advanceOffsetUInt / (uint)glyphClusterGlyphs.Count;

                // Split the cluster advance evenly across its characters.
                for (int i = 0; i < glyphClusterGlyphs.Count - 1; ++i)
                {
                    currentRunAdvances.Add(advanceOffsetMod);
                    advanceOffsetUInt -= advanceOffsetMod;
                }
            }

            // Adds the last character's share, or the whole advance when the cluster has a single
            // character.
            currentRunAdvances.Add(advanceOffsetUInt);

            using (var characters = glyphClusterGlyphs.GetSliceEnumerator())
            {
                while (characters.MoveNext())
                {
                    currentRunText.Append(characters.Current);
                }
            }

            if (requireSplittingShow)
            {
                EmitDrawTextInternal();
            }

            par += glyphCluster.GetCharCount();
            advanceOffsetIndex += glyphCluster.GetGlyphCount();
        }

        // Flushes any simple glyphs still pending after the last cluster.
        if (currentRunText.Length > 0)
        {
            EmitDrawTextInternal();
        }
    }

    public override void DrawImage(ImageSource3 source, PreciseRect destination)
    {
        if (source is ImageSourceProxy proxy)
        {
            // The converted bitmap is built once and kept on the proxy, so later draws of the same
            // source reuse it.
            var transformScale = this.drawingContext.GetTranslation();
            // The destination location and size are scaled into device units on every draw, even
            // when the bitmap is reused.
            var deviceDestination = new PreciseRect(destination.GetLocation() * transformScale, new DoubleSize(destination.GetWidth() * transformScale.X, destination.GetHeight() * transformScale.Y));
            var commands = CommandGroup.Create();
            // The image object is always registered under index 1, and the draw record below
            // refers to that same index.
            byte objectIndex = 1;
            if (proxy.CachedCommand == null)
            {
                var image = ImageObject.Create(ImageConverter.ToBitmap(proxy.Source));
                commands.GetCommands().Add(GdiObjectRecord.Create(ObjectKind.Image, image, objectIndex));
            }
            else
            {
                // Reuses only the first command of the cached group, the image object record, so
                // the bitmap is not converted again.
                commands.GetCommands().Add(proxy.CachedCommand.GetCommands()[0]);
            }

            commands.GetCommands().Add(DrawImageRecord.Create(deviceDestination, objectIndex));
            commands.Complete();
            // The cached group is replaced on each draw, so it holds the object record plus the
            // latest draw record.
            proxy.CachedCommand = commands;

            this.AddElement(proxy.CachedCommand);
            return;
        }

        if (source is BitmapImageSource bitmap)
        {
            // Bitmap sources are drawn by the canvas with its current transform; any other kind of
            // source adds nothing.
            this.drawingContext.EmitImage(bitmap, destination, this.drawingContext.GetTransform(), Elements);
        }
    }

    private void AddPathRecords(PathGeometry4 geometry)
    {
        this.AddElement(BeginPathRecord.Create());
        foreach (Box record in geometry.GetRecords(this.drawingContext.GetTranslation()))
        {
            this.AddElement(record);
        }

        this.AddElement(EndPathRecord.Create());
    }

    /// <summary>
    /// Chooses how the path just built is painted. A visible pen and a non-empty fill give
    /// StrokeAndFillPath, a pen alone gives StrokePath, a fill alone gives FillPath, and neither
    /// gives AbortPath, which discards the path without drawing.
    /// </summary>
    private static Box CreatePaintRecord(Brush4 fill, Stroke stroke, IntRect bounds)
    {
        bool strokeEmpty = stroke.IsInvisible();
        bool fillEmpty = fill.IsEmpty();

        if (!strokeEmpty)
        {
            if (!fillEmpty)
            {
                return StrokeAndFillPathRecord.Create(bounds);
            }

            return StrokePathRecord.Create(bounds);
        }

        if (!fillEmpty)
        {
            return FillPathRecord.Create(bounds);
        }

        return AbortPathRecord.Create();
    }

    public override void Push()
    {
        // Canvas state and the save record are pushed together, so the tracked state stays in step
        // with the device state; each Push needs a matching Pop.
        this.drawingContext.BeginState();
        this.AddElement(SaveStateRecord.Create());
    }

    public override void Pop()
    {
        this.drawingContext.EndState();
        // -1 restores the most recently saved state, undoing the latest Push.
        this.AddElement(RestoreStateRecord.Create(-1));
    }

    public override void PrependTransform(Matrix3x2 matrix)
    {
        // An identity matrix would change nothing, so no record is written.
        if (matrix.IsIdentity)
        {
            return;
        }

        // Scale translation to device units
        matrix.M31 *= this.drawingContext.GetTranslation().X;
        // Only the offset is scaled: M31 = 5 with a scale of 2 becomes 10, while the scale and
        // rotation terms stay as given.
        matrix.M32 *= this.drawingContext.GetTranslation().Y;

        this.drawingContext.SetTransform(matrix);
        // The canvas transform is updated alongside the record, and left-multiplying applies the
        // new matrix before the existing world transform.
        this.AddElement(ModifyWorldTransformRecord.Create((BrushStyle2)matrix, MatrixCombineMode.MWT_LEFTMULTIPLY));
    }

    public override void IntersectClip(PreciseRect clipRect)
    {
        var transformScale = this.drawingContext.GetTranslation();
        this.AddElement(BeginPathRecord.Create());
        // The clip rectangle is scaled into device units like shape bounds and then turned into a
        // path.
        this.AddElement(RectangleRecord.Create((IntRect)new PreciseRect(clipRect.GetLocation() * transformScale, new DoubleSize(clipRect.GetWidth() * transformScale.X, clipRect.GetHeight() * transformScale.Y))));
        this.AddElement(EndPathRecord.Create());
        // RGN_AND intersects the path with the current clip, so nested clips can only narrow the
        // drawable area.
        this.AddElement(SelectClipPathRecord.Create(RegionMode.RGN_AND));
    }

    public override void IntersectClip(PathGeometry4 clip)
    {
        this.AddPathRecords(clip);
        this.AddElement(SelectClipPathRecord.Create(RegionMode.RGN_AND));
    }

    public override void IntersectClip(IEnumerable<(GlyphRun4 glyphRun, Matrix3x2 glyphTransformation)> clip)
    {
        // The glyph outlines are merged into one path geometry and clipped through the path
        // overload.
        var pathGeometry = GlyphRun4.ToGeometry(clip);
        this.IntersectClip(pathGeometry);
    }

    /// <summary>
    /// Hyperlinks, bookmarks and comments produce no records in this output.
    /// </summary>
    public override void BeginHyperlink(string url, bool isMailProtocol, int pageIndex, string? text)
    {
    }

    public override void EndHyperlink(PreciseRect rectangle)
    {
    }

    #region Annotation drawing

    /// <summary>
    /// No signature annotations are recognized or created here.
    /// </summary>
    public override bool IsSignatureAnnotation(object nativeElement) => false;
    public override DrawingContext3? CreateSignatureDrawingContext(PreciseRect annotationRectangle) => default;
    public override object? SignatureDetached => default;

    #endregion

    #region Render as Drawing Document

    public override bool CreateBookmarksUsingHeadings => false;
    public override bool CreateBookmarksUsingBookmarks => false;

    public override void AddBookmark(int pageNumber, string title)
    {
    }

    /// <summary>
    /// Returns whatever the canvas has cached for the native element, which may be null.
    /// </summary>
    public override ImageSource3? GetImageSource(object nativeElement) => this.drawingContext.GetCachedObject(nativeElement);

    protected override DrawingContext3? CreateImageSourceCore(object nativeElement, DoubleSize measure, out ImageSource3? imageSource)
    {
        // Never creates a nested image context; both the result and the out image source are null.
        imageSource = default;
        return default;
    }

    public override void WriteComment(string comment)
    {
    }

    #endregion
}
