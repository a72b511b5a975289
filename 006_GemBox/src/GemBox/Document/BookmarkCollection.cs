/*
 * Keeps the document's bookmarks in an ordered list and in a name index that ignores case, and
 * exposes them as a list that callers can read, remove from or clear but not add to or replace.
 * Internal code registers bookmarks through AddBookmark. Removal takes a bookmark out of both
 * stores and then detaches its start and end inlines from their parents. Membership checks use
 * only the name index.
 */
namespace GemBox.Document
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Runtime.InteropServices;
	
	using GemBox.Collections;
	using GemBox.Document.Infrastructure;

	/// <summary>
	/// Specifies a collection of bookmarks.
	/// </summary>
	[DebuggerDisplay("Count = {Count}")]
	[DebuggerTypeProxy(typeof(CollectionDebugView))]
	public sealed class BookmarkCollection : IList<Bookmark>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly IList<Bookmark> bookmarks = new List<Bookmark>();
		/// <summary>
		/// Names compare ordinally without regard to case, so "Intro" and "INTRO" share one key.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly Dictionary<string, Bookmark> bookmarksByName = new Dictionary<string, Bookmark>(StringComparer.OrdinalIgnoreCase);

		// Internal ctor to allow only GemBox.Document to create it.
		internal BookmarkCollection()
		{
		}

		internal void AddBookmark(Bookmark item)
		{
			ArgumentValidator.CheckIsNonNullElement(item, nameof(item));

			this.bookmarks.Add(item);
			// The indexer assignment means a second bookmark with a name already in use replaces
			// the earlier index entry instead of throwing, while both stay in the list.
			this.bookmarksByName[item.Name] = item;
		}

		public void RemoveAt(int index)
		{
			// The item is read before removal so its name and inlines are still at hand
			// afterwards.
			var item = this.bookmarks[index];

			this.bookmarks.RemoveAt(index);
			this.bookmarksByName.Remove(item.Name);

			RemoveBookmarkInlines(item);
		}

		static void RemoveBookmarkInlines(Bookmark item)
		{
			// Start or End is set to null only when its inline was attached to a parent and was
			// removed; a null or detached inline is left unchanged.
			if (RemoveBookmarkInline(item.Start))
				item.Start = null;
			if (RemoveBookmarkInline(item.End))
				item.End = null;
		}

		static bool RemoveBookmarkInline(Inline inline)
		{
			if (inline != null && ElementOperations.GetParentCollection(inline) != null)
			{
				ElementOperations.RemoveFromParent(inline);
				return true;
			}
			return false;
		}

		public bool Remove(Bookmark item)
		{
			var index = this.IndexOf(item);
			if (index >= 0)
			{
				this.RemoveAt(index);
				return true;
			}
			return false;
		}

		public void Clear()
		{
			// The snapshot is taken before both stores are emptied, so inline removal still
			// reaches every former item.
			var copy = new Bookmark[this.Count];
			this.CopyTo(copy, 0);

			this.bookmarks.Clear();
			this.bookmarksByName.Clear();

			foreach (var item in copy)
				RemoveBookmarkInlines(item);
		}

		/// <summary>
		/// Gets the <see cref="Bookmark"/> at the specified index.
		/// </summary>
		/// <param name="index">Zero-based index of the entry to get.</param>
		[ComVisible(false)]
		public Bookmark this[int index] => this.bookmarks[index];

		bool ICollection<Bookmark>.IsReadOnly => false;

		/// <summary>
		/// Gets the <see cref="Bookmark"/> with a given <paramref name="name"/>.
		/// </summary>
		/// <param name="name">The name of the bookmark.</param>
		[ComVisible(true)]
		public Bookmark this[string name]
		{
			get
			{
				if (name == null)
					return null;

				// A missing name leaves bookmark at its default of null, so the lookup never
				// throws.
				this.bookmarksByName.TryGetValue(name, out var bookmark);

				return bookmark;
			}
		}

		public int IndexOf(Bookmark item)
		{
			// Checking Contains first makes a null item return -1 without a list scan.
			if (!this.Contains(item))
				return -1;

			return this.bookmarks.IndexOf(item);
		}

		public bool Contains(Bookmark item)
		{
			return item != null && this.bookmarksByName.ContainsKey(item.Name);
		}

		public void CopyTo(Bookmark[] array, int arrayIndex)
		{
			this.bookmarks.CopyTo(array, arrayIndex);
		}

		public int Count => this.bookmarks.Count;

		public IEnumerator<Bookmark> GetEnumerator() => this.bookmarks.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();

		void IList<Bookmark>.Insert(int index, Bookmark item)
		{
			// Adding, inserting and replacing are blocked here; new entries come only through
			// AddBookmark.
			throw new NotSupportedException(Constants.BookmarkOperation_BookmarkCollectionCannotBeNodified);
		}

		Bookmark IList<Bookmark>.this[int index]
		{
			get => this[index];
			set => throw new NotSupportedException(Constants.BookmarkOperation_BookmarkCollectionCannotBeNodified);
		}

		void ICollection<Bookmark>.Add(Bookmark item)
		{
			throw new NotSupportedException(Constants.BookmarkOperation_BookmarkCollectionCannotBeNodified);
		}
	}
}
