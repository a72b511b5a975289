internal sealed partial class BookmarkRangeRemover : ContentRangeRemover {
    /// <summary>
    /// The pair may be null, in which case every removed bookmark is collected. When it is set, its
    /// two elements are left out of the collection, so they are never reinserted afterwards.
    /// </summary>
    public BookmarkRangeRemover(GemBox.Document.ContentRange range, bool detaching, System.Tuple<GemBox.Document.BookmarkStart, GemBox.Document.BookmarkEnd> boundaryBookmarks) : base(range, detaching) {
        this.boundaryBookmarks = boundaryBookmarks;
    }
    /// <summary>
    /// Removes the range's content, merges the elements that the cut split apart, and returns a
    /// position where editing can continue. Bookmarks whose partner survived outside the range are
    /// reinserted at that position. Returns null when no common ancestor remains.
    /// </summary>
    public GemBox.Document.ContentPosition ComputeDeletionPoint() {
        // The start parent's index is captured before RemoveContent, since removal can take that
        // parent out of its collection. The saved index lets the code fall back to a neighbouring
        // sibling. It stays null when the parent had no collection.
        GemBox.Document.Element startParent = GetRange().Start.Parent;
        GemBox.Document.ElementCollection siblings = startParent.ParentCollection;
        System.Nullable<int> startIndex = siblings != null ? new System.Nullable<int>(siblings.IndexOf(startParent)) : default(System.Nullable<int>);
        GemBox.Document.ContentPosition position;
        RemoveContent();
        if (GetCommonAncestor() == null) {
            // Collected bookmarks are not restored on this path.
            return null;
        }
        MergeBoundaryElements();
        position = GetStartPosition();
        // A position whose parent has no parent of its own cannot be used directly. Without a
        // saved index, only a Document root still yields a position. Otherwise, for startIndex 3
        // the position is rebuilt on siblings[2]. For index 0 it moves to the collection's owner,
        // and with no owner it becomes null, which RestoreBookmarks returns unchanged.
        if (position.Parent.Parent == null) {
            if (!startIndex.HasValue) {
                if (position.Parent.ElementType != GemBox.Document.ElementType.Document) {
                    return null;
                }
                return new GemBox.Document.ContentPosition(position.Parent);
            }
            if (startIndex.Value > 0) {
                position = new GemBox.Document.ContentPosition(siblings[startIndex.Value - 1], true);
            } else if (siblings.GetOwner() != null) {
                position = new GemBox.Document.ContentPosition(siblings.GetOwner(), true, true);
            } else {
                position = null;
            }
        }
        return RestoreBookmarks(position);
    }
    private GemBox.Document.ContentPosition GetStartPosition() {
        GemBox.Document.ContentPosition position = GetStartPosition(GetCommonAncestor(), 0);
        // If the path walk yields null, the common ancestor itself is used with the true flag.
        position = position == null ? new GemBox.Document.ContentPosition(GetCommonAncestor(), true) : position;
        return position;
    }
    /// <summary>
    /// Follows the start path down from the common ancestor. Every entry but the last is a child
    /// index, and the last is an offset in the reached element. For path [1, 4, 2] it goes to
    /// children[1], then to that element's children[4], then to offset 2 in it.
    /// </summary>
    private GemBox.Document.ContentPosition GetStartPosition(GemBox.Document.Element element, int depth) {
        GemBox.Document.ElementCollection children;
        int childIndex;
        if (depth == GetStartPath().Count - 1) {
            int offset = GetStartPath()[depth];
            // A reference element on the range start takes priority over the numeric offset.
            if (GetRange().Start.HasReferenceElement()) {
                return new GemBox.Document.ContentPosition(element, GetRange().Start.GetReferenceElement(), true);
            }
            // The int.MaxValue offset is mapped to the constructor with true instead of being used
            // as an index.
            if (offset == int.MaxValue) {
                return new GemBox.Document.ContentPosition(element, true);
            }
            return new GemBox.Document.ContentPosition(element, offset);
        }
        children = ElementVisitor2.GetChildren(element);
        childIndex = GetStartPath()[depth];
        // If removal left fewer children than the path expects, the walk stops at the current
        // element.
        if (children == null || childIndex >= children.Count) {
            return new GemBox.Document.ContentPosition(element, true);
        }
        return GetStartPosition(children[childIndex], depth + 1);
    }
    private void MergeBoundaryElements() {
        // Joins the two elements that held the range's start and end. This is skipped when the end
        // is anchored to a reference element. It is also skipped when both paths have a single
        // entry and the remover is not detaching.
        if (GetRange().End.HasReferenceElement() || GetStartPath().Count == 1 && GetEndPath().Count == 1 && !IsDetaching()) {
            return;
        }
        // Inside a paragraph, merging only happens when the end offset is the int.MaxValue marker.
        if (GetCommonAncestor().ElementType == GemBox.Document.ElementType.Paragraph && GetEndPath()[0] != int.MaxValue) {
            return;
        }
        // For a paragraph ancestor, the merge moves up one level and uses the paragraph's own
        // index, so that paragraph and its next sibling get merged. For other ancestors, a fully
        // removed range needs no merge.
        int index = GetStartPath()[0];
        GemBox.Document.Element parent = GetCommonAncestor();
        if (parent.ElementType == GemBox.Document.ElementType.Paragraph) {
            parent = parent.Parent;
            if (parent == null) {
                return;
            }
            index = GetCommonAncestor().ParentCollection.IndexOf(GetCommonAncestor());
        } else if (IsFullyRemoved()) {
            return;
        }
        MergeAdjacent(parent, index);
        // When the parent is the document, the two sections are merged first. Then paragraphs
        // inside the section at that index are merged using the start path's second entry.
        GemBox.Document.DocumentModel document = parent as GemBox.Document.DocumentModel;
        if (document != null && index < document.Sections.Count) {
            MergeSectionContent(document.Sections[index]);
        }
    }
    private void MergeAdjacent(GemBox.Document.Element parent, int index) {
        GemBox.Document.ElementCollection children = ElementVisitor2.GetChildren(parent);
        // Both index and index + 1 must exist: with 3 children, 1 is the highest index allowed.
        if (children == null || index > children.Count - 2) {
            return;
        }
        GemBox.Document.Element first, second;
        GetAdjacentPair(parent, index, out first, out second);
        if (first == null || second == null) {
            return;
        }
        ElementMerger.MergeInto(first, second);
    }
    private void MergeSectionContent(GemBox.Document.Section section) {
        // Requires at least three path entries, so the start lay below a block inside the section.
        if (GetStartPath().Count < 3) {
            return;
        }
        MergeAdjacent(section, GetStartPath()[1]);
    }
    /// <summary>
    /// Chooses the pair's element type by parent: sections under the document, paragraphs under the
    /// listed containers. A neighbour of another type (such as a table) makes the as-cast return
    /// null, so MergeAdjacent does nothing. Any other parent yields two nulls.
    /// </summary>
    private void GetAdjacentPair(GemBox.Document.Element parent, int index, out GemBox.Document.Element first, out GemBox.Document.Element second) {
        GemBox.Document.ElementCollection children = ElementVisitor2.GetChildren(parent);
        switch (parent.ElementType) {
        case GemBox.Document.ElementType.Document:
            first = children[index] as GemBox.Document.Section;
            second = children[index + 1] as GemBox.Document.Section;
            return;
        case GemBox.Document.ElementType.Section:
        case GemBox.Document.ElementType.HeaderFooter:
        case GemBox.Document.ElementType.TableOfEntries:
        case GemBox.Document.ElementType.TableCell:
        case GemBox.Document.ElementType.TextBox:
            first = children[index] as GemBox.Document.Paragraph;
            second = children[index + 1] as GemBox.Document.Paragraph;
            return;
        default:
            first = null;
            second = null;
            return;
        }
    }
    private GemBox.Document.ContentPosition RestoreBookmarks(GemBox.Document.ContentPosition position) {
        if (collectedBookmarks == null || collectedBookmarks.Count == 0 || position == null) {
            return position;
        }
        // Names cancel out in pairs. For removed Start "A", End "A" and Start "B", only Start "B"
        // is left to reinsert. A third occurrence of one name stays unmatched.
        System.Collections.Generic.Dictionary<string, GemBox.Document.Element> unmatched = new System.Collections.Generic.Dictionary<string, GemBox.Document.Element>();
        string name;
        foreach (GemBox.Document.Element bookmark in collectedBookmarks) {
            name = GetBookmarkName(bookmark);
            if (!unmatched.Remove(name)) {
                unmatched.Add(name, bookmark);
            }
        }
        // When reinserting into a paragraph, unmatched ends are marked detached before they are
        // inserted.
        if (position.Parent is GemBox.Document.Paragraph) {
            foreach (GemBox.Document.BookmarkEnd bookmarkEnd in System.Linq.Enumerable.Cast<GemBox.Document.BookmarkEnd>(System.Linq.Enumerable.Where<GemBox.Document.Element>(unmatched.Values, element => element is GemBox.Document.BookmarkEnd))) {
                bookmarkEnd.SetDetached(true);
            }
        }
        foreach (GemBox.Document.Element bookmark in unmatched.Values) {
            // Each bookmark is taken out of whatever collection holds it before insertion.
            // Afterwards the position is rebuilt on the new position's parent with false for the
            // next bookmark.
            if (bookmark.ParentCollection != null) {
                bookmark.ParentCollection.RemoveInternal(bookmark);
            }
            position = position.InsertElement(bookmark, null);
            position = new GemBox.Document.ContentPosition(position.Parent, false);
        }
        return position;
    }
    private static string GetBookmarkName(GemBox.Document.Element element) {
        GemBox.Document.BookmarkStart bookmarkStart = element as GemBox.Document.BookmarkStart;
        if (bookmarkStart != null) {
            return bookmarkStart.Name;
        }
        // Any element that is not a start is cast to BookmarkEnd. OnElementRemoving only collects
        // those two types.
        return ((GemBox.Document.BookmarkEnd)element).Name;
    }
    /// <summary>
    /// Visits the elements of a content element's first collection before the element itself. This
    /// catches bookmarks nested in removed paragraphs or cells. The list is created on the first
    /// bookmark seen, even if it is a boundary one.
    /// </summary>
    protected override void OnElementRemoving(GemBox.Document.Element element) {
        GemBox.Document.IContentElement contentElement = element as GemBox.Document.IContentElement;
        if (contentElement != null) {
            foreach (GemBox.Document.Element child in System.Linq.Enumerable.First<GemBox.Document.ElementCollection>(contentElement.Content)) {
                OnElementRemoving(child);
            }
        }
        if (element.ElementType != GemBox.Document.ElementType.BookmarkStart && element.ElementType != GemBox.Document.ElementType.BookmarkEnd) {
            return;
        }
        if (collectedBookmarks == null) {
            collectedBookmarks = new System.Collections.Generic.List<GemBox.Document.Element>();
        }
        if (!IsBoundaryBookmark(element)) {
            collectedBookmarks.Add(element);
        }
    }
    private bool IsBoundaryBookmark(GemBox.Document.Element element) {
        if (boundaryBookmarks == null) {
            return false;
        }
        // Matches by reference, not by name.
        return (object)boundaryBookmarks.Item1 == element || (object)boundaryBookmarks.Item2 == element;
    }
}
