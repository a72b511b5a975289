/*
 * Wraps a rendering target so that drawing calls are queued as actions and replayed later, while
 * the geometry they cover is gathered at once so its bounds can be read before anything is drawn.
 * Builds PDF text-show content from glyph codes, putting string segments and scaled spacing
 * numbers in one array and reversing them for right-to-left runs. Keeps a list of chained nodes
 * whose membership follows each node's parent link. Exposes a font collection as a read-only
 * collection of values computed per item from a fixed key.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

/// <summary>
/// Each drawing call does two things: it adds the covered shape to currentState, and it queues a
/// closure that later makes the same call on targetContext. Queries and properties such as
/// PageNumber, GetImageSource and IsVectorOutput go straight to the inner target and are never
/// queued. The queued actions are only stored here; whoever takes the queue from GetPendingActions
/// has to run them in order.
/// </summary>
internal sealed class DeferredDrawingContext : RenderTarget {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly RenderTarget targetContext;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private Geometry2.GeometrySink currentState = new Geometry2.GeometryStreamBuilder();

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly Queue<System.Action> commandQueue = new System.Collections.Generic.Queue<System.Action>();

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.Numerics.Matrix3x2 matrix = System.Numerics.Matrix3x2.Identity;

    public DeferredDrawingContext(RenderTarget target) {
        targetContext = target;
    }

    internal Geometry2.GeometrySink GetCurrentState() => currentState;

    private void SetCurrentState(Geometry2.GeometrySink value) {
        currentState = value;
    }

    public Queue<System.Action> GetPendingActions()
        => commandQueue;

    public System.Numerics.Matrix3x2 GetCurrentTransform()
        => matrix;

    /// <summary>
    /// Looks for a GeometryStreamBuilder at the current sink and at most one inner level below it,
    /// and returns that builder's bounds. If neither level is a builder, it returns Bounds3.Empty.
    /// </summary>
    public Bounds3 GetCurrentBounds() {
        var last = GetCurrentState();

        for (int i = 0; i < 2; i++) {
            if (last is Geometry2.GeometryStreamBuilder x)
                return x.GetBounds();

            last = last.GetInner();
        }

        return Bounds3.Empty;
    }

    public override int PageNumber => targetContext.PageNumber;

    public override int LineNumber { 
        get => targetContext.LineNumber; 
        // The setter changes the inner target right away, not during replay, so its effect comes
        // before any drawing that is still queued.
        set => targetContext.LineNumber = value; 
    }

    /// <summary>
    /// Closing is queued like drawing, so the inner target is only closed once every action queued
    /// before it has been replayed.
    /// </summary>
    public override void Close()
        => GetPendingActions().Enqueue(CloseCore);

    private void CloseCore() {
        targetContext.Close();
    }

    public override void Clear(BackgroundType color) {
        GetPendingActions().Enqueue(() => targetContext.Clear(color));
    }

    public override void DrawLine(Bounds pen, System.Numerics.Vector2 start, System.Numerics.Vector2 end) {
        // The bounds change now, but the line itself is only drawn when the queue is replayed.
        SetCurrentState(GetCurrentState().AddLine(start, end));
        GetPendingActions().Enqueue(() => targetContext.DrawLine(pen, start, end));
    }

    public override void DrawRectangle(BackgroundType brush, Bounds pen, Bounds3 rect) {
        SetCurrentState(GetCurrentState().AddRectangle(rect, true, true));
        GetPendingActions().Enqueue(() => targetContext.DrawRectangle(brush, pen, rect));
    }

    public override void DrawRoundedRectangle(BackgroundType brush, Bounds pen, Bounds3 rect, PageSize radius) {
        // Only the plain rectangle is added to the geometry. The corner radius is passed on to the
        // inner target during replay.
        SetCurrentState(GetCurrentState().AddRectangle(rect, true, true));
        GetPendingActions().Enqueue(() => targetContext.DrawRoundedRectangle(brush, pen, rect, radius));
    }

    public override void DrawEllipse(BackgroundType brush, Bounds pen, System.Numerics.Vector2 center, PageSize radius) {
        SetCurrentState(GetCurrentState().AddEllipse(center, radius, true, true));
        GetPendingActions().Enqueue(() => targetContext.DrawEllipse(brush, pen, center, radius));
    }

    public override void DrawPolyline(Bounds pen, System.Numerics.Vector2[] points) {
        // The closure keeps a reference to the caller's array rather than a copy. Any change made
        // to the array before replay shows up in the replayed call, though not in the geometry
        // already added here.
        SetCurrentState(GetCurrentState().AddPolyline(points, points.Length));
        GetPendingActions().Enqueue(() => targetContext.DrawPolyline(pen, points));
    }

    public override void DrawPolygon(BackgroundType brush, Bounds pen, System.Numerics.Vector2[] points, PathFillRule fillRule) {
        SetCurrentState(GetCurrentState().AddPolygon(points, points.Length, true, true));
        GetPendingActions().Enqueue(() => targetContext.DrawPolygon(brush, pen, points, fillRule));
    }

    public override void DrawPath(BackgroundType brush, Bounds pen, Geometry2 geometry) {
        SetCurrentState(GetCurrentState().AddGeometry(geometry));
        GetPendingActions().Enqueue(() => targetContext.DrawPath(brush, pen, geometry));
    }

    /// <summary>
    /// DrawPath is overridden directly and queues its own call, so this core hook is never expected
    /// to run on this wrapper.
    /// </summary>
    private protected override void DrawPathCore(BackgroundType brush, Bounds pen, Geometry2 geometry) {
        throw new System.NotSupportedException();
    }

    public override void DrawGlyphRun(GlyphPositions glyphRun, System.Numerics.Vector2 origin) {
        // The glyph run is approximated by a box whose width is the font size and whose height is
        // the typeface ascent, placed at origin. For example, a 12-point run with ascent 9 adds a
        // 12 by 9 box at origin.
        var f = glyphRun.Typeface.GetMetrics();
        var scale = glyphRun.GetFontSize();
        var ascent = f.GetAscent();
        SetCurrentState(GetCurrentState().AddRectangle(new Bounds3(origin, new PageSize(scale, ascent)), true, true));
        GetPendingActions().Enqueue(() => targetContext.DrawGlyphRun(glyphRun, origin));
    }

    public override void DrawGlyphRun(GlyphPositions glyphRun, System.Numerics.Matrix3x2 matrix, Bounds brush) {
        var f = glyphRun.Typeface.GetMetrics();
        var scale = glyphRun.GetFontSize();
        var ascent = f.GetAscent();
        // The same font-size by ascent box is built at the coordinate origin. It is then mapped
        // through the given matrix, so the added rectangle is the transformed extent rather than a
        // position-based box.
        var rect = new Bounds3(new System.Numerics.Vector2(), new PageSize(scale, ascent));
        MatrixHelper.TransformBounds(in matrix, ref rect);
        SetCurrentState(GetCurrentState().AddRectangle(rect, true, true));
        GetPendingActions().Enqueue(() => targetContext.DrawGlyphRun(glyphRun, matrix, brush));
    }

    public override void DrawImage(IContentBox image, Bounds3 rect) {
        SetCurrentState(GetCurrentState().AddRectangle(rect, true, true));
        GetPendingActions().Enqueue(() => targetContext.DrawImage(image, rect));
    }

    public override void DrawRoundedRectangleWithStroke(BackgroundType brush, Bounds pen, Bounds3 rect, double topLeftRadius, double topRightRadius, double bottomRightRadius, double bottomLeftRadius) {
        SetCurrentState(GetCurrentState().AddRoundedRectangle(rect, topLeftRadius, topRightRadius, bottomRightRadius, bottomLeftRadius, true, true));
        GetPendingActions().Enqueue(() => targetContext.DrawRoundedRectangleWithStroke(brush, pen, rect, topLeftRadius, topRightRadius, bottomRightRadius, bottomLeftRadius));
    }

    public override void Push() {
        GetPendingActions().Enqueue(PushCore);
    }

    private void PushCore() {
        targetContext.Push();
    }

    public override void Pop() {
        GetPendingActions().Enqueue(() => targetContext.Pop());
    }

    /// <summary>
    /// When the current sink is still a builder, the builder is replaced by one that carries m, and
    /// the stored matrix is overwritten with m. Otherwise m is prepended to the stored matrix, and
    /// the existing sink is transformed by the combined result. In both cases only m itself is
    /// queued for the inner target.
    /// </summary>
    public override void PrependTransform(System.Numerics.Matrix3x2 matrix) {
        var m = matrix;
        var prev = GetCurrentState();

        if (prev is Geometry2.GeometryStreamBuilder builder) {
            SetCurrentState(builder.WithTransform(m));
            this.matrix = m;
        } else {
            MatrixHelper.Prepend(ref this.matrix, in m);
            SetCurrentState(prev.Transform(this.matrix));
        }

        // Transforms and Push/Pop are queued in the same order as the drawing calls, so each
        // replayed call sees the same transform and state it would have seen if drawn directly.
        GetPendingActions().Enqueue(() => targetContext.PrependTransform(m));
    }

    public override void IntersectClip(Bounds3 clipBox) {
        GetPendingActions().Enqueue(() => targetContext.IntersectClip(clipBox));
    }

    public override void IntersectClip(Geometry2 geometry) {
        GetPendingActions().Enqueue(() => targetContext.IntersectClip(geometry));
    }

    public override void IntersectClip(IEnumerable<(GlyphPositions, System.Numerics.Matrix3x2)> fromGlyphRuns) {
        // The sequence is captured as given, so a lazy enumerable is only enumerated when the
        // action is replayed.
        var runs = fromGlyphRuns;
        GetPendingActions().Enqueue(() => targetContext.IntersectClip(runs));
    }

    public override void BeginHyperlink(string? uri, bool allowVisited, int linkPageNumber, string? link) {
        GetPendingActions().Enqueue(() => targetContext.BeginHyperlink(uri, allowVisited, linkPageNumber, link));
    }

    public override void EndHyperlink(Bounds3 rect) {
        GetPendingActions().Enqueue(() => targetContext.EndHyperlink(rect));
    }

    public override bool IsSignatureAnnotation(object annotation) {
        return targetContext.IsSignatureAnnotation(annotation);
    }

    /// <summary>
    /// The signature context comes from the inner target immediately and is not wrapped, so drawing
    /// on it is not queued.
    /// </summary>
    public override RenderTarget CreateSignatureDrawingContext(Bounds3 rect) {
        return targetContext.CreateSignatureDrawingContext(rect);
    }

    public override object? SignatureDetached => targetContext.SignatureDetached;

    public override bool CreateBookmarksUsingHeadings => targetContext.CreateBookmarksUsingHeadings;

    public override bool CreateBookmarksUsingBookmarks => targetContext.CreateBookmarksUsingBookmarks;

    public override void AddBookmark(int level, string text) {
        GetPendingActions().Enqueue(() => targetContext.AddBookmark(level, text));
    }

    public override IContentBox GetImageSource(object image) {
        return targetContext.GetImageSource(image);
    }

    protected override RenderTarget CreateImageSourceCore(object image, PageSize size, out IContentBox imageSource) {
        return targetContext.CreateImageSource(image, size, out imageSource);
    }

    public override void WriteComment(string content) {
        GetPendingActions().Enqueue(() => targetContext.WriteComment(content));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override bool IsVectorOutput() {
        return targetContext.IsVectorOutput();
    }
}

/// <summary>
/// Collects glyph bytes for one text run. Horizontal advances are held back until the next glyph is
/// appended, and are then written either as a leading offset or as a number between string
/// segments.
/// </summary>
internal sealed class GlyphRunAccumulator {
    private readonly ByteBuffer buffer;
    /// <summary>
    /// Null until the first advance that is not leading. While null, TakeRun produces a single
    /// string instead of an array.
    /// </summary>
    private PdfArray textRun;
    /// <summary>
    /// Pending advance added by AddAdvance that has not been written yet.
    /// </summary>
    private int indexStart;
    /// <summary>
    /// Advance that came before the first glyph of the run, stored negated and reported by TakeRun.
    /// </summary>
    private int position;
    /// <summary>
    /// Running total of indexSkip values, minus the advances that were written into the array.
    /// TakeRun reports it as bulletLength.
    /// </summary>
    private int indexEnd;
    private double scale;
    private StringEncoding font;

    internal GlyphRunAccumulator(ByteBuffer buffer) {
        this.buffer = buffer;
    }

    internal void SetScale(double value) {
        scale = value;
    }

    internal void SetFont(StringEncoding value) {
        font = value;
    }

    public void AddAdvance(int value) {
        indexStart += value;
    }

    public void AppendGlyph(byte? value, byte code, int indexSkip) {
        // A pending advance with no array and nothing buffered means no glyph has been written
        // yet, so it becomes the leading position instead of an array entry. For example,
        // AddAdvance(4) followed by the first AppendGlyph sets position to -4.
        if (indexStart != 0) {
            var flag1 = textRun == null;
            var flag2 = buffer.Position == buffer.Start;
            if (flag1 && flag2) {
                position = -indexStart;
            } else {
                if (flag1) {
                    textRun = PdfArray.Create(3);
                }

                if (!flag2) {
                    // Flushes the bytes written so far as one string, so the spacing number that
                    // follows sits between two segments.
                    textRun.Add(PdfString.Create(font, buffer.TakeBytes()));
                }

                // The advance is scaled when it is stored. With a scale of 0.5, a pending advance
                // of 6 is written as 3 and also subtracts 6 from indexEnd.
                textRun.Add(NumericValue.Create(indexStart * scale));
                this.indexEnd -= indexStart;
            }

            indexStart = 0;
        }

        if (value.HasValue) {
            // The optional byte goes before the code byte, which gives a two-byte code when it is
            // present.
            buffer.Write(value.GetValueOrDefault());
        }

        buffer.Write(code);
        this.indexEnd += indexSkip;
    }

    /// <summary>
    /// Ends the current run and resets every counter, so a new run can start on the same buffer.
    /// Any advance still pending after the last glyph is dropped.
    /// </summary>
    internal TextContent TakeRun(bool cloneRuns, out int position, out int bulletLength) {
        TextContent result;
        if (textRun != null) {
            if (buffer.Position > buffer.Start) {
                textRun.Add(PdfString.Create(font, buffer.TakeBytes()));
            }

            if (cloneRuns) {
                // When cloneRuns is true, the output is mirrored for right-to-left order. Array
                // elements are reversed, and so are the bytes inside each string.
                SwapAndReverseRuns(textRun);
            }

            result = new TextContent(textRun);
            textRun = null;
        } else {
            // With no spacing entries, every buffered byte becomes one string. That string is
            // empty if nothing was appended.
            var text = PdfString.Create(font, buffer.TakeBytes());
            if (cloneRuns) {
                text.Reverse();
            }

            result = new TextContent(text);
        }

        position = this.position;
        bulletLength = this.indexEnd;
        indexStart = 0;
        this.position = 0;
        indexEnd = 0;
        return result;
    }

    /// <summary>
    /// Swaps elements from both ends toward the middle and reverses each string as it moves. For
    /// five elements, the pairs (0,4) and (1,3) are swapped, and the middle element at index 2 is
    /// reversed in place if it is a string. Numbers are moved but left unchanged.
    /// </summary>
    private static void SwapAndReverseRuns(PdfArray textRun) {
        var count = textRun.Count / 2;
        var index = 0;
        var length = textRun.Count - 1;

        while (index < count) {
            var run1 = textRun[index];
            var run2 = textRun[length];
            if (run1.GetKind() == ValueKind.String)
                ((PdfString)run1).Reverse();

            if (run2.GetKind() == ValueKind.String)
                ((PdfString)run2).Reverse();

            textRun[index] = run2;
            textRun[length] = run1;
            ++index;
            --length;
        }

        // An even count has no middle element, so every element has already been handled by the
        // loop.
        if (textRun.Count % 2 != 1)
            return;

        var run = textRun[count];
        if (run.GetKind() != ValueKind.String)
            return;

        ((PdfString)run).Reverse();
    }
}

/// <summary>
/// Stores its nodes in a List and hands insertion and removal to the base hooks PushFrontCore and
/// DetachCore. Clear, removal by value, the indexed setter, IList.Insert and IList.RemoveAt all
/// throw NotSupportedException. Removal only works by position, through RemoveFirst, RemoveLast and
/// RemoveAtInternal.
/// </summary>
internal abstract class ElementCollection<T> : ItemCollection3<T>, System.Collections.Generic.IList<T>, System.Collections.Generic.ICollection<T>, System.Collections.Generic.IEnumerable<T>, System.Collections.IEnumerable where T : ChainedNode {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly System.Collections.Generic.List<T> items = new System.Collections.Generic.List<T>();

    private protected ElementCollection() { }

    public int Count => this.items.Count;

    [System.Runtime.CompilerServices.SpecialName]
    private protected sealed override int CountCore() => Count;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public T First3 => items.Count > 0 ? items[0] : default(T);

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private protected sealed override T FirstItemCore => First3;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public T Last3 => items.Count > 0 ? items[items.Count - 1] : default(T);

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private protected sealed override T LastItemCore => Last3;

    [System.Runtime.CompilerServices.IndexerName("Item")]
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public T this[int index] => items[index];

    /// <summary>
    /// The base hook runs before the list changes. If PushFrontCore throws, the item is never added
    /// to the list.
    /// </summary>
    private void Insert(int i, T item) {
        PushFrontCore(item);
        this.items.Insert(i, item);
    }

    /// <summary>
    /// Add and AddLast do the same thing: both append at index Count.
    /// </summary>
    public void Add(T item) {
        this.Insert(Count, item);
    }

    private protected sealed override void AddCore(T item) {
        Add(item);
    }

    public void AddLast(T item) {
        this.Insert(Count, item);
    }

    public void AddFirst(T item) {
        this.Insert(0, item);
    }

    /// <summary>
    /// The item is read before it is removed so that it can be passed to DetachCore after the list
    /// has shrunk.
    /// </summary>
    internal void RemoveAtInternal(int index) {
        T item = items[index];
        this.items.RemoveAt(index);
        DetachCore(item);
    }

    private protected sealed override bool RemoveCore(T item) {
        throw new System.NotSupportedException();
    }

    public void RemoveLast() {
        // On an empty list, the index is -1, and the List indexer throws
        // ArgumentOutOfRangeException.
        RemoveAtInternal(items.Count - 1);
    }

    public void RemoveFirst() {
        RemoveAtInternal(0);
    }

    public bool Contains(T item) {
        // Membership is decided by the item's Parent() being this same instance, not by searching
        // the list. A null item is never contained.
        return item != null && (object)item.Parent() == this;
    }

    private protected sealed override bool ContainsCore(T item) {
        return Contains(item);
    }

    public int IndexOf(T item) {
        // The list is only searched after the parent check passes. An item that belongs to another
        // collection returns -1 without a scan.
        return !Contains(item) ? -1 : items.IndexOf(item);
    }

    private protected sealed override void ClearCore() {
        throw new System.NotSupportedException();
    }

    private protected sealed override void CopyToCore(T[] array, int arrayIndex) {
        items.CopyTo(array, arrayIndex);
    }

    private protected sealed override void CopyToNonGenericCore(System.Array array, int arrayIndex) {
        ((System.Collections.ICollection)items).CopyTo(array, arrayIndex);
    }

    /// <summary>
    /// Returns the List struct enumerator, so changing the collection while enumerating throws as
    /// it would for List.
    /// </summary>
    public System.Collections.Generic.List<T>.Enumerator GetEnumerator4() => items.GetEnumerator();

    private protected sealed override System.Collections.Generic.IEnumerator<T> GetEnumeratorCore() => GetEnumerator4();

    private protected sealed override System.Collections.IEnumerator GetNonGenericEnumeratorCore() => ((System.Collections.IEnumerable)items).GetEnumerator();

    T System.Collections.Generic.IList<T>.this[int index] {
        get => this[index];
        set => throw new NotSupportedException();
    }

    void System.Collections.Generic.IList<T>.Insert(int index, T item) {
        throw new NotSupportedException();
    }

    void System.Collections.Generic.IList<T>.RemoveAt(int index) {
        throw new NotSupportedException();
    }
}

/// <summary>
/// Provides a read-only view that maps each item of a collection.
/// </summary>
[System.Diagnostics.DebuggerTypeProxy(typeof(GemBox.Drawing.Text.TypefaceCollectionDebugView<,>))]
internal readonly struct MappedReadOnlyCollection<T, E> : ICollection<E>, System.Collections.Generic.IEnumerable<E>, System.Collections.IEnumerable where T : IStyleRecord where E : IFormatState, IEquatable<E> {
    [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly FontBaseCollection items;

    [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T key;

    [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Func<T, FontBase2, E> projection;

    internal MappedReadOnlyCollection(FontBaseCollection items, T key, Func<T, FontBase2, E> projection) {
        this.items = items;
        this.key = key;
        this.projection = projection;
    }

    public bool IsReadOnly => true;

    /// <summary>
    /// The count comes straight from the font collection, because the projection produces exactly
    /// one value per item.
    /// </summary>
    public int Count { get => items.Count; }

    /// <summary>
    /// A new enumerator is returned as the interface type. Projection happens lazily, one item at a
    /// time, as Current is read.
    /// </summary>
    public System.Collections.Generic.IEnumerator<E> GetEnumerator()
        => new MappedEnumerator(items.GetEnumerator(), key, projection);

    public bool Contains(E item) {
        // Linear search that projects every item and compares it with Equals on the projected
        // value. It stops at the first match.
        foreach (var t in this)
            if (t.Equals(item))
                return true;

        return false;
    }

    public void CopyTo(E[] array, int arrayIndex) {
        ArgumentNullException.ThrowIfNull((object)array, "array");
        if (array.Rank != 1)
            throw new System.ArgumentException("Multidimensional arrays are not supported.");
        // An arrayIndex equal to array.Length is rejected even when the collection is empty. So an
        // empty array always throws, whatever is being copied.
        if (arrayIndex < 0 || arrayIndex >= array.Length || arrayIndex + Count > array.Length) {
            throw new System.ArgumentOutOfRangeException(arrayIndex.ToString());
        }

        foreach (var t in this)
            array[arrayIndex++] = t;
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() 
        => this.GetEnumerator();

    void System.Collections.Generic.ICollection<E>.Add(E item) {
        throw new System.NotSupportedException();
    }

    bool System.Collections.Generic.ICollection<E>.Remove(E item) {
        throw new System.NotSupportedException();
    }

    void System.Collections.Generic.ICollection<E>.Clear() {
        throw new System.NotSupportedException();
    }

    /// <summary>
    /// Each read of Current calls projection again. Reading it twice for the same position computes
    /// the value twice and may return separate instances.
    /// </summary>
    private readonly struct MappedEnumerator : System.Collections.Generic.IEnumerator<E>, System.Collections.IEnumerator, System.IDisposable {
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly System.Collections.Generic.IEnumerator<FontBase2> source;

        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly T key;

        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Func<T, FontBase2, E> projection;

        public MappedEnumerator(System.Collections.Generic.IEnumerator<FontBase2> source, T key, Func<T, FontBase2, E> projection) {
            this.source = source;
            this.key = key;
            this.projection = projection;
        }

        public E Current => projection(key, source.Current);

        public bool MoveNext() => source.MoveNext();

        /// <summary>
        /// Reset and Dispose are forwarded to the source enumerator. Resetting works only if that
        /// enumerator supports it.
        /// </summary>
        public void Reset() {
            source.Reset();
        }

        public void Dispose() {
            source.Dispose();
        }

        object System.Collections.IEnumerator.Current => Current;
    }
}
