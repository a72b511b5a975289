/// <summary>
/// Records drawing calls as indented text lines rather than rendering them, alongside a few helpers
/// used by the same program. ContentStreamDrawingContext turns most DrawingContext3 calls into one
/// line each through an ObjectWriter. Each line is an indent, a resolved resource string, the
/// arguments and a closing ')'. Push and Pop shift the indent by two spaces, and page and line
/// numbers live in a PageState. PdfFunctionWrapper wraps a PDF dictionary as a function that cannot
/// be evaluated. ThreadedInvoker runs a delegate on a dedicated thread, waits for it and rethrows
/// any failure on the caller. GlyphReplacer swaps one glyph for a covered substitution, and
/// ActionExtensions attaches a handler to a graphics builder.
/// </summary>
internal sealed class ContentStreamDrawingContext : DrawingContext3
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly PageState pageState;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ObjectWriter writer;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int indent;

    public ContentStreamDrawingContext(ObjectWriter writer, PageState pageState)
    {
        this.writer = writer;
        this.pageState = pageState;
    }

    /// <inheritdoc />
    public override int PageNumber => pageState.apuj();
    /// <inheritdoc />
    public override int LineNumber {
        // Line numbers are read from and stored in pageState, not in this object, so another user
        // of the same PageState sees the change.
        get => pageState.apul();
        set => pageState.apum(value);
    }
    /// <inheritdoc />
    public override void Close()
    {
    }
    /// <inheritdoc />
    public override void Clear(Brush4 backgroundColor)
    {
        // Every drawing method follows this shape: indent spaces, a resolved opening string, the
        // values, then ')' and a newline.
        writer.Write(' ', indent).Write(ResourceStrings.ResolveString(1898175731)).WriteValue(backgroundColor, true).Write(')').WriteLine();
    }
    /// <inheritdoc />
    public override void DrawLine(Stroke color, System.Numerics.Vector2 start, System.Numerics.Vector2 end)
    {
        writer.Write(' ', indent).Write(ResourceStrings.ResolveString(1898175712)).WriteValue(color, true).Write(ResourceStrings.ResolveString(1898437567)).Write(in start).Write(ResourceStrings.ResolveString(1898437567)).Write(in end).Write(')').WriteLine();
    }
    /// <inheritdoc />
    public override void DrawRectangle(Brush4 fillColor, Stroke strokeColor, PreciseRect rect)
    {
        writer.Write(' ', indent).Write(ResourceStrings.ResolveString(1898175760)).WriteValue(fillColor, true).Write(ResourceStrings.ResolveString(1898437567)).WriteValue(strokeColor, true).Write(ResourceStrings.ResolveString(1898437567)).WriteValue(in rect).Write(')').WriteLine();
    }
    /// <inheritdoc />
    public override void DrawRectangleWithStroke(Brush4 fillColor, Stroke strokeColor, PreciseRect rect, DoubleSize cornerRadius)
    {
        writer.Write(' ', indent).Write(ResourceStrings.ResolveString(1898175805)).WriteValue(fillColor, true).Write(ResourceStrings.ResolveString(1898437567)).WriteValue(strokeColor, true).Write(ResourceStrings.ResolveString(1898437567)).WriteValue(in rect).Write(ResourceStrings.ResolveString(1898437567)).Write(ResourceStrings.ResolveString(1898175777)).Write(in cornerRadius).Write(')').WriteLine();
    }
    /// <inheritdoc />
    public override void DrawEllipse(Brush4 fillColor, Stroke strokeColor, System.Numerics.Vector2 center, DoubleSize radii)
    {
        writer.Write(' ', indent).Write(ResourceStrings.ResolveString(1898175831)).WriteValue(fillColor, true).Write(ResourceStrings.ResolveString(1898437567)).WriteValue(strokeColor, true).Write(ResourceStrings.ResolveString(1898437567)).Write(ResourceStrings.ResolveString(1898175810)).Write(in center).Write(ResourceStrings.ResolveString(1898175777)).Write(in radii).Write(')').WriteLine();
    }
    /// <inheritdoc />
    public override void DrawPolyline(Stroke strokeColor, System.Numerics.Vector2[] points)
    {
        // Unlike the single-value methods, the point list is opened with its own resource string
        // here and closed with another at the end.
        writer.Write(' ', indent).Write(ResourceStrings.ResolveString(1898175856)).WriteValue(strokeColor, true).Write(ResourceStrings.ResolveString(1898437567)).Write(ResourceStrings.ResolveString(1898175900));
        // A null array writes an empty list rather than failing.
        if (points != null) {
            for (int i = 0; i < points.Length; i++) {
                // The separator goes only before the second and later points, so three points come
                // out as p0, sep, p1, sep, p2, with no trailing separator.
                if (i != 0) {
                    writer.Write(ResourceStrings.ResolveString(1898437567));
                }
                writer.Write(in points[i]);
            }
        }
        // The list is closed with a resource string and the newline in one call, not with the
        // plain ')' the other methods use.
        writer.WriteLine(ResourceStrings.ResolveString(1898175891));
    }
    /// <inheritdoc />
    public override void DrawPolylineWithJoin(Brush4 fillColor, Stroke strokeColor, System.Numerics.Vector2[] points, FillRule2 fillRule)
    {
        writer.Write(' ', indent).Write(ResourceStrings.ResolveString(1898175876)).WriteValue(fillColor, true).Write(ResourceStrings.ResolveString(1898437567)).WriteValue(strokeColor, true).Write(ResourceStrings.ResolveString(1898437567)).Write(ResourceStrings.ResolveString(1898175900));
        if (points != null) {
            for (int i = 0; i < points.Length; i++) {
                if (i != 0) {
                    writer.Write(ResourceStrings.ResolveString(1898437567));
                }
                writer.Write(in points[i]);
            }
        }
        // The fill rule is written as its enum member name through ToString, between two resolved
        // strings that finish the line.
        writer.Write(ResourceStrings.ResolveString(1898175927)).Write(ResourceStrings.ResolveString(1898174904)).Write(fillRule.ToString()).WriteLine(ResourceStrings.ResolveString(1898437031));
    }
    /// <inheritdoc />
    public override void DrawArc(Brush4 strokeColor, Stroke cutColor, PreciseRect rect, double radius, double strokeWidth)
    {
        writer.Write(' ', indent).Write(ResourceStrings.ResolveString(1898175913)).WriteValue(strokeColor, true).Write(ResourceStrings.ResolveString(1898437567)).WriteValue(cutColor, true).Write(ResourceStrings.ResolveString(1898437567)).WriteValue(in rect).Write(ResourceStrings.ResolveString(1898437567)).Write(ResourceStrings.ResolveString(1898175960)).Write(in radius).Write(ResourceStrings.ResolveString(1898437567)).Write(ResourceStrings.ResolveString(1898175946)).Write(in strokeWidth).Write(')').WriteLine();
    }
    /// <inheritdoc />
    public override void DrawPath(Brush4 fillColor, Stroke strokeColor, PathGeometry4 path)
    {
        writer.Write(' ', indent).Write(ResourceStrings.ResolveString(1898175995)).WriteValue(fillColor, true).Write(ResourceStrings.ResolveString(1898437567)).WriteValue(strokeColor, true).Write(ResourceStrings.ResolveString(1898437567)).WriteValue(path).Write(')').WriteLine();
    }
    /// <inheritdoc />
    private protected override void DrawPathCore(Brush4 fillColor, Stroke strokeColor, PathGeometry4 path)
    {
        // DrawPath is overridden to write the path directly, so the core hook is not expected to
        // run on this context and throws if reached.
        throw new System.NotSupportedException();
    }
    /// <inheritdoc />
    public override void DrawGlyphRun(GlyphRun4 g, System.Numerics.Vector2 baselineOrigin)
    {
        // This call on the glyph run's context comes before every glyph-run write in this class,
        // including each part in the glyph-clip overload. Its double output is discarded.
        g.Context.lyl().baat(bqvy, out double _);
        writer.Write(' ', indent).Write(ResourceStrings.ResolveString(1898175979)).WriteValue(g, g.Context, true).Write(ResourceStrings.ResolveString(1898437567)).Write(ResourceStrings.ResolveString(1898176451)).Write(in baselineOrigin).Write(')').WriteLine();
    }
    /// <inheritdoc />
    public override void DrawGlyphRun(GlyphRun4 g, System.Numerics.Matrix3x2 mtx, Stroke foreground)
    {
        g.Context.lyl().baat(bqvy, out double _);
        // This overload writes the matrix and the foreground stroke in place of the baseline
        // origin.
        writer.Write(' ', indent).Write(ResourceStrings.ResolveString(1898175979)).WriteValue(g, g.Context, true).Write(ResourceStrings.ResolveString(1898437567)).Write(ResourceStrings.ResolveString(1898172951)).Write<System.Numerics.Matrix3x2>(mtx).Write(ResourceStrings.ResolveString(1898437567)).WriteValue(foreground, true).Write(')').WriteLine();
    }
    /// <inheritdoc />
    public override void DrawImage(ImageSource3 source, PreciseRect destRect)
    {
        // An image created by CreateImageSourceCore is written as a reference to its state object.
        // Any other source is written as a name taken from the source itself.
        if (source is TransformedImageSource image) {
            writer.Write(' ', indent).Write(ResourceStrings.ResolveString(1898172988)).WriteReference(image.GetState()).Write(ResourceStrings.ResolveString(1898437567)).WriteValue(in destRect).Write(')').WriteLine();
        }
        else {
            writer.Write(' ', indent).Write(ResourceStrings.ResolveString(1898172988)).WriteName(source.__nd987eeb0bbc55f679523cde9()).Write(ResourceStrings.ResolveString(1898437567)).WriteValue(in destRect).Write(')').WriteLine();
        }
    }
    /// <inheritdoc />
    public override void DrawRectangleWithOffsets(Brush4 background, Stroke borderColor, PreciseRect borderOuter, double borderCornerRadius, double borderThickness, double shadowSize, double shadowBlurRadius)
    {
        writer.Write(' ', indent).Write(ResourceStrings.ResolveString(1898172973)).WriteValue(background, true).Write(ResourceStrings.ResolveString(1898437567)).WriteValue(borderColor, true).Write(ResourceStrings.ResolveString(1898437567)).WriteValue(in borderOuter).Write(ResourceStrings.ResolveString(1898437567)).Write(ResourceStrings.ResolveString(1898175960)).Write(in borderCornerRadius).Write(ResourceStrings.ResolveString(1898437567)).Write(ResourceStrings.ResolveString(1898173017)).Write(in shadowSize).Write(ResourceStrings.ResolveString(1898437567)).Write(ResourceStrings.ResolveString(1898172997)).Write(in shadowBlurRadius).Write(ResourceStrings.ResolveString(1898437567)).Write(')').WriteLine();
    }
    /// <inheritdoc />
    public override void PushLayer(BlendMode blendMode = BlendMode.Normal, MaskedPaint mask = null)
    {
        // The mask defaults to null, and the null value is still passed to WriteValue so the line
        // keeps the same number of fields.
        writer.Write(' ', indent).Write(ResourceStrings.ResolveString(1898173047)).Write(ResourceStrings.ResolveString(1898173024)).Write<BlendMode>(blendMode).Write(ResourceStrings.ResolveString(1898437567)).WriteValue(mask, true).Write(ResourceStrings.ResolveString(1898437567)).Write(')').WriteLine();
    }
    /// <inheritdoc />
    public override void PopLayer()
    {
        writer.Write(' ', indent).Write(ResourceStrings.ResolveString(1898173073)).WriteLine();
    }
    /// <inheritdoc />
    public override void Push()
    {
        // The Push line is written at the current indent before it grows. Pop shrinks the indent
        // before writing, so the matching lines align. For example, from indent 0: Push at 0,
        // content at 2, Pop at 0.
        writer.Write(' ', indent).WriteLine(ResourceStrings.ResolveString(1898173058));
        indent += 2;
    }
    /// <inheritdoc />
    public override void Pop()
    {
        indent -= 2;
        writer.Write(' ', indent).WriteLine(ResourceStrings.ResolveString(1898173111));
    }
    /// <inheritdoc />
    public override void PrependTransform(System.Numerics.Matrix3x2 transform)
    {
        writer.Write(' ', indent).Write(ResourceStrings.ResolveString(1898173099)).WriteValue(in transform).Write(')').WriteLine();
    }
    /// <inheritdoc />
    public override void IntersectClip(PreciseRect rect)
    {
        writer.Write(' ', indent).Write(ResourceStrings.ResolveString(1898173139)).WriteValue(in rect).Write(')').WriteLine();
    }
    /// <inheritdoc />
    public override void IntersectClip(PathGeometry4 path)
    {
        writer.Write(' ', indent).Write(ResourceStrings.ResolveString(1898173139)).WriteValue(path).Write(')').WriteLine();
    }
    /// <inheritdoc />
    public override void IntersectClip(System.Collections.Generic.IEnumerable<(GlyphRun4 g, System.Numerics.Matrix3x2 mtx)> clipGlyphParts)
    {
        // Writes a header line, then one line per glyph part indented two spaces deeper, then ')'
        // at the base indent. An empty sequence gives only the header and the ')' line.
        bool hasNext;
        System.Collections.Generic.IEnumerator<(GlyphRun4 g, System.Numerics.Matrix3x2 mtx)> enumerator;
        writer.Write(' ', indent).WriteLine(ResourceStrings.ResolveString(1898173139));
        enumerator = clipGlyphParts.GetEnumerator();
        // The enumerator is advanced one step ahead so each part knows whether it is the last one
        // before its line is ended.
        hasNext = enumerator.MoveNext();
        while (hasNext) {
            var current = enumerator.Current;
            GlyphRun4 g = current.g;
            System.Numerics.Matrix3x2 mtx = current.mtx;
            g.Context.lyl().baat(bqvy, out double _);
            // Each part opens with '{'. With two parts, the first line ends with the resolved
            // separator string and the second with '}'.
            writer.Write(' ', indent + 2).Write('{').WriteValue(g, g.Context, true).Write(ResourceStrings.ResolveString(1898437567)).Write(ResourceStrings.ResolveString(1898172951)).Write<System.Numerics.Matrix3x2>(mtx);
            hasNext = enumerator.MoveNext();
            if (hasNext) {
                writer.WriteLine(ResourceStrings.ResolveString(1898173176));
            }
            else {
                writer.Write('}').WriteLine();
            }
        }
        writer.Write(' ', indent).Write(')').WriteLine();
    }
    /// <inheritdoc />
    public override void BeginHyperlink(string filePath, bool isInternal, int pageIndex, string name)
    {
        // The path, internal flag, page index and name are each written after their own resolved
        // label, separated like the other arguments.
        writer.Write(' ', indent).Write(ResourceStrings.ResolveString(1898173169)).Write(ResourceStrings.ResolveString(1898173215)).Write(filePath).Write(ResourceStrings.ResolveString(1898437567)).Write(ResourceStrings.ResolveString(1898173203)).Write<bool>(isInternal).Write(ResourceStrings.ResolveString(1898437567)).Write(ResourceStrings.ResolveString(1898173185)).Write(pageIndex).Write(ResourceStrings.ResolveString(1898437567)).Write(ResourceStrings.ResolveString(1898173237)).Write(name).Write(')').WriteLine();
    }
    /// <inheritdoc />
    public override void EndHyperlink(PreciseRect rect)
    {
        // The hyperlink's area is written only here, at the end, not in BeginHyperlink.
        writer.Write(' ', indent).Write(ResourceStrings.ResolveString(1898173222)).WriteValue(in rect).Write(')').WriteLine();
    }
    /// <inheritdoc />
    public override bool IsSignatureAnnotation(object annotation)
    {
        // No annotation is treated as a signature by this context.
        return false;
    }
    /// <inheritdoc />
    public override DrawingContext3 CreateSignatureDrawingContext(PreciseRect rect)
    {
        // Signature content is recorded into this same output at the current indent rather than
        // into a separate context.
        return this;
    }
    /// <inheritdoc />
    public override object SignatureDetached => null;
    /// <inheritdoc />
    public override bool CreateBookmarksUsingHeadings => false;
    /// <inheritdoc />
    public override bool CreateBookmarksUsingBookmarks => false;
    /// <inheritdoc />
    public override void AddBookmark(int level, string title)
    {
        writer.Write(' ', indent).Write(ResourceStrings.ResolveString(1898173266)).Write(ResourceStrings.ResolveString(1898173309)).Write(level).Write(ResourceStrings.ResolveString(1898437567)).Write(ResourceStrings.ResolveString(1898176399)).Write(title).Write(')').WriteLine();
    }
    /// <inheritdoc />
    public override ImageSource3 GetImageSource(object source)
    {
        // An image the writer's context already maps to a TransformedImageSource is reused as is.
        if (writer.GetContext().__n0decfd4e32a605be53c82b20(source, out TransformedImageSource image)) {
            return image;
        }
        // Apart from that mapped case, only streams can become image sources. Any other object
        // yields null.
        if (!(source is System.IO.Stream stream)) {
            return null;
        }
        var formatInfo = ImageDecoder3.DetectFormat(stream, out _);
        // Tiff, Jp2 and Bmp streams are rejected with null.
        if (formatInfo == ImageFormat3.Tiff || formatInfo == ImageFormat3.Jp2 || formatInfo == ImageFormat3.Bmp) {
            return null;
        }
        // Every other detected format is wrapped with the same stream in all three stream slots,
        // tagged as Png, with a zero EdgeThickness and zero as the last argument.
        return new ImageSource2(stream, stream, ImageFormat2.Png, stream, default(EdgeThickness), 0);
    }
    /// <inheritdoc />
    protected override DrawingContext3 CreateImageSourceCore(object source, DoubleSize size, out ImageSource3 imageSourceAdapter)
    {
        // The context receives the requested size and this page's state. When it declines, both
        // the adapter and the returned context are null.
        if (!writer.GetContext().__n8ca52d6c99e5a89ab1c7ac3b(source, size, pageState, out TransformedImageSource image)) {
            imageSourceAdapter = null;
            return null;
        }
        imageSourceAdapter = image;
        // On success the caller gets the image as its adapter, plus the drawing context from Build
        // for recording the image's content.
        return image.Build();
    }
    /// <inheritdoc />
    public override void WriteComment(string comment)
    {
        // The comment text is written raw between a resolved opening string and ')'.
        writer.Write(' ', indent).Write(ResourceStrings.ResolveString(1898173298)).Write(comment).Write(')').WriteLine();
    }
}
internal sealed class PdfFunctionWrapper : GemBox.Pdf.Functions.PdfFunction
{
    static PdfFunctionWrapper() {
        // The static constructor registers a dictionary factory before the type is first used.
        // Because the constructor is private, that factory is the only way to create a wrapper.
        GemBox.Pdf.Objects.PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<PdfFunctionWrapper>(dictionary => new PdfFunctionWrapper(dictionary)));
    }

    private PdfFunctionWrapper(GemBox.Pdf.Objects.PdfDictionary dictionary) : base(dictionary)
    {
    }

    /// <summary>
    /// The wrapper does not claim any specific function type.
    /// </summary>
    public override GemBox.Pdf.Functions.PdfFunctionType FunctionType => GemBox.Pdf.Functions.PdfFunctionType.Unknown;

    internal override void ValidateArrays()
    {
        // Array validation is refused, so the wrapper only carries its dictionary.
        throw new System.NotSupportedException();
    }

    private protected override FunctionEvaluator __ne007cdef61a6b5c16696c5cc()
    {
        // No evaluator is produced, so evaluating this function throws NotSupportedException.
        throw new System.NotSupportedException();
    }
}
/// <summary>
/// Base for objects that run one delegate on a dedicated thread and hand any exception back to the
/// calling thread.
/// </summary>
internal abstract class ThreadedInvoker
{
    #region Fields

    /// <summary>Holds exception instance if exception was thrown in background worker thread.</summary>
    private System.Runtime.ExceptionServices.ExceptionDispatchInfo capturedException;

    #endregion

    #region Methods

    /// <summary>
    /// Supplies the delegate whose declaring type or module and method name make up the worker
    /// thread's name.
    /// </summary>
    protected abstract System.Delegate GetTargetDelegate();

    /// <summary>
    /// Runs on the worker thread with the state object passed to RunOnThread.
    /// </summary>
    protected abstract void Execute(object state);

    /// <summary>
    /// Each Invoke overload builds an object from the delegate and forwards the arguments and
    /// useSta to it. There is one overload per arity from zero to five arguments, with both a Func
    /// and an Action form for one argument.
    /// </summary>
    public static TResult Invoke<TResult>(System.Func<TResult> func, bool useSta) =>
        new LazyValue<TResult>(func).GetValue(useSta);

    public static TResult Invoke<T, TResult>(System.Func<T, TResult> func, T arg, bool useSta) =>
        new FuncInvoker<T, TResult>(func).GetResult(arg, useSta);

    public static void Invoke<T>(System.Action<T> action, T arg, bool useSta) =>
        new ActionHandler<T>(action).Dispatch(arg, useSta);

    public static void Invoke<T1, T2>(System.Action<T1, T2> action, T1 arg1, T2 arg2, bool useSta) =>
        new DeferredAction<T1, T2>(action).Post(arg1, arg2, useSta);

    public static void Invoke<T1, T2, T3>(System.Action<T1, T2, T3> action, T1 arg1, T2 arg2, T3 arg3, bool useSta) =>
        new ftr<T1, T2, T3>(action).babz(arg1, arg2, arg3, useSta);

    public static void Invoke<T1, T2, T3, T4>(System.Action<T1, T2, T3, T4> action, T1 arg1, T2 arg2, T3 arg3, T4 arg4, bool useSta) =>
        new dec<T1, T2, T3, T4>(action).ajkr(arg1, arg2, arg3, arg4, useSta);

    public static void Invoke<T1, T2, T3, T4, T5>(System.Action<T1, T2, T3, T4, T5> action, T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5, bool useSta) =>
        new apz<T1, T2, T3, T4, T5>(action).tbd(arg1, arg2, arg3, arg4, arg5, useSta);

    /// <summary>
    /// Blocks the caller until the worker finishes. The worker copies the caller's culture, UI
    /// culture and priority, and is a background thread so it does not keep the process alive.
    /// </summary>
    protected void RunOnThread(object state, bool useSta)
    {
        var currentThread = System.Threading.Thread.CurrentThread;
        // The thread name uses the module name when the target method has no declaring type.
        var workerThread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(RunWorker))
        {
            Name = (GetTargetDelegate().Method.DeclaringType?.Name
                ?? GetTargetDelegate().Method.Module.Name) + ResourceStrings.ResolveString(1898442050) + GetTargetDelegate().Method.Name + ResourceStrings.ResolveString(1898173562),
            IsBackground = true,
            CurrentCulture = currentThread.CurrentCulture,
            CurrentUICulture = currentThread.CurrentUICulture,
            Priority = currentThread.Priority,
        };
        if (useSta) {
            // The apartment state must be set before Start, which is why this check comes before
            // the thread is started.
            workerThread.SetApartmentState(System.Threading.ApartmentState.STA);
        }
        workerThread.Start(state);
        // Join both waits for completion and makes the worker's write to capturedException visible
        // here.
        workerThread.Join();
        // Rethrows through ExceptionDispatchInfo, so the caller sees the worker's original
        // exception and stack trace instead of a wrapped one.
        capturedException?.Throw();
    }

    private void RunWorker(object state)
    {
        try {
            che.PrintPolicy.adpz(true, true);
            Execute(state);
        }
        catch (System.Exception ex) {
            // Every exception is caught so it can travel back to the caller instead of ending the
            // process on an unhandled worker exception.
            capturedException = System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex);
        }
        finally {
            // If the lookup returns a dispatcher, it is shut down in finally, whether Execute
            // succeeded or threw.
            var dispatcher = RuntimeDetection.bqsk.allp();
            if (dispatcher != null) {
                DispatcherScope.ShutdownDispatcher(dispatcher);
            }
        }
    }

    #endregion
}
internal sealed class GlyphReplacer : LookupSubtable
{
    #region Fields

    /// <summary>
    /// Maps a glyph id to an index into substitutions. A result of -1 means the glyph is not
    /// covered.
    /// </summary>
    private readonly CharacterMapBase characterMap;

    /// <summary>
    /// Indexed by the coverage index from characterMap, so it needs an entry for every index the
    /// map can return.
    /// </summary>
    private readonly GlyphSubstitution[] substitutions;

    #endregion

    #region Constructors

    private GlyphReplacer(GlyphSubstitution[] a, CharacterMapBase b, ParseContext2 c) : base(c)
    {
        substitutions = a;
        characterMap = b;
    }

    #endregion

    #region Methods

    public override bool TryApply(ShapingContext a, GlyphLayout b, AnnotationCollection c, FourCharCode d, int e, int f)
    {
        // Only the glyph at position e is examined. The other position argument and the shaping
        // context are not used.
        var glyphId = c[e].acyg();
        // Glyph id 0 is never substituted.
        if (glyphId != 0) {
            var coverageIndex = characterMap.__n57a21857d151de08f85a09ce(glyphId);
            if (coverageIndex > -1) {
                // For example, glyph 42 with coverage index 3 applies substitutions[3] at position
                // e, and the method returns true.
                var substitution = substitutions[coverageIndex];
                GlyphHelpers.ApplyAdjustment(c, e, substitution);
                return true;
            }
        }
        return false;
    }

    #endregion
}
internal static class ActionExtensions
{
    /// <summary>
    /// Returns the builder produced by CloneWith, carrying a factory built from a draw context
    /// created for this builder, plus the given options and handler.
    /// </summary>
    public static IGraphicsBuilder WithHandler(this IGraphicsBuilder builder, DrawOptions options, System.Action<IGraphicsBuilder> handler)
        => builder.CloneWith(new FrameProcessorFactory2(TransformExtensions.CreateDrawContext(builder), options, handler));
}
