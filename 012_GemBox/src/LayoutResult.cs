/*
 * Records drawing calls as indented text instead of rendering them. Each override writes one line
 * to the shared ContentWriter: the current indentation in spaces, a label from StringResources,
 * the call's arguments, then ')' and a line break. Save and Restore shift the lines between them
 * two spaces deeper. Depth values live in the StyleSpec, and that same style object is passed to
 * the writer's resources when a nested layout is created. LoadImage and CreateContext turn known
 * sources into LayoutBuilder objects, which DrawImage then writes as a version reference rather
 * than as stream data.
 */
using System.Collections.Generic;
using System.Diagnostics;

/// <summary>
/// Context that only logs; the target, root, lock and clipping queries below return fixed answers.
/// </summary>
internal sealed class LayoutResult : DrawingContext2 {
    /// <summary>
    /// Holds the base and current depth used by the depth overrides, and is handed on to each
    /// layout requested in CreateContext.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly StyleSpec style;
    /// <summary>
    /// Destination for all text output, and source of the resource lookups used by LoadImage and
    /// CreateContext.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ContentWriter writer;
    /// <summary>
    /// Number of leading spaces on each written line; starts at zero and changes only in Save and
    /// Restore.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int indentation;

    public LayoutResult(ContentWriter writer, StyleSpec style) {
        this.writer = writer;
        this.style = style;
    }

    /// <summary>
    /// Depth reads and writes go straight to the style object, so this context keeps no depth of
    /// its own.
    /// </summary>
    public override int GetBaseDepth() {
        return this.style.GetBaseDepth();
    }

    public override int GetDepth() {
        return this.style.GetDepth();
    }

    public override void SetDepth(int depth) {
        this.style.SetDepth(depth);
    }

    /// <summary>
    /// Writes nothing, so finishing a recording adds no trailing line.
    /// </summary>
    public override void Complete() {
    }

    /// <summary>
    /// Shows the layout most methods share: indentation, label, arguments joined by one repeated
    /// resource string, then ')' and a line break.
    /// </summary>
    public override void ClipTo(PaletteEntry fill) {
        this.writer.Append(' ', this.indentation).Append(StringResources.GetString(1104258571)).WriteValue(fill, true).Append(')').WriteNewLine();
    }

    public override void DrawLine(Pen2 pen, System.Numerics.Vector2 start, System.Numerics.Vector2 end) {
        this.writer.Append(' ', this.indentation).Append(StringResources.GetString(1104258622)).WriteValue(pen, true).Append(StringResources.GetString(1104334798)).Append(in start).Append(StringResources.GetString(1104334798)).Append(in end).Append(')').WriteNewLine();
    }

    public override void DrawRectangle(PaletteEntry fill, Pen2 pen, Bounds bounds) {
        this.writer.Append(' ', this.indentation).Append(StringResources.GetString(1104258606)).WriteValue(fill, true).Append(StringResources.GetString(1104334798)).WriteValue(pen, true).Append(StringResources.GetString(1104334798)).WriteValue(in bounds).Append(')').WriteNewLine();
    }

    /// <summary>
    /// After the separator, the radius gets its own label, while fill, pen and bounds are written
    /// without one.
    /// </summary>
    public override void DrawRectangleStyled(PaletteEntry fill, Pen2 pen, Bounds bounds, DoubleSize radius) {
        this.writer.Append(' ', this.indentation).Append(StringResources.GetString(1104258629)).WriteValue(fill, true).Append(StringResources.GetString(1104334798)).WriteValue(pen, true).Append(StringResources.GetString(1104334798)).WriteValue(in bounds).Append(StringResources.GetString(1104334798)).Append(StringResources.GetString(1104258681)).Append(in radius).Append(')').WriteNewLine();
    }

    public override void DrawPointStyled(PaletteEntry fill, Pen2 pen, System.Numerics.Vector2 center, DoubleSize size) {
        this.writer.Append(' ', this.indentation).Append(StringResources.GetString(1104258671)).WriteValue(fill, true).Append(StringResources.GetString(1104334798)).WriteValue(pen, true).Append(StringResources.GetString(1104334798)).Append(StringResources.GetString(1104258968)).Append(in center).Append(StringResources.GetString(1104258681)).Append(in size).Append(')').WriteNewLine();
    }

    /// <summary>
    /// Points go between an opening and a closing resource string; a null array writes nothing
    /// between them, so both cases produce a single line.
    /// </summary>
    public override void DrawPolyline(Pen2 pen, System.Numerics.Vector2[] points) {
        this.writer.Append(' ', this.indentation).Append(StringResources.GetString(1104258958)).WriteValue(pen, true).Append(StringResources.GetString(1104334798)).Append(StringResources.GetString(1104259002));
        if (points != null) {
            for (int i = 0; i < points.Length; i++) {
                // The separator comes only before the second and later points: three points give
                // p0, sep, p1, sep, p2, with no trailing separator.
                if (i != 0) {
                    this.writer.Append(StringResources.GetString(1104334798));
                }
                this.writer.Append(in points[i]);
            }
        }
        // Ends with WriteLine on a resource string instead of the Append(')') and WriteNewLine
        // used elsewhere.
        this.writer.WriteLine(StringResources.GetString(1104258987));
    }

    /// <summary>
    /// Uses the same point-list layout as DrawPolyline, with the fill written before the pen.
    /// </summary>
    public override void DrawPolylineWithPaint(PaletteEntry fill, Pen2 pen, System.Numerics.Vector2[] points, PointEffect effect) {
        this.writer.Append(' ', this.indentation).Append(StringResources.GetString(1104259026)).WriteValue(fill, true).Append(StringResources.GetString(1104334798)).WriteValue(pen, true).Append(StringResources.GetString(1104334798)).Append(StringResources.GetString(1104259002));
        if (points != null) {
            for (int i = 0; i < points.Length; i++) {
                if (i != 0) {
                    this.writer.Append(StringResources.GetString(1104334798));
                }
                this.writer.Append(in points[i]);
            }
        }
        // Closes the point list, labels the effect, writes its ToString text and ends the line
        // with a further resource string.
        this.writer.Append(StringResources.GetString(1104259023)).Append(StringResources.GetString(1104259848)).Append(effect.ToString()).WriteLine(StringResources.GetString(1104334907));
    }

    /// <summary>
    /// The two doubles follow bounds, each behind its own label.
    /// </summary>
    public override void DrawBar(PaletteEntry fill, Pen2 pen, Bounds bounds, double first, double second) {
        this.writer.Append(' ', this.indentation).Append(StringResources.GetString(1104259057)).WriteValue(fill, true).Append(StringResources.GetString(1104334798)).WriteValue(pen, true).Append(StringResources.GetString(1104334798)).WriteValue(in bounds).Append(StringResources.GetString(1104334798)).Append(StringResources.GetString(1104259046)).Append(in first).Append(StringResources.GetString(1104334798)).Append(StringResources.GetString(1104258832)).Append(in second).Append(')').WriteNewLine();
    }

    /// <summary>
    /// Writes the path directly; nothing in this class calls DrawCore.
    /// </summary>
    public override void Render(PaletteEntry fill, Pen2 pen, VectorPath path) {
        this.writer.Append(' ', this.indentation).Append(StringResources.GetString(1104258819)).WriteValue(fill, true).Append(StringResources.GetString(1104334798)).WriteValue(pen, true).Append(StringResources.GetString(1104334798)).WriteValue(path).Append(')').WriteNewLine();
    }

    /// <summary>
    /// Any caller that reaches DrawCore on this context gets a NotSupportedException and no output.
    /// </summary>
    private protected override void DrawCore(PaletteEntry fill, Pen2 pen, VectorPath path) {
        throw new System.NotSupportedException();
    }

    public override void DrawText(GlyphRun2 run, System.Numerics.Vector2 origin) {
        run.Context.GetFont().TryGetSize(Parent, out double size);
        this.writer.Append(' ', this.indentation).Append(StringResources.GetString(1104258867)).WriteValue(run, run.Context, true).Append(StringResources.GetString(1104334798)).Append(StringResources.GetString(1104258863)).Append(in origin).Append(')').WriteNewLine();
    }

    /// <summary>
    /// Writes the same run output as the origin overload, with a labelled transform and the pen in
    /// place of the origin.
    /// </summary>
    public override void DrawText(GlyphRun2 run, System.Numerics.Matrix3x2 transform, Pen2 pen) {
        run.Context.GetFont().TryGetSize(Parent, out double size);
        this.writer.Append(' ', this.indentation).Append(StringResources.GetString(1104258867)).WriteValue(run, run.Context, true).Append(StringResources.GetString(1104334798)).Append(StringResources.GetString(1104258909)).Append<System.Numerics.Matrix3x2>(transform).Append(StringResources.GetString(1104334798)).WriteValue(pen, true).Append(')').WriteNewLine();
    }

    public override void DrawImage(IRenderSource source, Bounds bounds) {
        // Layouts returned by CreateContext or LoadImage are written as their GetVersion value
        // through WriteReference, so a nested layout is referred to rather than embedded.
        if (source is LayoutBuilder builder) {
            this.writer.Append(' ', this.indentation).Append(StringResources.GetString(1104258888)).WriteReference(builder.GetVersion()).Append(StringResources.GetString(1104334798)).WriteValue(in bounds).Append(')').WriteNewLine();
            return;
        }
        // Every other source is written from the stream that its GetStream returns.
        this.writer.Append(' ', this.indentation).Append(StringResources.GetString(1104258888)).WriteStream(source.GetStream()).Append(StringResources.GetString(1104334798)).WriteValue(in bounds).Append(')').WriteNewLine();
    }

    public override void DrawSegment(PaletteEntry fill, Pen2 pen, Bounds bounds, double first, double second, double third, double fourth) {
        this.writer.Append(' ', this.indentation).Append(StringResources.GetString(1104258939)).WriteValue(fill, true).Append(StringResources.GetString(1104334798)).WriteValue(pen, true).Append(StringResources.GetString(1104334798)).WriteValue(in bounds).Append(StringResources.GetString(1104334798)).Append(StringResources.GetString(1104259046)).Append(in first).Append(StringResources.GetString(1104334798)).Append(StringResources.GetString(1104258832)).Append(in second).Append(StringResources.GetString(1104334798)).Append(StringResources.GetString(1104258199)).Append(in third).Append(StringResources.GetString(1104334798)).Append(StringResources.GetString(1104258179)).Append(in fourth).Append(StringResources.GetString(1104334798)).Append(')').WriteNewLine();
    }

    /// <summary>
    /// Writes the blend mode as given, or Normal when it is omitted, and passes a missing layer to
    /// WriteValue as null.
    /// </summary>
    public override void PushLayer(BlendMode blendMode = BlendMode.Normal, LayerInfo? layer = null) {
        this.writer.Append(' ', this.indentation).Append(StringResources.GetString(1104258237)).Append(StringResources.GetString(1104258220)).Append<BlendMode>(blendMode).Append(StringResources.GetString(1104334798)).WriteValue(layer, true).Append(StringResources.GetString(1104334798)).Append(')').WriteNewLine();
    }

    /// <summary>
    /// Writes a label line and calls nothing else on the writer.
    /// </summary>
    public override void Flush() {
        this.writer.Append(' ', this.indentation).Append(StringResources.GetString(1104258271)).WriteNewLine();
    }

    /// <summary>
    /// The opening line is written at the current indentation before the increase, so it sits one
    /// level left of the lines it encloses.
    /// </summary>
    public override void Save() {
        this.writer.Append(' ', this.indentation).WriteLine(StringResources.GetString(1104258254));
        this.indentation += 2;
    }

    public override void Restore() {
        // Decreasing before writing puts the closing line in the column of its Save line: Save at
        // 0 writes at 0 and moves to 2, the lines inside start at 2, and Restore drops back to 0
        // and writes at 0.
        this.indentation -= 2;
        this.writer.Append(' ', this.indentation).WriteLine(StringResources.GetString(1104258301));
    }

    public override void SetTransform(System.Numerics.Matrix3x2 transform) {
        this.writer.Append(' ', this.indentation).Append(StringResources.GetString(1104258273)).WriteValue(in transform).Append(')').WriteNewLine();
    }

    /// <summary>
    /// The bounds and path overloads share one label; only the argument differs.
    /// </summary>
    public override void Draw(Bounds bounds) {
        this.writer.Append(' ', this.indentation).Append(StringResources.GetString(1104258073)).WriteValue(in bounds).Append(')').WriteNewLine();
    }

    public override void Draw(VectorPath path) {
        this.writer.Append(' ', this.indentation).Append(StringResources.GetString(1104258073)).WriteValue(path).Append(')').WriteNewLine();
    }

    /// <summary>
    /// Writes a block of lines: a label line, one line per run indented two spaces deeper, then ')'
    /// at the original indentation.
    /// </summary>
    public override void Draw(IEnumerable<(GlyphRun2? Run, System.Numerics.Matrix3x2 Transform)> runs) {
        this.writer.Append(' ', this.indentation).WriteLine(StringResources.GetString(1104258073));
        IEnumerator<(GlyphRun2? Run, System.Numerics.Matrix3x2 Transform)> enumerator = runs.GetEnumerator();
        // Reading one item ahead tells each run whether it is the last, which decides how its line
        // ends.
        bool hasNext = enumerator.MoveNext();
        while (hasNext) {
            (GlyphRun2? Run, System.Numerics.Matrix3x2 Transform) item = enumerator.Current;
            GlyphRun2 run = item.Run;
            System.Numerics.Matrix3x2 transform = item.Transform;
            run.Context.GetFont().TryGetSize(Parent, out double size);
            // Each run line opens with '{' and holds the run with its Context, a transform label
            // and the transform.
            this.writer.Append(' ', this.indentation + 2).Append('{').WriteValue(run, run.Context, true).Append(StringResources.GetString(1104334798)).Append(StringResources.GetString(1104258909)).Append<System.Numerics.Matrix3x2>(transform);
            hasNext = enumerator.MoveNext();
            // Runs before the last end with a resource string and a line break, and the last ends
            // with '}'. Two runs give '{run0' plus that string, then '{run1}'.
            if (hasNext) {
                this.writer.WriteLine(StringResources.GetString(1104258100));
            } else {
                this.writer.Append('}').WriteNewLine();
            }
        }
        // An empty sequence still writes the label line, followed directly by this ')' line.
        this.writer.Append(' ', this.indentation).Append(')').WriteNewLine();
    }

    /// <summary>
    /// Each of the four values follows its own label, with separators between them and ')' at the
    /// end.
    /// </summary>
    public override void WriteTag(string name, bool enabled, int id, string value) {
        this.writer.Append(' ', this.indentation).Append(StringResources.GetString(1104258111)).Append(StringResources.GetString(1104258133)).Append(name).Append(StringResources.GetString(1104334798)).Append(StringResources.GetString(1104258137)).Append<bool>(enabled).Append(StringResources.GetString(1104334798)).Append(StringResources.GetString(1104258127)).Append(id).Append(StringResources.GetString(1104334798)).Append(StringResources.GetString(1104258163)).Append(value).Append(')').WriteNewLine();
    }

    public override void ClipRect2(Bounds bounds) {
        this.writer.Append(' ', this.indentation).Append(StringResources.GetString(1104258146)).WriteValue(in bounds).Append(')').WriteNewLine();
    }

    /// <summary>
    /// Returns false unconditionally, so this context never matches another object.
    /// </summary>
    public override bool Matches(object other) {
        return false;
    }

    /// <summary>
    /// Clipping creates no new context; drawing after CreateClipped keeps writing to the same
    /// writer at the current indentation.
    /// </summary>
    public override DrawingContext2 CreateClipped(Bounds bounds) {
        return this;
    }

    /// <summary>
    /// No target, not a root and not locked; these three answers are fixed.
    /// </summary>
    public override object? GetTarget() {
        return null;
    }

    public override bool IsRoot() {
        return false;
    }

    public override bool IsLocked() {
        return false;
    }

    public override void WriteMessage(int code, string message) {
        this.writer.Append(' ', this.indentation).Append(StringResources.GetString(1104258462)).Append(StringResources.GetString(1104258443)).Append(code).Append(StringResources.GetString(1104334798)).Append(StringResources.GetString(1104259525)).Append(message).Append(')').WriteNewLine();
    }

    /// <summary>
    /// Lookup order: a layout known to the writer's resources wins, then a stream; any other source
    /// yields null.
    /// </summary>
    public override IRenderSource? LoadImage(object source) {
        if (this.writer.GetResources().TryGetLayout(source, out LayoutBuilder? layout)) {
            return layout;
        }
        System.IO.Stream? stream = source as System.IO.Stream;
        if (stream == null) {
            return null;
        }
        ImageFormat2 format = ImageReader.DetectFormat(stream, out string _);
        // Streams detected as Svg, Emf or Wmf are rejected with null.
        if (format is ImageFormat2.Svg or ImageFormat2.Emf or ImageFormat2.Wmf) {
            return null;
        }
        // Other streams are wrapped with SourceNode.Png whatever format was detected; the
        // detection result only decides rejection.
        return new ImageSource2(stream, stream, SourceNode.Png, stream, default(ColorProfile), 0);
    }

    protected override DrawingContext2 CreateContext(object source, DoubleSize size, out IRenderSource renderSource) {
        // Asks the writer's resources for a layout of the given size using this context's style.
        // On failure both the returned context and renderSource are null, despite the non-nullable
        // types.
        if (!this.writer.GetResources().TryCreateLayout(source, size, this.style, out LayoutBuilder layout)) {
            renderSource = null!;
            return null!;
        }
        // On success the layout becomes the render source, so a later DrawImage with it writes a
        // reference, while drawing goes to the context that its Build returns.
        renderSource = layout;
        return layout.Build();
    }

    public override void SetName(string name) {
        this.writer.Append(' ', this.indentation).Append(StringResources.GetString(1104258494)).Append(name).Append(')').WriteNewLine();
    }
}
