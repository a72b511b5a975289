/*
 * Keeps a document's comments in insertion order in a list, with a dictionary indexing the same
 * comments by Id so lookups by Id need no scan. AddComment adds to both stores and renumbers an
 * incoming comment whose Id is already taken. Removing or clearing drops a comment from both
 * stores, then detaches its Start and End inlines from wherever they sit. The public
 * IList<Comment> Add, Insert and indexer setter throw NotSupportedException, so additions go
 * through AddComment.
 */
namespace GemBox.Document
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Linq;
	using System.Runtime.InteropServices;
	using System.Text;

	[DebuggerDisplay("Count = {" + nameof(Count) + "}"), DebuggerTypeProxy(typeof(GemBox.Collections.CollectionDebugView))]
	public sealed class CommentCollection : ElementCollection, IList<Comment>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly List<Comment> items = new List<Comment>();
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Dictionary<int, Comment> map = new Dictionary<int, Comment>();

		internal CommentCollection(Element owner) : base(owner) { }

		internal void AddComment(Comment item)
		{
			ArgumentValidator.CheckNonNull(item, ResourceStrings.GetString(-1865392708));
			// A repeated Id is replaced before the map insert, so the Dictionary.Add below cannot
			// throw for a duplicate key and the list and map stay one-to-one.
			if (map.ContainsKey(item.Id))
				item.Id = NextFreeId();

			items.Add(item);
			map.Add(item.Id, item);
		}

		protected override void RemoveAtCore(int index)
		{
			// The comment is read before it leaves the list because its Id and its inline links
			// are still needed afterwards.
			var comment = items[index];
			items.RemoveAt(index);
			map.Remove(comment.Id);
			RemoveCommentLinks(comment);
		}

		private static void RemoveCommentLinks(Comment comment)
		{
			// Start or End is set to null only when that inline was in a parent collection and got
			// removed; an inline with no parent collection stays referenced.
			if (RemoveCommentLink(comment.Start))
				comment.Start = null;
			if (RemoveCommentLink(comment.End))
				comment.End = null;
		}

		private static bool RemoveCommentLink(Inline inline)
		{
			if (inline != null && ElementHelper.GetParentCollection(inline) != null)
			{
				ElementHelper.RemoveFromParent(inline);
				return true;
			}
			return false;
		}

		public bool Remove(Comment item)
		{
			if (this.Contains(item))
			{
				this.RemoveAt(this.IndexOf(item));
				return true;
			}
			return false;
		}

		protected override void ClearCore()
		{
			// The snapshot is taken first because the list is emptied below, yet each comment's
			// links must still be detached afterwards.
			var comments = new Comment[Count];
			CopyTo(comments, 0);

			items.Clear();
			map.Clear();

			foreach (var comment in comments)
				RemoveCommentLinks(comment);
		}

		[ComVisible(false)]
		public new Comment this[int index] => items[index];
		public int IndexOf(Comment item)
		{
			if (!Contains(item))
				return -1;
			return items.IndexOf(item);
		}

		public bool Contains(Comment item)
		{
			return item != null && items.Contains(item);
		}

		private protected override void CopyToCore(Array array, int arrayIndex) => ((ICollection) items).CopyTo(array, arrayIndex);
		public void CopyTo(Comment[] array, int arrayIndex)
		{
			items.CopyTo(array, arrayIndex);
		}

		protected override int CountCore => items.Count;
		protected override void InsertCore(int index, Element item) => InsertAt(index, item);
		private protected override bool IsElementSupported(Element item) => Contains(item as Comment);
		protected override int IndexOfCore(Element item) => base.IndexOf(item);
		protected override Element GetCore(int index) => this[index];
		protected override void SetCore(int index, Element value) => throw new NotSupportedException(ResourceStrings.GetString(-1865329370));

		/// <summary>
		/// Walks the typed enumerator and yields each comment as an Element for the base
		/// collection.
		/// </summary>
		protected override IEnumerator<Element> GetEnumeratorCore()
		{
			foreach (var comment in this)
				yield return comment;
		}
		public new IEnumerator<Comment> GetEnumerator() => items.GetEnumerator();
		bool ICollection<Comment>.IsReadOnly => false;
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
		void IList<Comment>.Insert(int index, Comment item) => throw new NotSupportedException(ResourceStrings.GetString(-1865329370));
		Comment IList<Comment>.this[int index]
		{
			get => this[index];
			set => throw new NotSupportedException(ResourceStrings.GetString(-1865329370));
		}

		void ICollection<Comment>.Add(Comment item) => throw new NotSupportedException(ResourceStrings.GetString(-1865329370));

		internal Comment FindById(int id)
		{
			if (!map.TryGetValue(id, out var comment))
				return null;
			return comment;
		}

		internal int NextFreeId()
		{
			// Worked case: if the last comment passes IsNew with Id 5 and Ids 5 and 6 are taken,
			// the loop returns 7. Otherwise the search starts at 0 and returns the first free Id
			// counting up from there.
			if (items.Count == 0)
				return 1;
			var lastItem = items[items.Count - 1];
			int id = lastItem.IsNew() ? lastItem.Id : 0;
			while (map.ContainsKey(id))
				id++;
			return id;
		}
	}
}
