/*
 * Holds the glyph spans of one PDF text content object as a circular doubly linked list, built by
 * parsing that object's encoded content, and lets callers enumerate and remove spans. Each removal
 * raises a pending-modification counter. CommitText turns pending edits back into encoded content
 * through BuildEncodedContent, which packs glyph bytes into strings and inserts numeric position
 * adjustments wherever a glyph no longer sits where the previous glyph and spacing would place it.
 * Synchronize and SynchronizeIfStale compare the cached content and text state with the owner's,
 * then rebuild or refresh. The nested enumerator snapshots the counter to detect removals made
 * outside its own RemoveCurrent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using GemBox.Pdf;
using GemBox.Pdf.Content;
using GemBox.Pdf.Content.Text;
using GemBox.Pdf.Objects;

[DebuggerTypeProxy(typeof(PdfTextGlyphCollectionDebugView))]
internal sealed class GlyphCollection : ICollection<PdfTextSpan>, ICollection
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly PdfTextContent textContent;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfBasicObject lastText;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal PdfTextSpan firstGlyph;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int count;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private object syncRoot;

    /// <summary>
    /// Number of pending glyph modifications.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int modificationCount;

    /// <summary>
    /// Text transform used to set glyph text transform.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfMatrix textTransform;

    /// <summary>
    /// Text state the spans were resolved under. It is compared with the owner's current state to
    /// decide whether a refresh or rebuild is needed.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private TextState textState;

    internal GlyphCollection(PdfTextContent textContent)
    {
        this.textContent = textContent;
        // Parsing happens at construction, so a new collection already mirrors the owner's
        // content.
        this.Reset();
    }

    internal int GetModificationCount() => this.modificationCount;

    internal PdfMatrix GetTextMatrix() => this.textTransform;

    private void SetTextTransform(PdfMatrix value)
    {
        this.textTransform = value;
    }

    internal TextState GetGraphicsState() => this.textState;

    private void SetGraphicsState(TextState value)
    {
        this.textState = value;
    }

    internal PdfTextContent GetTextContent() => this.textContent;

    /// <summary>
    /// Reset does not zero count. It relies on running right after construction or after Clear,
    /// both of which leave count at 0. It zeroes the pending counter last, so a freshly parsed list
    /// has nothing to commit.
    /// </summary>
    private void Reset()
    {
        this.lastText = textContent.EncodedContent.GetContent();

        this.SetGraphicsState(GraphicsStateExtensions.ResolveTextState(textContent));

        var textTransform = textContent.TextTransform * textContent.Transform;
        this.SetTextTransform(textTransform);

        // The enumerator is not disposed here. Each yielded span is appended after the previous
        // one, so list order follows parse order.
        var enumerator = TextRunExtractor.EnumerateRuns(this, this.lastText).GetEnumerator();
        if (enumerator.MoveNext())
        {
            var glyph = enumerator.Current;
            this.firstGlyph = glyph;
            this.count++;

            while (enumerator.MoveNext())
            {
                var nextGlyph = enumerator.Current;

                glyph.NextSpan = nextGlyph;
                nextGlyph.PreviousSpan = glyph;
                glyph = nextGlyph;

                this.count++;
            }
            // Closing the ring: the last span links forward to the head and the head links back to
            // it.
            glyph.NextSpan = this.firstGlyph;
            this.firstGlyph.PreviousSpan = glyph;
        }

        this.ResetModificationCount();
    }

    /// <summary>
    /// Cached bounds were measured under the old text state, so they are cleared for lazy
    /// recomputation under the new one.
    /// </summary>
    private void ResetTextState()
    {
        this.SetGraphicsState(GraphicsStateExtensions.ResolveTextState(textContent));

        using var glyphEnumerator = this.GetCursor();
        while (glyphEnumerator.MoveNext())
        {
            var glyph = glyphEnumerator.Current;
            glyph.CachedBounds = null;
        }
    }

    internal void Synchronize()
    {
        // The content changed outside this collection. Pending removals cannot be merged into it,
        // so the list is reparsed from the new content.
        if (this.lastText != textContent.EncodedContent.GetContent())
        {
            this.Rebuild(true);

            return;
        }

        if (this.GetGraphicsState() != textContent.GraphicsState.GetTextState())
        {
            // Pending edits are written out before any rebuild, because Rebuild reparses the
            // owner's content and would otherwise discard them.
            this.CommitText();

            // A different font changes every glyph's metrics and decoding, so a full reparse is
            // required. Other state changes only need cached bounds dropped.
            if (this.GetGraphicsState().GetFont() != textContent.GraphicsState.GetTextState().GetFont())
            {
                this.Rebuild(true);

                return;
            }

            this.ResetTextState();
        }
    }

    /// <summary>
    /// Same as the state branch of Synchronize, but without the content check or the font-driven
    /// rebuild.
    /// </summary>
    internal void SynchronizeIfStale()
    {
        if (this.GetGraphicsState() != textContent.GraphicsState.GetTextState())
        {
            this.CommitText();
            this.ResetTextState();
        }
    }

    internal void CommitText()
    {
        // Nothing is written when no removal has happened since the last parse or commit.
        if (this.modificationCount <= 0)
        {
            return;
        }

        this.ResetModificationCount();

        if (this.count == 0)
        {
            // An empty list removes the whole text content from its owning collection rather than
            // writing empty text.
            textContent.Collection?.Remove(textContent);
            return;
        }

        var text = this.BuildEncodedContent();
        textContent.EncodedText = text;
        // Recording the written content keeps Synchronize from mistaking this write for an outside
        // change.
        this.lastText = text.GetContent();
    }

    internal void Rebuild(bool force)
    {
        // The non-short-circuit | evaluates both operands. Either pending edits or force triggers
        // a clear and reparse.
        if (this.modificationCount > 0 | force)
        {
            this.Clear();
            this.Reset();
        }
    }

    /// <summary>
    /// Returns new encoded content with text containing all glyphs with applied modifications.
    /// </summary>
    internal PdfEncodedContentString BuildEncodedContent()
    {
        if (this.Count == 0)
        {
            return new PdfEncodedContentString();
        }

        // Nominal glyph boxes from the font state are compared with each span's actual bounds to
        // find where positions were shifted.
        var textMetrics = this.GetGraphicsState().GetOrCreateState(null);
        var objects = new List<PdfBasicObject>();
        bool hasSpaceObjects = false;
        using MemoryStream memoryStream = new();

        // Holds where the next glyph would start if nothing were adjusted: the previous glyph's
        // right edge plus any spacing added below.
        double lastRightBearing = 0d;
        var lastEncodingId = this[0].GetText();
        // Dividing the position difference by this value gives the adjustment number written into
        // the array.
        double unitsPerEm = this.GetGraphicsState().GetFont().GetUnitsPerEm();
        using (var glyphEnumerator = this.GetCursor())
        {
            while (glyphEnumerator.MoveNext())
            {
                var glyph = glyphEnumerator.Current;
                var boundingBox = textMetrics.GetCachedGlyphRect(glyph.GetFontId(), null);
                var originalBox = glyph.GetBounds();

                // Character spacing follows each glyph, so it applies before every glyph except
                // the first, whose offset is relative to a zero start.
                if (glyph != this.firstGlyph)
                {
                    lastRightBearing += this.GetGraphicsState().GetCharacterSpacing();
                }
                // When the previous span's font id is 32, word spacing is added as well.
                if (glyph.GetPreviousSpan()?.GetFontId() == 32)
                {
                    lastRightBearing += this.GetGraphicsState().GetWordSpacing();
                }

                // A change of encoding id closes the current string under the old id, because one
                // string carries a single id.
                if (glyph.GetText() != lastEncodingId && memoryStream.Length > 0)
                {
                    objects.Add(PdfString.Create(lastEncodingId, new ByteSegment(memoryStream.ToArray())));
                    memoryStream.SetLength(0);
                    lastEncodingId = glyph.GetText();
                }

                // Example: a glyph whose actual left is 510 and nominal left is 0, following a
                // glyph that ends at 500, gives 10. With 1000 units per em this becomes 0.01 and
                // is written as -0.01. A glyph exactly at 500 gives 0 and emits nothing.
                double offset = originalBox.Left - boundingBox.Left - lastRightBearing;
                offset /= unitsPerEm;

                if (offset != 0)
                {
                    // Rounding to nine digits suppresses floating-point residue, so glyphs that
                    // did not move create no adjustment entry.
                    var rounded = Math.Round(offset, 9);
                    if (rounded != 0)
                    {
                        if (memoryStream.Length > 0)
                        {
                            objects.Add(PdfString.Create(lastEncodingId, new ByteSegment(memoryStream.ToArray())));
                            memoryStream.SetLength(0);
                            lastEncodingId = glyph.GetText();
                        }

                        // The sign is negated because in a PDF text array a positive number moves
                        // the next glyph left.
                        objects.Add(PdfNumber.Create(-rounded));
                        hasSpaceObjects = true;
                    }
                }

                var originalBoxRight = originalBox.Right;
                lastRightBearing = originalBoxRight;

                // The span's raw encoded bytes are appended to the open string. Adjustments and
                // encoding changes are the only points where that string is closed.
                memoryStream.Write(glyph.GetFont().Array, glyph.GetFont().Offset, glyph.GetFont().GetCount());
            }
        }

        if (memoryStream.Length > 0)
        {
            objects.Add(PdfString.Create(lastEncodingId, new ByteSegment(memoryStream.ToArray())));
        }

        // An array is needed if an adjustment was emitted or more than one string was collected.
        // Otherwise the single string is returned on its own.
        if (hasSpaceObjects || objects.Count > 1)
        {
            return new PdfEncodedContentString(PdfArray.Create(objects));
        }

        if (objects.Count > 0)
        {
            return new PdfEncodedContentString((PdfString)objects[0]);
        }

        return new PdfEncodedContentString();
    }

    #region ICollection, ICollection<T>, IEnumerable, IEnumerable<T>

    object ICollection.SyncRoot
    {
        get
        {
            // CompareExchange installs the object only if none exists yet, so concurrent first
            // readers all get the same lock object.
            if (this.syncRoot == null)
                Interlocked.CompareExchange(ref this.syncRoot, new object(), null);
            return this.syncRoot;
        }
    }

    bool ICollection.IsSynchronized => false;

    bool ICollection<PdfTextSpan>.IsReadOnly => false;

    #endregion

    #region TextGlyphs

    /// <summary>
    /// Gets count of text glyphs in the collection.
    /// </summary>
    public int Count => this.count;

    /// <summary>
    /// Gets first text glyph or <c>null</c> if none.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public PdfTextSpan First => this.firstGlyph;

    /// <summary>
    /// Gets last text glyph or <c>null</c> if none.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public PdfTextSpan? Last => this.firstGlyph?.PreviousSpan;

    /// <summary>
    /// Gets the element at the specified index.
    /// </summary>
    [SuppressMessage("Design", "CA1043:Use Integral Or String Argument For Indexers", Justification = "By Design")]
    [IndexerName("TextGlyphs")]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal PdfTextSpan this[int index]
    {
        // The walk is linear in index. The range check against Count keeps it from running past
        // the ring.
        get
        {
            if (index < 0 || index >= this.Count)
                throw new ArgumentOutOfRangeException(nameof(index));

            int i = 0;
            using var enumerator = this.GetCursor();
            while (enumerator.MoveNext())
            {
                var item = enumerator.Current;
                if (i == index)
                {
                    return item;
                }

                i++;
            }

            return null;
        }
    }

    #endregion

    private void ResetModificationCount()
    {
        this.modificationCount = 0;
    }

    /// <summary>
    /// Spans come only from parsing the owner's content, so adding one is rejected.
    /// </summary>
    void ICollection<PdfTextSpan>.Add(PdfTextSpan textGlyph) => throw new NotSupportedException();

    /// <summary>
    /// Removes the first occurrence of the specified text glyph.
    /// </summary>
    public bool Remove(PdfTextSpan? textGlyph)
    {
        // Membership is decided by the span's Page reference rather than by searching, so spans
        // from another collection are refused in constant time.
        if (textGlyph == null || textGlyph.Page != this)
        {
            return false;
        }

        this.RemoveGlyph(textGlyph);
        return true;
    }

    /// <summary>
    /// Removes the last text glyph.
    /// </summary>
    public void RemoveLast()
    {
        if (this.firstGlyph == null)
        {
            throw new InvalidOperationException(MessageFormatter.FormatValueRef(ExceptionMessages.EmptyTextGlyphsCannotRemoveAny));
        }

        // The head's PreviousSpan is the tail of the ring.
        this.RemoveGlyph(this.firstGlyph.PreviousSpan);
    }

    /// <summary>
    /// Removes the first text glyph.
    /// </summary>
    public void RemoveFirst()
    {
        if (this.firstGlyph == null)
        {
            throw new InvalidOperationException(MessageFormatter.FormatValueRef(ExceptionMessages.EmptyTextGlyphsCannotRemoveAny));
        }

        this.RemoveGlyph(this.firstGlyph);
    }

    /// <summary>
    /// Removes all text glyphs.
    /// </summary>
    public void Clear()
    {
        if (this.count <= 0)
        {
            return;
        }

        // Each span is detached after its successor is read, so the walk does not depend on links
        // that Detach may alter.
        PdfTextSpan? current = this.firstGlyph;
        while (current != null)
        {
            var removedGlyph = current;
            current = current.GetNextSpan();

            removedGlyph.Detach();
        }

        this.firstGlyph = null;
        this.count = 0;

        // Clear notifies the owner and counts as one pending modification, however many spans were
        // detached.
        this.RemoveAfterHandlerChange();
    }

    /// <summary>
    /// Removes all text glyphs that satisfy the predicate and returns their number.
    /// </summary>
    public int RemoveWhere(Func<PdfTextSpan, bool> predicate, bool removeEmptyTextContent)
    {
        Guard.ThrowIfNull(predicate, nameof(predicate));

        int removedCount = 0;
        // RemoveCurrent keeps this enumerator's version in step, so removing during this walk does
        // not throw.
        var glyphEnumerator = new GlyphEnumerator(this);
        while (glyphEnumerator.MoveNext())
        {
            if (predicate(glyphEnumerator.Current))
            {
                glyphEnumerator.RemoveCurrent();
                removedCount++;
            }
        }

        // With the flag set, a list left empty also removes its text content from the owning
        // collection.
        if (this.count == 0 & removeEmptyTextContent)
        {
            textContent.Collection?.Remove(textContent);
        }

        return removedCount;
    }

    public void RemoveRange(int index, int count, bool removeEmptyTextContent)
    {
        if (index < 0)
        {
            throw new ArgumentNullException(nameof(index));
        }
        if ((index + count) > this.Count)
        {
            throw new ArgumentNullException(nameof(count));
        }

        var enumerator = new GlyphEnumerator(this);
        // Move to index.
        int i = 0;
        // Trace for index 1 and count 2 over A B C D: this loop stops on A with i at 1. The
        // removal loop then moves to B and removes it, moves to C and removes it, and stops when i
        // reaches 3, leaving A D.
        for (; i < index && enumerator.MoveNext(); i++)
        {
        }

        // Remove count elements starting at index.
        while (i++ < (index + count) && enumerator.MoveNext())
        {
            enumerator.RemoveCurrent();
        }

        if (this.count == 0 & removeEmptyTextContent)
        {
            textContent.Collection?.Remove(textContent);
        }
    }

    /// <summary>
    /// Determines whether this collection contains a specific text glyph.
    /// </summary>
    public bool Contains(PdfTextSpan? textGlyph)
    {
        // Contains is a constant-time reference check on the span's Page.
        return textGlyph?.Page == this;
    }

    /// <summary>
    /// Copies all text glyphs from the collection to a compatible one-dimensional array, starting at the specified index of the target array.
    /// </summary>
    public void CopyTo(PdfTextSpan[] array, int arrayIndex)
    {
        PdfCollection.CopyToStart(array, arrayIndex, this.Count);

        var glyph = this.firstGlyph;
        if (glyph != null)
        {
            // Starting at the head and stopping when the walk returns to it copies each span once,
            // in list order.
            do
            {
                array[arrayIndex++] = glyph;
                glyph = glyph.NextSpan;
            }
            while (glyph != this.firstGlyph);
        }
    }

    void ICollection.CopyTo(Array array, int arrayIndex)
    {
        PdfCollection.CopyTo(array, arrayIndex, this.Count);

        if (array is PdfTextSpan[] glyphs)
        {
            this.CopyTo(glyphs, arrayIndex);
            return;
        }

        // A non-span array is accepted only if it is an object array of some element type. Its
        // real element type is checked per store.
        if (array is not object[] sink)
        {
            throw new ArgumentException(ExceptionMessages.DestinationArrayTypeInvalid, nameof(array));
        }

        var glyph = this.firstGlyph;
        try
        {
            if (glyph != null)
            {
                do
                {
                    sink[arrayIndex++] = glyph;
                    glyph = glyph.NextSpan;
                }
                while (glyph != this.firstGlyph);
            }
        }
        catch (ArrayTypeMismatchException)
        {
            // Storing a span into an incompatible covariant array, such as a string array seen as
            // object[], fails at runtime. That failure is reported as an invalid destination.
            throw new ArgumentException(ExceptionMessages.DestinationArrayTypeInvalid, nameof(array));
        }
    }

    /// <summary>
    /// Returns an enumerator that iterates through the collection.
    /// </summary>
    public GlyphEnumerator GetCursor()
    {
        return new GlyphEnumerator(this);
    }

    IEnumerator<PdfTextSpan> IEnumerable<PdfTextSpan>.GetEnumerator() => this.GetCursor();

    IEnumerator IEnumerable.GetEnumerator() => this.GetCursor();

    /// <summary>
    /// Returns a <see cref="string"/> representation of the collection.
    /// </summary>
    public override string ToString()
    {
        var builder = StringBuilderPool.Get(16);
        using var enumerator = this.GetCursor();
        while (enumerator.MoveNext())
        {
            var item = enumerator.Current;
            _ = builder.Append(item.Name);
        }

        return StringBuilderPool.GetStringAndReturn(builder);
    }

    /// <summary>
    /// Unlinks one span. A span linked to itself is the only element, so the head is cleared.
    /// Otherwise its neighbours are joined, and the head advances if the span was the head.
    /// </summary>
    private void RemoveGlyph(PdfTextSpan current)
    {
        if (current.NextSpan == current)
        {
            this.firstGlyph = null;
        }
        else
        {
            if (current.GetNextSpan() != null)
            {
                var nextGlyph = current.NextSpan;
                // The following span's scale absorbs the removed span's width plus its own scale.
                nextGlyph.SetScale(nextGlyph.GetScale() + (current.GetBounds().Width + current.GetScale()));
            }

            current.NextSpan.PreviousSpan = current.PreviousSpan;
            current.PreviousSpan.NextSpan = current.NextSpan;

            if (this.firstGlyph == current)
            {
                this.firstGlyph = current.NextSpan;
            }
        }

        current.Detach();

        this.count--;
        this.RemoveAfterHandlerChange();
    }

    private void RemoveAfterHandlerChange()
    {
        // The owner is notified on each removal. The counter is incremented afterwards, and
        // enumerators compare against it.
        this.textContent.OnGlyphCollectionChanged();
        this.modificationCount++;
    }

    #region Nested type: GlyphEnumerator

    /// <summary>
    /// Struct returned by the <see cref="GetCursor"/> method. Provides the ability to iterate through the
    /// collection.
    /// </summary>
    [StructLayout(LayoutKind.Auto)]
    [SuppressMessage("Microsoft.Performance", "CA1815:OverrideEqualsAndOperatorEqualsOnValueTypes", Justification = "By Design")]
    public struct GlyphEnumerator : IEnumerator<PdfTextSpan>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly GlyphCollection glyphCollection;

        /// <summary>
        /// Snapshot of the collection's pending counter, taken at creation and after each
        /// RemoveCurrent.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int version;

        /// <summary>
        /// The successor is captured before the current span is returned. This lets RemoveCurrent
        /// unlink the current span without losing the walk position.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfTextSpan? nextGlyph;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfTextSpan? glyph;

        /// <summary>
        /// 0 before the first MoveNext and Count + 1 after the end. IEnumerator.Current uses both
        /// values to reject access outside the walk.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int index;

        internal GlyphEnumerator(GlyphCollection list)
        {
            glyphCollection = list;
            version = list.modificationCount;
            nextGlyph = list.firstGlyph;
            glyph = null;
            index = 0;
        }

        /// <summary>
        /// Gets the element at the current position of the enumerator.
        /// </summary>
        public PdfTextSpan Current => this.glyph;

        /// <summary>
        /// Advances the enumerator to the next element of the collection.
        /// </summary>
        public bool MoveNext()
        {
            if (this.version != this.glyphCollection.modificationCount)
            {
                // A counter that has dropped to zero means a commit or reparse rather than an
                // outside removal, so the enumerator resynchronizes instead of failing.
                if (this.glyphCollection.modificationCount == 0)
                {
                    this.version = 0;
                }
                else
                {
                    throw new InvalidOperationException(ExceptionMessages.ListEnumFailedVersion);
                }
            }

            if (this.nextGlyph == null)
            {
                // The sentinel is based on the current Count, which may have shrunk through
                // RemoveCurrent.
                this.index = this.glyphCollection.Count + 1;
                return false;
            }

            this.index++;
            this.glyph = this.nextGlyph;
            this.nextGlyph = this.nextGlyph.NextSpan;

            // Reaching the head again means the ring has been walked fully, so the next call ends
            // the enumeration.
            if (this.nextGlyph == this.glyphCollection.firstGlyph)
            {
                this.nextGlyph = null;
            }

            return true;
        }

        internal bool RemoveCurrent()
        {
            // The span is removed through the collection, which raises the counter. Copying it
            // back keeps the next MoveNext from treating this removal as foreign.
            if (this.glyphCollection.Remove(this.glyph))
            {
                this.version = this.glyphCollection.modificationCount;
                this.index--;
                this.glyph = null;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Releases all resources used by this object.
        /// </summary>
        public void Dispose() { }

        object? IEnumerator.Current
        {
            get
            {
                // The non-short-circuit | checks both sentinels: before the first MoveNext and
                // after the end.
                if ((this.index == 0) | (this.index == this.glyphCollection.Count + 1))
                {
                    throw new InvalidOperationException(ExceptionMessages.EnumOperationCannotHappen);
                }
                return this.glyph;
            }
        }

        void IEnumerator.Reset()
        {
            // Reset is allowed only if no outside removal happened. Unlike MoveNext, it does not
            // forgive a counter that has returned to zero.
            if (this.version != this.glyphCollection.modificationCount)
            {
                throw new InvalidOperationException(ExceptionMessages.ListEnumFailedVersion);
            }

            this.glyph = null;
            this.nextGlyph = this.glyphCollection.firstGlyph;
            this.index = 0;
        }
    }

    #endregion
}
