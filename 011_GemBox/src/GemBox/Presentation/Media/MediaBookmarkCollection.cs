/*
 * Keeps a media object's bookmarks in a list sorted by time, with unique names. The time indexer
 * and both Add overloads use BinarySearch with a probe bookmark whose name is null, so they rely
 * on the list staying in the order MediaBookmark defines. ValidateItem always throws
 * NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GemBox.Presentation.Media
{
	public sealed class MediaBookmarkCollection : Collection<MediaBookmark>
	{
		internal MediaBookmarkCollection()
		{
		}

		/// <summary>
		/// The base InnerList is cast to List so that BinarySearch, RemoveAll and AddRange can be
		/// used.
		/// </summary>
		private List<MediaBookmark> List => (List<MediaBookmark>)this.InnerList;

		private protected override void ValidateItem(int index, MediaBookmark item, bool replace) => throw new NotSupportedException();

		public string? this[TimeOffset time]
		{
			get
			{
				// A negative index means no bookmark at this time, so null is returned.
				var index = this.List.BinarySearch(new MediaBookmark(null, time));
				if (index < 0)
					return null;

				return this.List[index].Name;
			}
		}

		public MediaBookmark Add(string name, TimeOffset time)
		{
			// If a bookmark at the same time exists return it.
			var index = this.List.BinarySearch(new MediaBookmark(null, time));
			MediaBookmark result;
			// A call at an existing time returns the existing bookmark only if the name matches; a
			// different name throws.
			if (index >= 0)
			{
				result = this.List[index];

				// The existing bookmark must have the same name.
				if (result.Name != name)
					throw new ArgumentException(LocalizedText.Get(-1326448237), LocalizedText.Get(-1326448178));

				return result;
			}

			// If same name exists throw an exception.
			if (this.Contains(name))
				throw new ArgumentException(LocalizedText.Get(-1326448139), LocalizedText.Get(-1326448601));

			// Add new and return it.
			result = new MediaBookmark(name, time);
			// BinarySearch returns the complement of the insertion point when there is no match,
			// so ~index keeps the list sorted. For example, with times 1 and 5, searching 3 yields
			// ~1 and the bookmark goes in at index 1.
			this.List.Insert(~index, result);

			return result;
		}

		public MediaBookmark Add(TimeOffset time)
		{
			// If a bookmark at the same time exists return it.
			var index = this.List.BinarySearch(new MediaBookmark(null, time));
			if (index >= 0)
				return this.List[index];

			// Find the first unused bookmark number.
			var bookmarkNumber = this.List.Count + 1;
			var name = LocalizedText.Get(-1326448598) + bookmarkNumber.ToString();
			while (this.Contains(name))
			{
				bookmarkNumber += 1;
				name = LocalizedText.Get(-1326448598) + bookmarkNumber.ToString();
			}

			// Create and return a new bookmark.
			var result = new MediaBookmark(name, time);
			this.List.Insert(~index, result);

			return result;
		}

		/// <summary>
		/// Every matching bookmark is removed; the result is true if at least one was.
		/// </summary>
		public bool Remove(string name) => this.List.RemoveAll(mediaBookmark => mediaBookmark.Name == name) > 0;

		public bool Remove(TimeOffset time) => this.List.RemoveAll(mediaBookmark => mediaBookmark.Time == time) > 0;

		/// <summary>
		/// A null name is never found.
		/// </summary>
		public bool Contains(string? name) => (name is not null) && this.List.Any(mediaBookmark => mediaBookmark.Name == name);

		internal MediaBookmarkCollection Clone()
		{
			var result = new MediaBookmarkCollection();
			// The items are copied into a new list in the same order, so adding or removing in the
			// clone leaves this collection unchanged.
			result.List.AddRange(this.List);

			return result;
		}

		public new int Count => base.Count;

		public new MediaBookmark this[int index] => base[index];

		public new void Insert(int index, MediaBookmark item) => base.Insert(index, item);

		public new void Add(MediaBookmark item) => base.Add(item);

		public new void RemoveAt(int index) => base.RemoveAt(index);

		public new bool Contains(MediaBookmark item) => base.Contains(item);

		public new int IndexOf(MediaBookmark item) => base.IndexOf(item);

		public new bool Remove(MediaBookmark item) => base.Remove(item);

		public new void Clear() => base.Clear();

		public new IEnumerator<MediaBookmark> GetEnumerator() => base.GetEnumerator();
	}
}
