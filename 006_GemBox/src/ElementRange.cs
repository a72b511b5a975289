/*
 * Tracks a contiguous run of elements in one ElementCollection by its start index and the number
 * of elements after its end, so edits inside the run grow or shrink it with no end index to
 * update. Indexes given to the indexer and the edit methods are relative to start. When the
 * collection holds TableRows, row spans of rows before the range follow inserts and removals, and
 * UpdateEndOffset widens parent ranges before this one.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Document;
using GemBox.Document.Tables;

// Represents a context (sub)range in part of a specific ElementCollection.
internal sealed class ElementRange {

    private readonly ElementCollection collection;
    private readonly Int32 start;
    private Int32 endOffset;
    private readonly ElementRange parent;
    private readonly Boolean isTableRows;
    // Creates a range from index start to index end (inclusive).
    public ElementRange (ElementCollection collection, Int32 start, Int32 end, ElementRange parentContextRange = null) {
        this.collection = collection;
        this.start = start;
        // Example: Count 10, start 2 and end 6 give endOffset 3 and a GetLength of 5.
        this.endOffset = collection.Count - 1 - end;
        this.parent = parentContextRange;
        this.isTableRows = (collection.Count > 0 && collection[0] is TableRow);
    }
    // Creates a range spanning the entire collection.
    public ElementRange (ElementCollection collection, ElementRange parentContextRange) {
        this.collection = collection;
        this.start = 0;
        this.endOffset = 0;
        this.parent = parentContextRange;
        this.isTableRows = (collection.Count > 0 && collection[0] is TableRow);
    }
    public Element GetFirstElement() {
        return this.collection.ckrn ();
    }
    public Int32 GetLength () {
        return this.collection.Count - this.endOffset - this.start;
    }

    [Conditional ("DEBUG")]
    private void AssertIndex (Int32 index) {
    }
    public Element this[Int32 index] { 
            get { 
                this.AssertIndex (index);
                return this.collection[index + this.start];
            }
    }
    public ElementRange GetRowRange () {
        Int32 i = this.collection.ckrn ().ParentCollection.IndexOf (this.collection.ckrn ());
        // The result covers exactly one element, the one ckrn returns, at its index in its own
        // parent collection, and is chained to this range's grandparent.
        return new ElementRange (this.collection.ckrn ().ParentCollection, i, i, this.parent?.parent);
    }
    public Int32 IndexOfElement (Element element) {
        Int32 j = this.collection.IndexOf (element);
        if (j < 0) {
            return j;
        }
        return j - this.start;
    }
    public void RemoveAt (Int32 index) {
        this.AssertIndex (index);

        this.collection.RemoveAt (index + this.start);
        if (this.isTableRows) {
            this.DecrementRowSpans (index + this.start);
        }
    }
    public void ReplaceAt (Int32 index, IEnumerable<Inline> items) {
        this.AssertIndex (index);

        // After the single removal the items go in order into the freed position; endOffset is
        // unchanged, so the range grows by the item count minus one.
        this.collection.RemoveAt (index += this.start);
        foreach (var item in items) {
            this.collection.ckro (index++, item);
        }
    }
    public Element[] CloneElements () {
        var items = new Element[this.GetLength ()];
        for (var i = 0; i < this.GetLength (); i++) {
            items[i] = this[i].Clone (true);
        }
        return items;
    }
    public ElementRange InsertElements(Element[] items) {
        // Insertion starts just past the range's last element. Example: Count 10 and endOffset 3
        // put two items at 7 and 8; the returned range 7..8 has endOffset 3 in the new Count of
        // 12, and this range also grows by two.
        Int32 z = this.collection.Count - this.endOffset;
        foreach (var item in items) {
            this.collection.ckro (z++, item.Clone (true));
        }

        if (this.isTableRows) {
            this.IncrementRowSpans (items.Length);
        }

        return new ElementRange (this.collection, z - items.Length, z - 1, this.parent);
    }
    public void ClearRange() {
        // Removes from the range end back to start so lower indexes stay valid; endOffset is kept,
        // so GetLength then returns zero.
        for (var i = this.collection.Count - this.endOffset - 1; i >= this.start; i--) {
            this.collection.RemoveAt (i);
        }
    }
    public Boolean ContainsElement (Element element) {
        if (element.ParentCollection == this.collection) {
            Int32 index = element.ParentCollection.IndexOf (element) - this.start;
            return index >= 0 && index < this.GetLength ();
        }
        return false;
    }
    public Boolean Contains (ElementRange contextRange) {
        // In the same collection this range must lie within contextRange by both start and
        // trailing count; otherwise the walk up Parent links from ckrn succeeds if any ancestor
        // sits inside contextRange.
        if (this.collection == contextRange.collection) {
            return this.start >= contextRange.start && this.endOffset >= contextRange.endOffset;
        }
        for (var element = this.collection.ckrn (); element != null; element = element.Parent) {
            if (contextRange.ContainsElement (element)) {
                return true;
            }
        }
        return false;
    }
    private void IncrementRowSpans (Int32 count) {
        // z is the first inserted index. A cell in row i covers rows i to i + RowSpan - 1, so
        // RowSpan >= z - i means it reaches the row just before the insertion and is stretched by
        // count. The scan stops at the first non-TableRow.
        Int32 z = this.collection.Count - this.endOffset - count;
        for (Int32 i = 0; i < this.start; i++) {
            if (!(this.collection[i] is TableRow previousRow)) {
                break;
            }
            for (Int32 j = 0; j < previousRow.Cells.Count; j++) {
                var cell = previousRow.Cells[j];
                if (cell.RowSpan > 1 && cell.RowSpan >= z - i) {
                    cell.RowSpan += count;
                }
            }
        }
    }
    private void DecrementRowSpans (Int32 index) {
        for (Int32 i = 0; i < this.start; i++) {
            if (!(this.collection[i] is TableRow previousRow)) {
                break;
            }
            for (Int32 j = 0; j < previousRow.Cells.Count; j++) {
                var cell = previousRow.Cells[j];
                // Example: a cell in row 1 with RowSpan 3 covers rows 1 to 3; removing row 3 tests
                // 3 > 2 and shrinks it to 2.
                if (cell.RowSpan > 1 && cell.RowSpan > index - i) {
                    cell.RowSpan--;
                }
            }
        }
    }
    public void UpdateEndOffset (ContentPosition position) {
        this.parent?.UpdateEndOffset (position);

        if (this.collection.Count == 0 || this.endOffset == 0 || this.endOffset == this.collection.Count) {
            return;
        }

        var lastChild = this.collection[this.collection.Count - this.endOffset - 1];

        Int32 lastDepth = dje_z75WV94Z7VG572ACHW9SE5_ejd.GetDepth (lastChild);
        Int32 positionDepth = dje_z75WV94Z7VG572ACHW9SE5_ejd.GetDepth (position.Parent);
        // endParent is the ancestor of the position's parent at the last child's depth, or null
        // when the position lies shallower.
        Element endParent = (positionDepth >= lastDepth) ? dje_z75WV94Z7VG572ACHW9SE5_ejd.GetAncestorAt (position.Parent, positionDepth - lastDepth) : null;
        if (endParent != null && this.collection.ckrq (endParent)) {
            var endCount = this.collection.Count - this.collection.IndexOf (endParent) - 1;
            if (lastDepth == positionDepth && !position.cjre ()) {
                endCount++;
            }
            // endOffset only ever decreases here. Example: Count 10, endOffset 3 and endParent at
            // index 8 give an endCount of 1 before any increment, so the range now ends at index
            // 8.
            if (endCount < this.endOffset) {
                this.endOffset = endCount;
                return;
            }
        }
        else if (dje_z75WV94Z7VG572ACHW9SE5_ejd.IsAfter (position.Parent, lastChild)) {
            this.endOffset = 0;
        }
    }
}
