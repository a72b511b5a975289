/*
 * Computes an end content position for a content range. ComputeEndPosition records where the
 * range's start parent sits in its collection, lets the base Fix normalize the range, and then
 * PostProcess may merge the sections or paragraphs meeting at that point. The stored
 * contentIndices are then walked down from Parents to a position, which falls back to a sibling or
 * the next paragraph when its parent is detached. Bookmarks gathered by CollectBookmarks, apart
 * from the excluded pair, are reinserted there if their partner is absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GemBox.Document
{
	internal sealed class NumberingContentRange : ContentEquivalentRange
	{
		/// <summary>
		/// Compared by reference; null excludes nothing.
		/// </summary>
		private readonly Tuple<BookmarkStart, BookmarkEnd> excludedBookmarks;
		private List<Element> bookmarks;

		public NumberingContentRange(ContentRange range, bool forRead, Tuple<BookmarkStart, BookmarkEnd> ancestorBookmarks)
			: base(range, forRead)
		{
			this.excludedBookmarks = ancestorBookmarks;
		}

		public ContentPosition ComputeEndPosition()
		{
			int? collectionIndex;
			Element startParent = this.range.Start.Parent;
			ElementCollection parentCollection = startParent.ParentCollection;
			// Taken before Fix and the merges, so the fallback below uses the start parent's
			// earlier index; null when it is in no collection.
			collectionIndex = parentCollection != null ? new int?(parentCollection.IndexOf(startParent)) : null;

			this.Fix();

			if (this.Parents == null)
				return null;

			this.PostProcess();

			ContentPosition position = this.GetPreviousContentPosition();
			// A position whose parent has no parent is replaced: with no recorded index only a
			// paragraph is kept, otherwise it moves to the previous sibling or, at index 0, to the
			// next paragraph or null.
			if (position.Parent.Parent == null)
			{
				if (collectionIndex == null)
					return position.Parent.ElementType == ElementType.Paragraph ? new ContentPosition(position.Parent) : null;

				int index = collectionIndex.Value - 1;
				if (collectionIndex.Value > 0)
					position = new ContentPosition(parentCollection[index], true);
				else
				{
					position = parentCollection.GetNextParagraph() != null
						? new ContentPosition(parentCollection.GetNextParagraph(), true, true)
						: null;
				}
			}

			return this.PreservedBookmarks(position);
		}

		private ContentPosition GetPreviousContentPosition()
		{
			ContentPosition position = this.GetPreviousContentPosition(this.Parents, 0);
			position = position == null ? new ContentPosition(this.Parents, true) : position;

			return position;
		}

		/// <summary>
		/// Descends one level per index: for [2, 0, 5] it takes child 2 of Parents, child 0 of
		/// that, then offset 5, unless the range start has a char index. int.MaxValue, a missing
		/// collection or an out-of-range index yields ContentPosition(parent, true).
		/// </summary>
		private ContentPosition GetPreviousContentPosition(Element parent, int itemIndex)
		{
			if (itemIndex == this.contentIndices.Count - 1)
			{
				int i = this.contentIndices[itemIndex];
				if (this.range.Start.HasCharIndex)
					return new ContentPosition(parent, this.range.Start.CharIndex, true);

				return i == int.MaxValue ? new ContentPosition(parent, true) : new ContentPosition(parent, i);
			}

			ElementCollection parentCollection = parent.GetContent();
			int index = this.contentIndices[itemIndex];
			return (parentCollection == null || index >= parentCollection.Count)
				? new ContentPosition(parent, true)
				: this.GetPreviousContentPosition(parentCollection[index], itemIndex + 1);
		}

		private void PostProcess()
		{
			// No merge when the end has a char index, when outside reading mode both index lists
			// have one entry, or when a paragraph's first end index is not int.MaxValue.
			if (this.range.End.HasCharIndex || ((this.contentIndices.Count == 1 && this.endContentIndices.Count == 1 &&
				this.forReadingMode == false)) || (this.Parents.ElementType == ElementType.Paragraph && this.endContentIndices[0] != int.MaxValue))
			{
				return;
			}

			int index = this.contentIndices[0];

			Element element = this.Parents;
			if (element.ElementType == ElementType.Paragraph)
			{
				element = element.Parent;
				if (element == null)
					return;

				index = this.Parents.ParentCollection.IndexOf(this.Parents);
			}
			else if (this.ParentsIsNull())
				return;

			this.MergeElements(element, index);

			// For the document, the sections at index and index + 1 merge first, then, with three
			// or more indices, the paragraphs at contentIndices[1] inside the first section.
			if ((element is DocumentModel doc) && index < doc.Sections.Count)
				this.MergeElements(doc.Sections[index]);
		}

		private void MergeElements(Element element, int index)
		{
			ElementCollection parentCollection = element.GetContent();
			// index + 1 must exist: with 3 children, index 1 merges children 1 and 2, but index 2
			// returns.
			if (parentCollection == null || (index > parentCollection.Count - 2))
				return;

			this.GetToMerge(element, index, out Element x, out Element y);
			if ((x == null) || (y == null))
				return;

			ElementMerger.Merge(x, y);
		}

		private void MergeElements(Section section)
		{
			if (this.contentIndices.Count < 3)
				return;

			this.MergeElements(section, this.contentIndices[1]);
		}

		private void GetToMerge(Element parent, int index, out Element x, out Element y)
		{
			ElementCollection parentCollection = parent.GetContent();

			// An `as` cast gives null for an item of another type, so MergeElements then skips the
			// merge.
			switch (parent.ElementType)
			{
				case ElementType.Document:
					x = parentCollection[index] as Section;
					y = parentCollection[index + 1] as Section;
					break;
				case ElementType.Section:
				case ElementType.HeaderFooter:
				case ElementType.TableOfEntries:
				case ElementType.TableCell:
				case ElementType.TextBox:
					x = parentCollection[index] as Paragraph;
					y = parentCollection[index + 1] as Paragraph;
					break;
				default:
					x = null;
					y = null;
					break;
			}
		}

		private ContentPosition PreservedBookmarks(ContentPosition position)
		{
			if (this.bookmarks == null
				|| this.bookmarks.Count == 0
				|| position == null)
				return position;

			Dictionary<string, Element> bookmarksByName = new Dictionary<string, Element>();

			// A second sighting of a name removes it, so of Start "a", End "a", Start "b" only
			// Start "b" is kept.
			foreach (Element p in this.bookmarks)
			{
				string key = GetBookmarkName(p);

				if (!bookmarksByName.Remove(key))
					bookmarksByName.Add(key, p);
			}

			if (position.Parent is Paragraph)
			{
				foreach (BookmarkEnd p in bookmarksByName.Values.OfType<BookmarkEnd>())
					p.IsMisplaced = true;
			}

			foreach (Element preservedBookmark in bookmarksByName.Values)
			{
				if (preservedBookmark.ParentCollection != null)
					preservedBookmark.ParentCollection.Remove(preservedBookmark);

				position = position.InsertBefore(preservedBookmark);
				position = new ContentPosition(position.Parent, false);
			}

			return position;
		}

		private static string GetBookmarkName(Element element)
		{
			return (element as BookmarkStart)?.Name ?? ((BookmarkEnd)element).Name;
		}

		protected override void CollectBookmarks(Element element)
		{
			if (element is IContentElement comp)
			{
				// Only a container's first content collection is searched, before the element
				// itself is checked.
				foreach (Element child in comp.Content.First())
					CollectBookmarks(child);
			}

			if (element.ElementType != ElementType.BookmarkStart && element.ElementType != ElementType.BookmarkEnd)
				return;
			
			this.bookmarks = this.bookmarks ?? new List<Element>();

			if (!this.IsAncestorBookmark(element))
				this.bookmarks.Add(element);
		}

		private bool IsAncestorBookmark(Element element)
		{
			if (excludedBookmarks == null)
				return false;

			return excludedBookmarks.Item1 == element || excludedBookmarks.Item2 == element;
		}
	}
}
