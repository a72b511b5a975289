/// <summary>
/// Records drawing calls so they can be played back later onto a ContentRenderer and a
/// DrawingContext3. A RecordingContext from CreateRecorder appends one (operation, index) pair to
/// operations per supported call, and stores the call's arguments as one tuple in the matching list
/// of the ContentResourceLists given at construction. Replay walks the pairs in order and reads
/// each tuple back by its index. Calls the recorder does not support, and every ImageSource3 member
/// of the drawing itself, throw NotSupportedException.
/// </summary>
internal sealed class RecordedDrawing : ImageSource3 {
    /// <summary>
    /// A drawing context that records instead of drawing. It writes straight into its owner's
    /// operations and resources, so several recorders on one drawing append to the same sequence.
    /// </summary>
    public sealed class RecordingContext : DrawingContext3 {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly RecordedDrawing owner;

        internal RecordingContext(RecordedDrawing drawing) {
            owner = drawing;
        }

        /// <summary>
        /// Creates the list through the ref on first use, adds the item and returns its position in
        /// the whole list, which becomes the operation's index; if the list already holds 5 items,
        /// the new one gets 5.
        /// </summary>
        private static int AddItem<T0>(ref System.Collections.Generic.List<T0> list, T0 item)
        {
            (list ?? (list = new System.Collections.Generic.List<T0>())).Add(item);
            return list.Count - 1;
        }

        /// <summary>
        /// Like the other members that throw, reading these fails, so code that records must not
        /// ask for page or line numbers.
        /// </summary>
        public override int PageNumber {
            get {
                throw new System.NotSupportedException();
            }
        }

        public override int LineNumber
        {
            get {
                throw new System.NotSupportedException();
            }
            set {
                throw new System.NotSupportedException();
            }
        }

        /// <summary>
        /// Nothing is buffered in the recorder, so closing has nothing to finish.
        /// </summary>
        public override void Close() {
        }

        public override void Clear(Brush4 brush) {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// DrawLine, DrawEllipse and the other unsupported shape calls throw, so content that uses
        /// them cannot be recorded.
        /// </summary>
        public override void DrawLine(Stroke pen, System.Numerics.Vector2 start, System.Numerics.Vector2 end) {
            throw new System.NotSupportedException();
        }

        public override void DrawRectangle(Brush4 brush, Stroke pen, PreciseRect rect) {
            // Stored in resources.acpa; Replay sends it back to the context, not the renderer.
            owner.operations.Add(new System.ValueTuple<RecordedOperation, int>(RecordedOperation.DrawRectangle, AddItem(ref owner.resources.acpa, new System.ValueTuple<Brush4, Stroke, PreciseRect>(brush, pen, rect))));
        }

        public override void __n751725da36d696b487b6e4fb(Brush4 brush, Stroke pen, PreciseRect rect, DoubleSize radius) {
            throw new System.NotSupportedException();
        }

        public override void DrawEllipse(Brush4 brush, Stroke pen, System.Numerics.Vector2 center, DoubleSize radius) {
            throw new System.NotSupportedException();
        }

        public override void __na4db8822e2c9c39ae6640e6a(Stroke pen, System.Numerics.Vector2[] points) {
            throw new System.NotSupportedException();
        }

        public override void __n47cd4ee803a922a2cb5977a6(Brush4 brush, Stroke pen, System.Numerics.Vector2[] points, FillRule2 fillRule) {
            throw new System.NotSupportedException();
        }

        public override void __n24e9ae88e0a14861bfe13557(Brush4 brush, Stroke pen, PreciseRect rect, double startAngle, double sweepAngle) {
            throw new System.NotSupportedException();
        }

        public override void DrawPath(Brush4 brush, Stroke pen, PathGeometry4 path) {
            // Only this public overload records, since DrawPathCore below throws; Replay hands the
            // tuple to renderer.DrawPath.
            owner.operations.Add(new System.ValueTuple<RecordedOperation, int>(RecordedOperation.DrawPath, AddItem(ref owner.resources.PatternFills, new System.ValueTuple<Brush4, Stroke, PathGeometry4>(brush, pen, path))));
        }

        private protected override void DrawPathCore(Brush4 brush, Stroke pen, PathGeometry4 path) {
            throw new System.NotSupportedException();
        }

        public override void __n36e2e905d8a13bbb24482c00(GemBox.Drawing.FormattedText text, System.Numerics.Vector2 origin, float scale = 1f) {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Glyph runs drawn at a plain origin are not recorded; only the overload with a transform
        /// and pen is.
        /// </summary>
        public override void DrawGlyphRun(GlyphRun4 glyphRun, System.Numerics.Vector2 origin) {
            throw new System.NotSupportedException();
        }

        public override void DrawGlyphRun(GlyphRun4 glyphRun, System.Numerics.Matrix3x2 transform, Stroke pen) {
            owner.operations.Add(new System.ValueTuple<RecordedOperation, int>(RecordedOperation.DrawGlyphRunWithTransformAndPen, AddItem(ref owner.resources.TransformedBrushes, new System.ValueTuple<GlyphRun4, System.Numerics.Matrix3x2, Stroke>(glyphRun, transform, pen))));
        }

        public override void DrawImage(ImageSource3 image, PreciseRect rect) {
            // Any ImageSource3 is accepted, including another RecordedDrawing, which Replay
            // handles separately.
            owner.operations.Add(new System.ValueTuple<RecordedOperation, int>(RecordedOperation.DrawImage, AddItem(ref owner.resources.acpd, new System.ValueTuple<ImageSource3, PreciseRect>(image, rect))));
        }

        public override void __nad91489567580a6f3bd7877d(Brush4 brush, Stroke pen, PreciseRect rect, double topLeft, double topRight, double bottomRight, double bottomLeft) {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// This is not an override, so shading can be recorded only by code holding a
        /// RecordingContext rather than a DrawingContext3.
        /// </summary>
        public void RecordShading(GemBox.Pdf.Content.PdfShadingContent shading, GemBox.Pdf.Content.PdfPoint point, bool flag) {
            owner.operations.Add(new System.ValueTuple<RecordedOperation, int>(RecordedOperation.DrawShading, AddItem(ref owner.resources.ShadingDraws, new System.ValueTuple<GemBox.Pdf.Content.PdfShadingContent, GemBox.Pdf.Content.PdfPoint, bool>(shading, point, flag))));
        }

        public override void PushLayer(BlendMode blendMode = BlendMode.Normal, MaskedPaint mask = null) {
            // mask may be null; the pair is kept as given and passed to renderer.PushBlendLayer on
            // replay.
            owner.operations.Add(new System.ValueTuple<RecordedOperation, int>(RecordedOperation.PushLayer, AddItem(ref owner.resources.ResourceEntries, new System.ValueTuple<BlendMode, MaskedPaint>(blendMode, mask))));
        }

        public override void PopLayer() {
            // Operations without arguments store index 0, which Replay never reads for them.
            owner.operations.Add(new System.ValueTuple<RecordedOperation, int>(RecordedOperation.PopLayer, 0));
        }

        public override void Push() {
            owner.operations.Add(new System.ValueTuple<RecordedOperation, int>(RecordedOperation.Push, 0));
        }

        public override void Pop() {
            owner.operations.Add(new System.ValueTuple<RecordedOperation, int>(RecordedOperation.Pop, 0));
        }

        public override void PrependTransform(System.Numerics.Matrix3x2 transform) {
            owner.operations.Add(new System.ValueTuple<RecordedOperation, int>(RecordedOperation.PrependTransform, AddItem(ref owner.resources.acpe, transform)));
        }

        public override void IntersectClip(PreciseRect rect) {
            owner.operations.Add(new System.ValueTuple<RecordedOperation, int>(RecordedOperation.IntersectClipWithRectangle, AddItem(ref owner.resources.Colors, rect)));
        }

        public override void IntersectClip(PathGeometry4 path) {
            owner.operations.Add(new System.ValueTuple<RecordedOperation, int>(RecordedOperation.IntersectClipWithPath, AddItem(ref owner.resources.Patterns, path)));
        }

        public override void IntersectClip(System.Collections.Generic.IEnumerable<System.ValueTuple<GlyphRun4, System.Numerics.Matrix3x2>> glyphRuns)
        {
            // Runs go into one list, and the operation stores the (start, count) of the runs
            // added: if acph holds 4 runs and 3 are added, the pair is (4, 3) and Replay calls
            // GetRange(4, 3).
            ContentResourceLists lists = owner.resources;
            System.Collections.Generic.List<System.ValueTuple<GlyphRun4, System.Numerics.Matrix3x2>> list = lists.acph ?? (lists.acph = new System.Collections.Generic.List<System.ValueTuple<GlyphRun4, System.Numerics.Matrix3x2>>());
            int count = list.Count;
            // glyphRuns is enumerated here, once, so later changes to the source sequence do not
            // reach the recording.
            list.AddRange(glyphRuns);
            owner.operations.Add(new System.ValueTuple<RecordedOperation, int>(RecordedOperation.IntersectClipWithSequenceOfTransformedGlyphRuns, AddItem(ref owner.resources.IndexPairs, new System.ValueTuple<int, int>(count, list.Count - count))));
        }

        /// <summary>
        /// Hyperlinks, signatures, bookmarks, image-source creation and comments cannot be
        /// recorded; each of these throws NotSupportedException.
        /// </summary>
        public override void BeginHyperlink(string uri, bool isExternal, int pageNumber, string name) {
            throw new System.NotSupportedException();
        }

        public override void EndHyperlink(PreciseRect rect) {
            throw new System.NotSupportedException();
        }

        public override bool IsSignatureAnnotation(object annotation) {
            throw new System.NotSupportedException();
        }

        public override DrawingContext3 CreateSignatureDrawingContext(PreciseRect rect) {
            throw new System.NotSupportedException();
        }

        public override object SignatureDetached {
            get {
                throw new System.NotSupportedException();
            }
        }

        public override bool CreateBookmarksUsingHeadings {
            get {
                throw new System.NotSupportedException();
            }
        }

        public override bool CreateBookmarksUsingBookmarks {
            get {
                throw new System.NotSupportedException();
            }
        }

        public override void AddBookmark(int level, string title) {
            throw new System.NotSupportedException();
        }

        public override ImageSource3 GetImageSource(object key) {
            throw new System.NotSupportedException();
        }

        protected override DrawingContext3 CreateImageSourceCore(object key, DoubleSize size, out ImageSource3 image) {
            throw new System.NotSupportedException();
        }

        public override void WriteComment(string comment) {
            throw new System.NotSupportedException();
        }
    }

    private readonly PageRenderKey renderKey;

    private readonly ContentResourceLists resources;

    /// <summary>
    /// Set by SetPage after construction; until then, GetPage returns the default value.
    /// </summary>
    private BrushBounds page;

    /// <summary>
    /// Holds the playback order; each Item2 is an index into the resource list chosen by Item1.
    /// </summary>
    private readonly System.Collections.Generic.List<(RecordedOperation, int)> operations = new System.Collections.Generic.List<(RecordedOperation, int)>();

    private enum RecordedOperation {
        DrawRectangle,
        DrawPath,
        DrawGlyphRunWithTransformAndPen,
        DrawImage,
        DrawShading,
        PushLayer,
        PopLayer,
        Push,
        Pop,
        PrependTransform,
        IntersectClipWithRectangle,
        IntersectClipWithPath,
        IntersectClipWithSequenceOfTransformedGlyphRuns
    }

    /// <summary>
    /// Recorded indexes point into these lists, so Replay needs them with no items removed or
    /// reordered.
    /// </summary>
    internal RecordedDrawing(PageRenderKey key, ContentResourceLists lists)
    {
        renderKey = key;
        resources = lists;
    }

    public PageRenderKey GetDocument() {
        return renderKey;
    }

    public BrushBounds GetPage() {
        return page;
    }

    internal void SetPage(BrushBounds value) {
        page = value;
    }

    public RecordingContext CreateRecorder() {
        // Each call returns a new recorder bound to this drawing.
        return new RecordingContext(this);
    }

    public void Replay(ContentRenderer renderer, DrawingContext3 context)
    {
        // Order matters: saves, transforms, clips and layers take effect on the draws that follow
        // them, as they did when recorded.
        for (int i = 0; i < operations.Count; i++) {
            (RecordedOperation, int) operation = operations[i];
            switch (operation.Item1) {
                case RecordedOperation.DrawRectangle: {
                    (Brush4, Stroke, PreciseRect) rectangle = resources.acpa[operation.Item2];
                    // DrawRectangle, images that are not recordings, and PopLayer go to context;
                    // every other operation goes to renderer.
                    context.DrawRectangle(rectangle.Item1, rectangle.Item2, rectangle.Item3);
                    break;
                }
                case RecordedOperation.DrawPath: {
                    (Brush4, Stroke, PathGeometry4) path = resources.PatternFills[operation.Item2];
                    renderer.DrawPath(path.Item1, path.Item2, path.Item3);
                    break;
                }
                case RecordedOperation.DrawGlyphRunWithTransformAndPen: {
                    (GlyphRun4, System.Numerics.Matrix3x2, Stroke) glyphs = resources.TransformedBrushes[operation.Item2];
                    renderer.DrawGlyphs(glyphs.Item1, glyphs.Item2, glyphs.Item3);
                    break;
                }
                case RecordedOperation.DrawImage: {
                    (ImageSource3, PreciseRect) image = resources.acpd[operation.Item2];
                    // A nested recording goes to renderer.DrawCachedImage rather than
                    // context.DrawImage; its own ImageSource3 members all throw
                    // NotSupportedException.
                    if (image.Item1 is RecordedDrawing drawing) {
                        renderer.DrawCachedImage(drawing, image.Item2);
                    } else {
                        context.DrawImage(image.Item1, image.Item2);
                    }
                    break;
                }
                case RecordedOperation.DrawShading: {
                    (GemBox.Pdf.Content.PdfShadingContent, GemBox.Pdf.Content.PdfPoint, bool) shading = resources.ShadingDraws[operation.Item2];
                    renderer.DrawShadingAt(shading.Item1, shading.Item2, shading.Item3);
                    break;
                }
                case RecordedOperation.PushLayer: {
                    (BlendMode, MaskedPaint) layer = resources.ResourceEntries[operation.Item2];
                    renderer.PushBlendLayer(layer.Item1, layer.Item2);
                    break;
                }
                // Unlike PushLayer, which went through renderer.PushBlendLayer, the pop is sent to
                // context directly.
                case RecordedOperation.PopLayer:
                    context.PopLayer();
                    break;
                // Reached only for a value outside the enum; its position among the cases has no
                // effect in C#.
                default:
                    throw new System.NotSupportedException();
                case RecordedOperation.Push:
                    renderer.SaveState();
                    break;
                case RecordedOperation.Pop:
                    renderer.RestoreState();
                    break;
                case RecordedOperation.PrependTransform: {
                    System.Numerics.Matrix3x2 transform = resources.acpe[operation.Item2];
                    renderer.ApplyTransform(in transform);
                    break;
                }
                case RecordedOperation.IntersectClipWithRectangle: {
                    PreciseRect clipRect = resources.Colors[operation.Item2];
                    renderer.ClipToRect(in clipRect);
                    break;
                }
                case RecordedOperation.IntersectClipWithPath:
                    renderer.ClipToPath(resources.Patterns[operation.Item2]);
                    break;
                case RecordedOperation.IntersectClipWithSequenceOfTransformedGlyphRuns: {
                    (int, int) range = resources.IndexPairs[operation.Item2];
                    // GetRange builds a new list holding just this operation's runs, which is
                    // passed along with context.bqvy.
                    renderer.ClipToGlyphs(resources.acph.GetRange(range.Item1, range.Item2), context.bqvy);
                    break;
                }
            }
        }
    }

    public override string ToString()
    {
        // Shows the type name and the number of recorded operations.
        return $"{typeof(RecordedDrawing)} [{operations.Count}";
    }

    /// <summary>
    /// The drawing offers no data key, format, stream or numeric image properties, so these members
    /// throw.
    /// </summary>
    object ImageSource3.DataKey => throw new System.NotSupportedException();

    ImageFormat2 ImageSource3.__nec7589a0c5bccbde2a874667() {
        throw new System.NotSupportedException();
    }

    System.IO.Stream ImageSource3.__nd987eeb0bbc55f679523cde9() {
        throw new System.NotSupportedException();
    }

    double ImageSource3.__nc4b9d14dbab6598351e501c1() {
        throw new System.NotSupportedException();
    }

    double ImageSource3.__nfbd340a5b52a96b852d09a12() {
        throw new System.NotSupportedException();
    }

    double ImageSource3.__na61fbae9fee7bd9983c76b94() {
        throw new System.NotSupportedException();
    }
}
