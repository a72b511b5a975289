using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;

/// <summary>
/// Represents the glyphs of a text object as a circular linked list
/// that can be edited and encoded back into text showing operands.
/// </summary>
[DebuggerTypeProxy(typeof(GemBox.Pdf.Content.PdfTextGlyphCollectionDebugView))]
internal sealed class GlyphCollection : ICollection<ObjectNode>, ICollection {
    			
    // The text object that owns the glyphs.
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly TextObject textObject;
    // The encoded text operand the glyphs were loaded from.
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private PdfValue encodedText;
    // The first glyph of the circular list.
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal ObjectNode firstGlyph;
    // The number of glyphs.
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private int glyphCount;
    /// <summary>
    /// Created lazily by the ICollection.SyncRoot getter.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private object syncRoot;
    // Initialized to 0; changes when this instance is changed.
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private int version;
    // The combined transform of the text object.
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private AffineTransform2 cachedBounds;
    /// <summary>
    /// Text metrics resolved from the text object at load. Synchronize compares them with the
    /// current properties to detect changes.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private ConfigHost cachedMetrics;
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="GlyphCollection"/> class.
    /// </summary>
    /// <param name="instructions">The text object whose glyphs are loaded.</param>
	internal GlyphCollection(TextObject instructions) {
		
		// The owner must be set before Load, because Load reads its content and transforms.
		textObject = instructions;

		Load();
	}
		    #endregion

    #region Internal Methods and Properties

    internal int GetVersion() {

        return version;
    }

    internal AffineTransform2 GetCachedBounds() {
				
        return cachedBounds;
    }

    private void SetCachedBounds(AffineTransform2 value) {
				
        cachedBounds = value;
    }

    internal ConfigHost GetCachedMetrics() {
				
        return cachedMetrics;
    }

    private void SetCachedMetrics(ConfigHost value) {
				
        cachedMetrics = value;
    }

    internal TextObject GetOwner() {
				
        return textObject;
    }

    // Loads the glyphs from the text object content.
    private void Load() {
				
        // Kept so Synchronize can detect by reference whether the owner's content was replaced.
        encodedText = textObject.Content.bhug();

        SetCachedMetrics(GraphicsStateExtensions.ResolveText(textObject));
        // The product of the two owner transforms is cached here.
        SetCachedBounds(textObject.GetTransform2() * textObject.GetTransform());

        // Use glyph linked-list for performance, instead of a list
        // with multiple Insert operations.
        var bootstrap = TokenSequencer.Enumerate(this, encodedText).GetEnumerator();
        if (bootstrap.MoveNext()) {
            ObjectNode first = bootstrap.Current;
            firstGlyph = first;
            glyphCount++;
            while (bootstrap.MoveNext()) {
                ObjectNode glyph = bootstrap.Current;
                first.aaml = glyph;
                glyph.aamk = first;
                first = glyph;
                glyphCount++;
            }
            // Closes the ring: the last glyph links forward to the first, and the first links back
            // to the last.
            first.aaml = firstGlyph;
            firstGlyph.aamk = first;
        }

        // Clear the change history.
        ResetVersion();
    }

    // Reloads enumerable.
    private void Reload() {
				
        SetCachedMetrics(GraphicsStateExtensions.ResolveText(textObject));

        using var enumerator = GetEnumerator2();
        while (enumerator.MoveNext())
            // Make sure that selections are recreated.
            enumerator.Current.aamm = null;
    }

    // Reloads affected content instructions lazily.
    internal void Synchronize() {
				
        if (encodedText != textObject.Content.bhug()) {
						
            // Content was changed and glyphs should be reloaded completely.
            Invalidate(true);
						
        } else if (GetCachedMetrics() != textObject.Properties.bdal()) {
						
            // Pending glyph edits must be written back before any reload discards them.
            FlushContent();
						
            if (GetCachedMetrics().aijb() != textObject.Properties.bdal().aijb()) {
                Invalidate(true);
            } else {
                // Only reload enumerable, since layout already confirmed to be the same.
                Reload();
            }
        }
    }

    // Reloads affected content instructions.
    internal void RefreshMetrics() {
				
        if (GetCachedMetrics() != textObject.Properties.bdal()) {
						
            FlushContent();
						
            Reload();
        }
    }

    // Writes the glyphs back to the text object, if there were changes.
    internal void FlushContent() {
				
        // A version of 0 means no edits since the last load or flush.
        if (version <= 0)
            return;

        // Reset before writing back, so that the owner changes below are not taken as pending
        // glyph edits.
        ResetVersion();

        // With every glyph removed, the owner is detached from its parent, if it has one, instead
        // of being rewritten.
        if (glyphCount == 0)
            // All glyphs were removed, so remove text object from content.
            textObject.bueb()?.Remove(textObject);
		
        else {
            // Glyphs were modified, so regenerate content instructions.
            TextContent content = BuildContent();
            textObject.SetContent(content);
            // Stored so the next Synchronize sees the written content as unchanged.
            encodedText = content.bhug();
        }
    }

    // Reloads the glyphs, if there were changes or if forced.
    internal void Invalidate(bool forceReload) {

        // Only reload, if there is a change.
        if (version > 0 | forceReload) {			
            Clear();
            Load();
        }
    }

    // Returns encoded text.
    internal TextContent BuildContent() {

        if (Count == 0)
            return default;

        var encodedBytesList = new List<PdfValue>();
        bool adjustmentContainsAtLeastOneNonZero = false;

        // Final encoded text array and shared memory for creating data chunks.
        using var stream = new MemoryStream();

        // Accumulated spacing that is expected before the current glyph is drawn.
        double adjustmentValue = 0;
        var lastPart = this[0].aams();

        // Used for holding width matrix.
        FontMetrics2 lastCiddMatrix = GetCachedMetrics().aiis(null);
        // Divisor that converts position differences into operand units.
        var fontSize = GetCachedMetrics().aijb().GetLineWidthThreshold();

        foreach (var glyph in this) {
            BoundsRect glyphWidth = lastCiddMatrix.aeir(glyph.aamw(), null);

            BoundsRect glyphOffsetAfterDrawn = glyph.aand();

            // aiit (character spacing) follows each glyph, so it is added before every glyph but
            // the first, and aiiv is added as well when aamz reports code 32.
            if (glyph != firstGlyph)
                adjustmentValue += GetCachedMetrics().aiit();
            if (glyph.aamz()?.aamw() == 32)
                adjustmentValue += GetCachedMetrics().aiiv();

            // Contents of one write operator should use same graphic state values.
            if (glyph.aams() != lastPart && stream.Length > 0) {

                encodedBytesList.Add(PdfString.brfa(lastPart,
                    new ByteSegment(stream.ToArray())));
                stream.SetLength(0);
                lastPart = glyph.aams();
            }

            // Example: an offset of 520, a width of 500 and an accumulated value of 10 give 10.
            // With a divisor of 10 the result is 1, which is written as -1.
            double adjustment = glyphOffsetAfterDrawn.yto()
                                - glyphWidth.yto() - adjustmentValue;
            adjustment /= fontSize;

            // If nothing should be inserted to keep text position,
            // then write next glyph instruction and clear adjustment.
            if (adjustment != 0) {

                // Nine decimals limit the size of the written number. The rounded value may become
                // 0.
                var writtenAdjustment = Math.Round(adjustment, 9);

                // Adjustment can be rounded to zero,
                // even if previously checked not to be zero.
                if (writtenAdjustment != 0) {

                    // If there were some glyph writes, then change modified part.
                    if (stream.Length > 0) {

                        encodedBytesList.Add(PdfString.brfa(lastPart,
                            new ByteSegment(stream.ToArray())));
                        stream.SetLength(0);
                        lastPart = glyph.aams();
                    }

                    encodedBytesList.Add(NumericValue.Create(-writtenAdjustment));
                    adjustmentContainsAtLeastOneNonZero = true;
                }
            }

            // The spacing carried to the next glyph comes from this glyph's ytq offset.
            adjustmentValue = glyphOffsetAfterDrawn.ytq();

            // Use cached instruction operation strings.
            stream.Write(glyph.aamt().bejw, glyph.aamt().beju,
                glyph.aamt().bejy());
        }

        // Add the last result.
        if (stream.Length > 0)
            encodedBytesList.Add(PdfString.brfa(lastPart,
                new ByteSegment(stream.ToArray())));

        // If there are multiple parts, then return TJ instruction.
        if (adjustmentContainsAtLeastOneNonZero || encodedBytesList.Count > 1)
            return new TextContent(
                PdfArray.bbxq<PdfValue>(encodedBytesList));

        // There is no adjustment, so return first Tj instruction (if any).
        if (encodedBytesList.Count > 0)
            return new TextContent(
                (PdfString) encodedBytesList[0]);

        // No text written.
        return default;
    }

    #endregion

    #region Public properties

    /// <summary>
    /// Gets the number of glyphs in the <see cref="GlyphCollection"/>.
    /// </summary>
    public int Count => glyphCount;

    /// <summary>
    /// Gets the first glyph in the <see cref="GlyphCollection"/>.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public ObjectNode FirstGlyph => firstGlyph;

    /// <summary>
    /// Gets the last glyph in the <see cref="GlyphCollection"/>.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public ObjectNode LastGlyph => firstGlyph?.aamk;

    #endregion
		
    #region Indexer

    /// <summary>
    /// Gets the glyph at the specified index.
    /// </summary>
    /// <param name="index">The zero-based index of the glyph to get.</param>
    /// <exception cref="System.ArgumentOutOfRangeException">
    /// <paramref name="index"/> is less than zero or is equal to or greater than <see cref="Count"/>.
    /// </exception>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [IndexerName("Glyph")]
    internal ObjectNode this[int index] {

        // Runs in linear time, because the ring is walked from the first glyph on every call.
        get {

            if (index < 0 || index >= Count)
                throw new ArgumentOutOfRangeException(StringTable.bvwc(-1061109345));

            int offset = 0;

            using var enumerator = GetEnumerator2();
            while (enumerator.MoveNext()) {

                ObjectNode glyph = enumerator.Current;
                if (offset == index)
                    return glyph;
                offset++;
            }

            return null;
        }
    }

    #endregion
		
    #region Implementation

    private void ResetVersion() {
				
        version = 0;
    }

    #endregion

    #region ICollection<ObjectNode> Members

    [DebuggerHidden]
    void ICollection<ObjectNode>.Add(ObjectNode glyph) {

        throw new NotSupportedException();
    }

    /// <summary>
    /// Removes a specific glyph from the <see cref="GlyphCollection"/>.
    /// </summary>
    /// <param name="glyph">The glyph to remove.</param>
    /// <returns>
    /// <c>true</c> if <paramref name="glyph"/> is successfully removed;
    /// otherwise, <c>false</c>.
    /// </returns>
    public bool Remove(ObjectNode glyph) {
				
        // Only glyphs whose aamj is this collection are removed, so a glyph from another
        // collection returns false.
        if (glyph == null || glyph.aamj != this)
            return false;
        RemoveGlyph(glyph);
        return true;
    }

    /// <summary>
    /// Removes the glyph returned by <see cref="LastGlyph"/> from the <see cref="GlyphCollection"/>.
    /// </summary>
    /// <exception cref="System.InvalidOperationException">
    /// The <see cref="GlyphCollection"/> is empty.
    /// </exception>
    public void RemoveFirst() {
				
        if (firstGlyph == null) {
            throw new InvalidOperationException(
                MessageFormatter2.nzd(StringTable.bvwc(-1061109358)));
        }
        RemoveGlyph(firstGlyph.aamk);
    }

    /// <summary>
    /// Removes the glyph returned by <see cref="FirstGlyph"/> from the <see cref="GlyphCollection"/>.
    /// </summary>
    /// <exception cref="System.InvalidOperationException">
    /// The <see cref="GlyphCollection"/> is empty.
    /// </exception>
    public void RemoveLast() {
				
        if (firstGlyph == null) {
            throw new InvalidOperationException(
                MessageFormatter2.nzd(StringTable.bvwc(-1061109358)));
        }
        RemoveGlyph(firstGlyph);
    }

    /// <summary>
    /// Removes all glyphs from the <see cref="GlyphCollection"/>.
    /// </summary>
    public void Clear() {
				
        // The ring is unlinked through aana until it returns null. Each glyph is detached with
        // aanb. One change is recorded only when there was something to remove.
        if (glyphCount > 0) {

            ObjectNode glyph = firstGlyph;
            while (glyph != null) {
							
                ObjectNode next = glyph;
                glyph = glyph.aana();
                next.aanb();
            }
            firstGlyph = null;
            glyphCount = 0;

            OnChanged();
        }
    }

    /// <summary>
    /// Removes all glyphs that match the conditions defined by the specified predicate.
    /// </summary>
    /// <param name="predicate">
    /// The delegate that defines the conditions of the glyphs to remove.
    /// </param>
    /// <param name="removeContainer">
    /// A Boolean value indicating whether to remove the parent text 
    /// object when the last glyph has been removed.
    /// </param>
    /// <returns>
    /// The number of glyphs removed from the <see cref="GlyphCollection"/>.
    /// </returns>
    public int RemoveAll(Func<ObjectNode, bool> predicate, bool removeContainer) {

        Guard2.NotNull(predicate, StringTable.bvwc(-1061093520));

        // Removal goes through the enumerator's RemoveCurrent, which keeps its version in step.
        // Plain removal would make the next MoveNext throw.
        int removeCount = 0;

        using var enumerator = GetEnumerator2();
        while (enumerator.MoveNext())
            if (predicate(enumerator.Current)) {
                enumerator.RemoveCurrent();
                removeCount++;
            }

        // The owner is detached only when asked for and only when no glyph is left.
        if (glyphCount == 0 && removeContainer)
            textObject.bueb()?.Remove(textObject);

        return removeCount;
    }

    /// <summary>
    /// Removes a specified number of glyphs
    /// from the <see cref="GlyphCollection"/> starting at a specified index.
    /// </summary>
    /// <param name="index">
    /// The zero-based index at which removing starts.
    /// </param>
    /// <param name="count">The number of elements to remove.</param>
    /// <param name="removeContainer">
    /// A Boolean value indicating whether to remove the parent text 
    /// object when the last glyph has been removed.
    /// </param>
    /// <exception cref="System.ArgumentNullException">
    /// <paramref name="index"/> is less than zero, or
    /// <paramref name="index"/> plus <paramref name="count"/> is greater than <see cref="Count"/>.
    /// </exception>
    public void RemoveRange(int index, int count, bool removeContainer) {
				
        if (index < 0) {
            throw new ArgumentNullException(StringTable.bvwc(-1061109257));
        }
        if (index + count > Count) {
            throw new ArgumentNullException(StringTable.bvwc(-1061109302));
        }
        using var enumerator = GetEnumerator2();
        int i = 0;

        // Don't use foreach since we are skipping glyphs.
        for (; i < index && enumerator.MoveNext(); ++i) {
        }

        // Each loop step removes the current glyph and then moves to the next one, up to count
        // glyphs.
        for (; i++ < index + count && enumerator.MoveNext(); enumerator.RemoveCurrent()) {
        }

        if (glyphCount == 0 && removeContainer)
            textObject.bueb()?.Remove(textObject);
    }

    /// <summary>
    /// Determines whether a glyph is in the <see cref="GlyphCollection"/>.
    /// </summary>
    /// <param name="glyph">The glyph to locate in the <see cref="GlyphCollection"/>.</param>
    /// <returns>
    /// <c>true</c> if <paramref name="glyph"/> is found in the <see cref="GlyphCollection"/>;
    /// otherwise, <c>false</c>.
    /// </returns>
    public bool Contains(ObjectNode glyph) {
				
        // Membership is decided by the glyph's aamj link alone, without walking the ring.
        return glyph?.aamj == this;
    }

    /// <summary>
    /// Copies the glyphs of the <see cref="GlyphCollection"/> to a one-dimensional <see cref="System.Array"/>,
    /// starting at the specified index in the <see cref="System.Array"/>.
    /// </summary>
    /// <param name="array">
    /// The one-dimensional <see cref="System.Array"/> that is the destination
    /// of the glyphs copied from the <see cref="GlyphCollection"/>.
    /// </param>
    /// <param name="arrayIndex">
    /// The zero-based index in <paramref name="array"/> at which copying begins.
    /// </param>
    public void CopyTo(ObjectNode[] array, int arrayIndex) {

        ListWrapperBase.ValidateCopyArguments(array, arrayIndex, Count);

        if (firstGlyph == null)
            return;

        var glyph = firstGlyph;
        // Copies in ring order starting at firstGlyph and stops when the walk returns to it.
        do {

            array[arrayIndex++] = glyph;
            glyph = glyph.aaml;

        } while (glyph != firstGlyph);
    }

    #endregion

    #region IEnumerator

    /// <summary>
    /// Returns an enumerator that iterates through the <see cref="GlyphCollection"/>.
    /// </summary>
    /// <returns>
    /// A <see cref="Enumerator2"/> for the <see cref="GlyphCollection"/>.
    /// </returns>
    public Enumerator2 GetEnumerator2() {

        return new Enumerator2(this);
    }

    #endregion

    #region Object Members

    /// <summary>
    /// Returns a <c>string</c> that joins the text of all glyphs in this collection.
    /// </summary>
    /// <returns>The joined text.</returns>
    public override string ToString() {
				
        var sb = StringBuilderPool.awai(16);

        using var enumerator = GetEnumerator2();
        while (enumerator.MoveNext()) {
						
            var glyph = enumerator.Current;
            sb.Append(glyph.cfex);
        }

        return StringBuilderPool.awak(sb);
    }

    #endregion

    #region Helpers

    /// <summary>
    /// A glyph that links to itself is the only one, so the ring becomes empty. Otherwise its
    /// neighbours are linked together and firstGlyph moves on when needed.
    /// </summary>
    private void RemoveGlyph(ObjectNode glyph) {
				
        if (glyph.aaml == glyph) {
            firstGlyph = null;
        } else {
            // If the following glyph exists, then movement should be updated.
            // For example, in text 012345, when removing 3, the 2->4 move
            // should be 1+2 not just 2.
            if (glyph.aana() != null) {
                // The removed glyph's movement is added to the following glyph, so the text after
                // it keeps its position.
                var followingGlyph = glyph.aaml;
                followingGlyph.aamv(followingGlyph.aamu()
                    + (glyph.aand().yts() + glyph.aamu()));
            }
            glyph.aaml.aamk = glyph.aamk;
            glyph.aamk.aaml = glyph.aaml;
            if (firstGlyph == glyph)
                firstGlyph = glyph.aaml;
        }
        glyph.aanb();
        glyphCount--;
        OnChanged();
    }

    // Update the version of the text object for changes.
    private void OnChanged() {

        // Notifies the owner and increments the version. A positive version marks pending edits
        // for FlushContent and Invalidate.
        textObject.buei();
        version++;
    }

    #endregion

    #region ICollection Members

    bool ICollection<ObjectNode>.IsReadOnly => false;

    bool ICollection.IsSynchronized => false;

    object ICollection.SyncRoot {
        get {

            // CompareExchange lets concurrent first calls agree on one object.
            if (syncRoot == null)
                Interlocked.CompareExchange(
                    ref syncRoot, new object(), null);

            return syncRoot;
        }
    }

    void ICollection.CopyTo(Array array, int arrayIndex) {

        ListWrapperBase.ValidateCopyArray(array, arrayIndex, Count);

        // A typed array takes the fast path. Other arrays must be object arrays, and an element
        // type that does not fit surfaces as ArrayTypeMismatchException, which is rethrown as
        // ArgumentException.
        var typedArray = array as ObjectNode[];
        if (typedArray != null) {
            CopyTo(typedArray, arrayIndex);
            return;
        }

        if (!(array is object[] objectArray))
            throw new ArgumentException(
                StringTable.bvwc(-1061097381), StringTable.bvwc(-1061109283));

        var element = firstGlyph;
        try {
            if (element != null) {
                do {

                    objectArray[arrayIndex++] = element;
                    element = element.aaml;

                } while (element != firstGlyph);
            }
        } catch (ArrayTypeMismatchException) {
            throw new ArgumentException(
                StringTable.bvwc(-1061097381), StringTable.bvwc(-1061109296));
        }
    }

    #endregion

    #region IEnumerable Members

    [DebuggerHidden]
    IEnumerator<ObjectNode> IEnumerable<ObjectNode>.GetEnumerator() {
				
        return GetEnumerator2();
    }

    [DebuggerHidden]
    IEnumerator IEnumerable.GetEnumerator() {
				
        return GetEnumerator2();
    }

    #endregion

    /// <summary>
    /// An enumerator that enumerates the <see cref="GlyphCollection"/>.
    /// </summary>
    public struct Enumerator2 : IEnumerator<ObjectNode> {

        // The enumerated collection.
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly GlyphCollection collection;

        // Copy version stamp.
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private int version;
        // The next glyph to move to.
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private ObjectNode next;
        // The current glyph.
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private ObjectNode current;
        // The glyph offset.
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private int offset;

        internal Enumerator2(GlyphCollection text) {
						
            collection = text;
            version = text.version;
            next = text.firstGlyph;
            current = null;
            offset = 0;
        }

        /// <summary>
        /// Gets the element in the collection at the current position of the enumerator.
        /// </summary>
        /// <returns>The glyph in the <see cref="GlyphCollection"/> at the current position of the enumerator.</returns>
        public ObjectNode Current => current;

        /// <summary>
        /// Advances the enumerator to the next glyph of the <see cref="GlyphCollection"/>.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">
        /// The collection was modified after the enumerator was created.
        /// </exception>
        /// <returns>
        /// true if the enumerator was successfully advanced to the next glyph;
        /// false if the enumerator has passed the end of the collection.
        /// </returns>
        public bool MoveNext() {
						
            if (version != collection.version) {
							
                // A collection version of 0 means a flush or reload reset it, and that reset is
                // tolerated. Any other mismatch means the collection was modified and throws.
                if (collection.version == 0)
                    version = 0;
                else
                    throw new InvalidOperationException(
                        StringTable.bvwc(-1060961888));
            }

            if (next == null) {
                // Count + 1 marks the position past the end, which the non-generic Current
                // rejects.
                offset = collection.Count + 1;
                return false;    // End of list.
            }

            offset++;
            current = next;
            next = next.aaml;
            // Reaching firstGlyph again ends the walk, because the ring has no null link.
            if (next == collection.firstGlyph)
                next = null;
            return true;
        }

        internal bool RemoveCurrent() {
						
            // The version is taken over so that the enumerator's own removal does not trip the
            // modification check.
            if (collection.Remove(current)) {
                // Modifying collection from enumerator.
                version = collection.version;
                // Steps back, so the next MoveNext continues from the glyph that followed the
                // removed one.
                offset--;
                // Current stays null until the next MoveNext.
                current = null;
                return true;
            }
            return false;
        }

        public void Dispose() {

            // Nothing to do.
        }

        #region IEnumerator Members

        object IEnumerator.Current {
            get {

                // Throws before the first MoveNext and after the end.
                if (offset == 0 || offset == collection.Count + 1)
                    throw new InvalidOperationException(
                        StringTable.bvwc(-1060961796));
                return current;
            }
        }

        void IEnumerator.Reset() {
						
            if (version != collection.version)
                throw new InvalidOperationException(
                    StringTable.bvwc(-1060961888));
            current = null;
            next = collection.firstGlyph;
            offset = 0;
        }

        #endregion
    }
}
