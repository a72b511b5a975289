using System;
using System.Collections.Generic;
using System.Linq;
using GemBox.Document;

internal static partial class BookmarkRangeHelper
{
    /// <summary>
    /// Strips off <see cref="ContentRange"/> bookmarks and returns inner <see cref="ContentPosition"/>.
    /// </summary>
    /// <param name="range">The <see cref="ContentRange"/> to strip.</param>
    /// <returns>The <see cref="ContentPosition"/> left in this <see cref="ContentRange"/>.</returns>
    public static ContentPosition TrimBookmarkedRange(this ContentRange range)
    {
        // Both casts throw InvalidCastException unless the range starts at a BookmarkStart and
        // ends at a BookmarkEnd; every public helper here shares this precondition.
        var originalStart = (BookmarkStart) range.Start.Parent;
        var originalEnd = (BookmarkEnd) range.End.Parent;

        // If stripping moved neither boundary, the range already sits tightly inside its
        // bookmarks, so its content is returned unchanged and no bookmark is touched.
        var strippedRange = GetStrippedRange(range);
        if (strippedRange.Start.Parent == originalStart && strippedRange.End.Parent == originalEnd)
            return range.GetContent();

        ContentPosition newPosition = strippedRange.GetContent();
        var elementsToRemain = new List<Element>();

        // A start position before the bookmark keeps the bookmark start, re-inserted below unless
        // it is already marked for removal; otherwise the bookmark start is dropped from the
        // document.
        if (range.Start.IsBefore())
        {
            if (originalStart.GetRemoval() == null)
                elementsToRemain.Add(originalStart);
        }
        else
        {
            originalStart.RemoveFromParent();
        }

        // The end is handled the other way round: an end position after the bookmark keeps it. A
        // fresh BookmarkEnd with the same name is inserted instead of the original element.
        if (!range.End.IsBefore())
        {
            if (originalEnd.GetRemoval() == null)
                elementsToRemain.Add(new BookmarkEnd(originalEnd.Document, originalEnd.Name));
        }
        else
        {
            originalEnd.RemoveFromParent();
        }

        // The kept bookmark elements go in at the new position and the returned position is placed
        // before them, so callers land ahead of the re-inserted bookmarks.
        if (elementsToRemain.Count > 0)
            return newPosition.InsertRange(elementsToRemain, null, null).GetBefore();
        else
            return newPosition;
    }

    /// <summary>
    /// Strips off bookmarks from <paramref name="range"/>.
    /// </summary>
    /// <param name="range">The <see cref="ContentRange"/> to strip.</param>
    /// <returns>The stripped range of <paramref name="range"/>.</returns>
    private static ContentRange GetStrippedRange(ContentRange range)
    {
        var originalStart = (BookmarkStart) range.Start.Parent;
        var originalEnd = (BookmarkEnd) range.End.Parent;

        ContentPosition end;
        // A removed bookmark end has no live siblings to walk, so the end falls right after its
        // nearest container-level ancestor.
        if (originalEnd.IsRemoved())
        {
            end = new ContentPosition(GetParentInternal(originalEnd), true);
        }
        else
        {
            // The walk stops at a BookmarkStart of the same name, so an empty bookmark pair is
            // never crossed when looking for the end.
            var parent = GetParentInternal(originalEnd, true, e => !(e is BookmarkStart bs && bs.Name == originalEnd.Name));
            if (parent is BookmarkEnd)
                end = range.End;
            else if (parent.ParentCollection != null && parent.ParentCollection.IndexOf(parent) > 0)
                end = new ContentPosition(parent.ParentCollection[parent.ParentCollection.IndexOf(parent) - 1], true);
            else
                end = new ContentPosition(parent, false);
        }

        ContentPosition start = range.Start;
        // The start moves outward only when the end moved or the two bookmarks have different
        // parents; a same-parent pair with an unmoved end keeps the original start.
        if (end.Parent != originalEnd || originalStart.Parent != originalEnd.Parent)
        {
            var parent = GetParentInternal(originalStart, true);
            start = parent is BookmarkStart ? range.Start : new ContentPosition(parent, false);
        }

        return new ContentRange(start, end);
    }

    /// <summary>
    /// Gets the parent, section, text box, note or comment element of <paramref name="element"/>;
    /// </summary>
    /// <param name="element">The element to start searching from.</param>
    /// <param name="isBefore">Specifies whether searching is done before or after <paramref name="element"/>.</param>
    /// <param name="predicate">A function to test each element for a condition.</param>
    /// <returns>Parent, section, text box, note or comment element.</returns>
    private static Element GetParentInternal(Element element, bool isBefore = false, Predicate<Element> predicate = null)
    {
        if (predicate == null)
            predicate = _ => true;

        var bookmarkTypes = new HashSet<ElementType>
        {
            ElementType.BookmarkStart,
            ElementType.BookmarkEnd,
            ElementType.CommentStart,
            ElementType.CommentEnd
        };
        var containerTypes = new HashSet<ElementType>
        {
            ElementType.Note,
            ElementType.Section,
            ElementType.TextBox,
            ElementType.Comment
        };

        // Climbs until the parent is a note, section, text box or comment, or there is no parent.
        // At each level it returns early once a sibling on the searched side is not a matching
        // bookmark or comment marker, because then the element is not at the edge of its parent.
        while (element.Parent != null && !(containerTypes.Contains(element.Parent.ElementType)))
        {
            var elements = element.ParentCollection;
            for (var i = 0; i < elements.Count; i++)
            {
                // With isBefore the siblings are scanned from the first one up to the element;
                // otherwise from the last one down to it. Only the siblings on that side are
                // checked.
                var e = isBefore ? elements[i] : elements[elements.Count - 1 - i];
                if (e == element)
                    break;
                else if (!predicate(e) || !bookmarkTypes.Contains(e.ElementType))
                    return element;
            }

            element = element.Parent;
        }

        return element;
    }

    /// <summary>
    /// Replaces the content of <paramref name="range"/> with new elements, keeping its bookmarks around them.
    /// </summary>
    /// <param name="range">The <see cref="ContentRange"/> to wrap.</param>
    /// <param name="newElements">The collection of new <see cref="Element"/>s.</param>
    /// <param name="importContext">Context data that will be used when importing new elements.</param>
    /// <returns>The <see cref="ContentRange"/> that contains new bookmarks.</returns>
    public static ContentRange ReplaceRangeContent(this ContentRange range, IEnumerable<Element> newElements, ElementImporter importContext)
    {
        var startBookmark = (BookmarkStart) range.Start.Parent;
        var endBookmark = (BookmarkEnd) range.End.Parent;

        var strippedRange = GetStrippedRange(range);

        // The stripped range is emptied first and gets a start position. The kept bookmarks are
        // added to the new elements list, so they wrap the inserted content.
        var start = strippedRange.WithBookmarks(Tuple.Create(startBookmark, endBookmark));

        var newElementsList = newElements.ToList();

        if (range.Start.IsBefore())
        {
            if (startBookmark.GetRemoval() == null)
                AppendNew(newElementsList, startBookmark, isFirst: true);
        }
        else
        {
            startBookmark.RemoveFromParent();
        }

        if (!range.End.IsBefore())
        {
            if (endBookmark.GetRemoval() == null)
                AppendNew(newElementsList, endBookmark, isFirst: false);
        }
        else
        {
            endBookmark.RemoveFromParent();
        }

        // The return value is the range of the inserted elements.
        return start.InsertRange(newElementsList, importContext, null);
    }

    /// <summary>
    /// Throws ArgumentOutOfRangeException for an empty list.
    /// </summary>
    private static T Elem<T>(IList<T> elements, bool isFirst)
        where T : Element
    {
        return isFirst ? elements[0] : elements[elements.Count - 1];
    }

    /// <summary>
    /// Replaces the content of <paramref name="range"/> with formatted text, keeping its bookmarks around it.
    /// </summary>
    /// <param name="range">The <see cref="ContentRange"/> to wrap.</param>
    /// <param name="text">The text to insert.</param>
    /// <param name="characterFormat">The inserted text character format.</param>
    /// <param name="paragraphMarkFormat">The inserted paragraph mark of <paramref name="paragraphFormat"/>; or <c>null</c>.</param>
    /// <param name="paragraphFormat">The inserted paragraph format or <c>null</c>.</param>
    /// <param name="additionalFormat">An additional character format used for the insertion.</param>
    /// <returns>The new <see cref="ContentRange"/> containing bookmarks.</returns>
    public static ContentRange ApplyRangeFormat(this ContentRange range, string text, CharacterFormat characterFormat, CharacterFormat paragraphMarkFormat, ParagraphFormat paragraphFormat, CharacterFormat additionalFormat)
    {
        var startBookmark = (BookmarkStart) range.Start.Parent;
        var endBookmark = (BookmarkEnd) range.End.Parent;

        // Unlike ReplaceRangeContent, no bookmark pair is passed here; bookmarks are re-inserted
        // one by one with the caller's paragraph and extra formats.
        var start = GetStrippedRange(range).WithBookmarks(null);
        var end = start;

        if (range.Start.IsBefore())
        {
            if (startBookmark.GetRemoval() == null)
                end = end.InsertSingle(startBookmark, new ElementImporter(null, null, paragraphFormat, additionalFormat));
        }
        else
        {
            startBookmark.RemoveFromParent();
        }

        // The text is inserted after the optional bookmark start, so the returned range covers the
        // start bookmark and the text but not the re-added end, which is inserted after it.
        end = end.InsertText(text, characterFormat, paragraphMarkFormat, paragraphFormat, additionalFormat);

        if (!range.End.IsBefore())
        {
            if (endBookmark.GetRemoval() == null)
                end.InsertSingle(new BookmarkEnd(endBookmark.Document, endBookmark.Name), new ElementImporter(null, null, paragraphFormat, additionalFormat));
        }
        else
        {
            endBookmark.RemoveFromParent();
        }

        return new ContentRange(start, end);
    }

    /// <summary>
    /// Gets the elements of the stripped <paramref name="range"/>,
    /// removing or adding the range bookmarks as needed.
    /// </summary>
    /// <param name="range">The <see cref="ContentRange"/> to evaluate.</param>
    /// <param name="destDoc">The destination <see cref="DocumentModel"/> we are importing to.</param>
    /// <param name="importContext">Context data that will be used when importing new elements.</param>
    /// <returns>The elements from valid range.</returns>
    public static IEnumerable<Element> GetRangeContent(this ContentRange range, DocumentModel destDoc, out ElementImporter importContext)
    {
        var startBookmark = (BookmarkStart) range.Start.Parent;
        var endBookmark = (BookmarkEnd) range.End.Parent;

        // Elements are taken from the stripped range and made valid for destDoc; importContext is
        // set here and used again below for importing the start bookmark.
        var elements = GetStrippedRange(range).GetValidElements(destDoc, out importContext).ToList();

        if (range.Start.IsBefore())
        {
            // The rule is the reverse of the in-place helpers: when the start position is before
            // the bookmark, every same-named BookmarkStart, including nested ones, is removed from
            // the copy. Otherwise one is imported only if none is present.
            DeleteWhile(elements, e =>
            {
                var bookmarkStart = e as BookmarkStart;
                return bookmarkStart != null && bookmarkStart.Name == startBookmark.Name;
            });
        }
        else if (!ExistsElement(elements, e =>
        {
            var bookmarkStart = e as BookmarkStart;
            return bookmarkStart != null && bookmarkStart.Name == startBookmark.Name;
        }))
        {
            AppendNew(elements, destDoc.Import(startBookmark, true, importContext.GetImportMapping()), isFirst: true);
        }

        if (!range.End.IsBefore())
        {
            DeleteWhile(elements, e =>
            {
                var bookmarkEnd = e as BookmarkEnd;
                return bookmarkEnd != null && bookmarkEnd.Name == endBookmark.Name;
            });
        }
        else if (!ExistsElement(elements, e =>
         {
             var bookmarkEnd = e as BookmarkEnd;
             return bookmarkEnd != null && bookmarkEnd.Name == endBookmark.Name;
         }))
        {
            // Add empty mirrored bookmark end.
            var bookmarkEnd = new BookmarkEnd(destDoc, endBookmark.Name);
            bookmarkEnd.SetIsMirrored(true);
            AppendNew(elements, bookmarkEnd, isFirst: false);
        }

        return elements;
    }

    /// <summary>
    /// Determines whether a collection of elements contains any elements that pass the predicate.
    /// </summary>
    /// <param name="elements">An elements collection in which to locate the elements.</param>
    /// <param name="predicate">A function to test each element for a condition.</param>
    /// <returns><c>true</c> if any element or child element passes the predicate; otherwise, <c>false</c>.</returns>
    private static bool ExistsElement(IList<Element> elements, Predicate<Element> predicate)
    {
        // Iterates over a snapshot. Descendants are tested before the element itself; an empty
        // list returns false.
        foreach (var element in new List<Element>(elements))
        {
            foreach (var child in element.GetChildElements(true))
            {
                if (predicate(child))
                    return true;
            }
            if (predicate(element))
                return true;
        }

        return false;
    }

    /// <summary>
    /// Deletes the specified elements and all its children matching predicate.
    /// </summary>
    /// <param name="elements">The elements to transform.</param>
    /// <param name="predicate">A function to test each element for a condition.</param>
    private static void DeleteWhile(List<Element> elements, Predicate<Element> predicate)
    {
        foreach (var element in new List<Element>(elements))
        {
            // Children are copied to a list before removal so the descendant enumeration is not
            // changed while it is walked. Only matching top-level elements are removed from the
            // list itself.
            foreach (var child in element.GetChildElements(true).ToList())
            {
                if (predicate(child))
                    child.ParentCollection.RemoveElement(child);
            }
            if (predicate(element))
                elements.Remove(element);
        }
    }
}
