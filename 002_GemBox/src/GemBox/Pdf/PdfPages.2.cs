using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Objects.Internal;

namespace GemBox.Pdf
{
	/// <summary>
	/// Represents a set of <see cref="PdfPage">PDF pages</see>.
	/// </summary>
	[DebuggerDisplay("Count = {" + nameof(Count) + "}")]
	public sealed partial class PdfPages : PdfPageObject, IList<PdfPage>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfKeyMetadata SchemaKidsValue =
			new PdfKeyMetadata(StringTable.Get(976853459), PdfObjectKind.Array, 84, PdfVersion.PDF_1_0, PdfKeyRequirement.Required, null);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfKeyMetadata SchemaCountValue =
			new PdfKeyMetadata(StringTable.Get(976878063), PdfObjectKind.Number, 84, PdfVersion.PDF_1_0, PdfKeyRequirement.Required, null);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfPageObjectCollection kids;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PageIndexCache pageIndexCache;

		/// <summary>
		/// Registering the factory lets dictionaries of this type be wrapped as PdfPages objects
		/// when the collection reads them.
		/// </summary>
		static PdfPages() =>
			PdfBasicCollection.RegisterType(ObjectFactory.Create<PdfPages>(dictionary => new PdfPages(dictionary)));

		private PdfPages(PdfDictionary dictionary) : base(dictionary)
		{
		}

		internal static new PdfPages Create()
		{
			var result = new PdfPages(PdfDictionary.Create());
			result.InitializeSubtypeAndDictionaryValues();
			return result;
		}

		internal override void InitializeSubtypeAndDictionaryValues()
		{
			Subtype = PdfPageSubtype.Pages;
			InitializeKidsValue(PdfArray.Create());
			InitializeCount(0);
		}

		internal override PdfPageObject CreateClone()
		{
			return Create();
		}

		internal override void CloneDictionaryValues(PdfPageObject source)
		{
			base.CloneDictionaryValues(source);
			// Count starts at zero here; the kids are filled in afterwards as
			// clones are inserted, and each insert raises Count through ChangeMultipleCount.
			InitializeCount(0);
		}

		internal override PdfPageSubtype Subtype
		{
			get => this.GetPdfPageSubtype(assumeImplicitPage: true, implicitPageSubtype: PdfPageSubtype.Pages);
			set => this.SetPdfPageSubtype(value, assumeImplicitPage: true, implicitPageSubtype: PdfPageSubtype.Pages);
		}

		internal override int PageCount => Count;

		internal PdfArray KidsValue => (PdfArray)Entries.GetValue(SchemaKidsValue);

		private void InitializeKidsValue(PdfArray kidsValue)
		{
			Entries.SetValue(SchemaKidsValue, kidsValue);
		}

		/// <summary>
		/// Gets the kids of this <see cref="PdfPages">PDF pages</see> set.
		/// </summary>
		/// <returns>
		/// The kids of this <see cref="PdfPages">PDF pages</see> set.
		/// </returns>
		public PdfPageObjectCollection Kids
		{
			get
			{
				if (kids == null)
				{
					kids = new PdfPageObjectCollection(this);
				}

				return kids;
			}
		}

		private void InitializeCount(int count)
		{
			// Count is stored as a PDF integer and must never go negative; a decrement larger than
			// the stored count fails here rather than writing an invalid value.
			if (count < 0)
				throw new ArgumentOutOfRangeException(nameof(count), count, (string)$"{nameof(Count)} cannot be negative.");

			Entries.SetValue(SchemaCountValue, PdfInteger.Create(count));
		}

		internal void ChangeMultipleCount(int countIncrement)
		{
			// Walks from this set up through every ancestor, so a page added or removed deep in
			// the tree changes the Count of each enclosing set by the same amount. For example,
			// adding 3 pages to a set nested two levels deep raises three Count values by 3.
			for (var p = this; p != null; p = p.Parent)
			{
				p.InitializeCount(p.Count + countIncrement);
			}
		}

		/// <summary>
		/// Gets or sets the specified <see cref="PdfPage">PDF page</see>.
		/// </summary>
		/// <param name="index">
		/// The zero-based index of the <see cref="PdfPage">PDF page</see> to get or set.
		/// <A NAME="Param_index"></A></param>
		/// <returns>
		/// The specified <see cref="PdfPage">PDF page</see>.
		/// </returns>
		/// <exception cref="ArgumentOutOfRangeException">
		/// <paramref name="index"/> is not a valid index in the set.
		/// </exception>
		public PdfPage this[int index]
		{
			get
			{
				if (index < 0 || index >= Count)
					throw new ArgumentOutOfRangeException(nameof(index), index, (string)$"{nameof(index)} must be between 0 and {Count - 1}.");

				return GetAt(index);
			}
			set
			{
				if (index < 0 || index >= Count)
					throw new ArgumentOutOfRangeException(nameof(index), index, (string)$"{nameof(index)} must be between 0 and {Count - 1}.");

				SetAt(index, value);
			}
		}

		#region IList<PdfPage>

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		bool ICollection<PdfPage>.IsReadOnly => Kids.IsCollectionReadOnly();
		void ICollection<PdfPage>.Add(PdfPage item) => AddPage(item);
		void IList<PdfPage>.Insert(int index, PdfPage item) => InsertPage(index, item);

		#endregion

		#region Page manipulation methods

		/// <summary>
		/// Adds a new blank <see cref="PdfPage">PDF page</see> at the end of set.
		/// </summary>
		/// <returns>
		/// The new <see cref="PdfPage">PDF page</see>.
		/// </returns>
		public PdfPage Add() => Insert(Count);

		internal void AddPage(PdfPage page) => InsertPage(Count, page);

		/// <summary>
		/// Inserts a new blank <see cref="PdfPage">PDF page</see> into the set at the specified index.
		/// </summary>
		/// <param name="index">
		/// The zero-based index at which to insert the new <see cref="PdfPage">PDF page</see>.
		/// <A HREF="#Param_index"><PARAM_REF>index</PARAM_REF></A></param>
		/// <returns>
		/// The new <see cref="PdfPage">PDF page</see>.
		/// </returns>
		/// <exception cref="ArgumentOutOfRangeException">
		/// <paramref name="index"/> is not a valid index in the set.
		/// </exception>
		public PdfPage Insert(int index)
		{
			if (index < 0 || index > Count)
				throw new ArgumentOutOfRangeException(nameof(index), index, (string)$"{nameof(index)} must be between 0 and {Count}.");

			var newPage = PdfPage.Create();
			InsertInternal(index, newPage);
			return newPage;
		}

		internal void InsertPage(int index, PdfPage item)
		{
			if (index < 0 || index > Count)
				throw new ArgumentOutOfRangeException(nameof(index), index, (string)$"{nameof(index)} must be between 0 and {Count}.");
			ArgumentHelpers.ThrowIfNull(item, nameof(item));

			InsertInternal(index, item);
		}

		/// <summary>
		/// Adds a clone of the specified <see cref="PdfPage">PDF page</see> at the end of set.<br/>
		/// Fields and annotations can only be cloned to page other than the originating page.
		/// </summary>
		/// <param name="source">
		/// The source <see cref="PdfPage">PDF page</see>.
		/// </param>
		/// <returns>
		/// The clone of the source <see cref="PdfPage">PDF page</see>.
		/// </returns>
		public PdfPage AddClone(PdfPage source) => InsertClone(Count, source);

		/// <summary>
		/// Adds a clone of all pages in the specified <see cref="PdfPages">PDF pages</see> set at the end of set.<br/>
		/// Fields and annotations can only be cloned to page other than the originating page.
		/// </summary>
		/// <param name="source">
		/// The source <see cref="PdfPages">PDF pages</see>.
		/// </param>
		/// <returns>
		/// The new <see cref="PdfPages">PDF pages</see>, which is the clone of the source <see cref="PdfPages">PDF pages</see>.
		/// </returns>
		public PdfPages AddClone(PdfPages source)
			=> (PdfPages)Kids.AddClone(source);

		/// <summary>
		/// Inserts a clone of the specified <see cref="PdfPage">PDF page</see> into the set at the specified index.<br/>
		/// Fields and annotations can only be cloned to page other than the originating page.
		/// </summary>
		/// <param name="index">
		/// The zero-based index at which to insert the <see cref="PdfPage">PDF page</see> clone.
		/// <A HREF="#Param_index"><PARAM_REF>index</PARAM_REF></A></param>
		/// <param name="source">
		/// The source <see cref="PdfPage">PDF page</see>.
		/// </param>
		/// <returns>
		/// The clone of the source <see cref="PdfPage">PDF page</see>.
		/// </returns>
		/// <exception cref="ArgumentOutOfRangeException">
		/// <paramref name="index"/> is not a valid index in the set.
		/// </exception>
		public PdfPage InsertClone(int index, PdfPage source)
		{
			FindKidsAndIndex(index, out var kids, out var kidsIndex);

			return (PdfPage)kids.InsertClone(kidsIndex, source);
		}

		/// <summary>
		/// Inserts a clone of all pages in the specified <see cref="PdfPages">PDF pages</see> set at the specified index.<br/>
		/// Fields and annotations can only be cloned to page other than the originating page.
		/// </summary>
		/// <param name="index">
		/// The zero-based index at which to insert the new <see cref="PdfPages">PDF pages</see>.
		/// <A HREF="#Param_index"><PARAM_REF>index</PARAM_REF></A></param>
		/// <param name="source">
		/// The source <see cref="PdfPages">PDF pages</see>.
		/// </param>
		/// <returns>
		/// The new <see cref="PdfPages">PDF pages</see>, which is the clone of the source <see cref="PdfPages">PDF pages</see>.
		/// </returns>
		/// <exception cref="ArgumentOutOfRangeException">
		/// <paramref name="index"/> is not a valid index in the set.
		/// </exception>
		public PdfPages InsertClone(int index, PdfPages source)
		{
			FindKidsAndIndex(index, out var kids, out var kidsIndex);

			return (PdfPages)kids.InsertClone(kidsIndex, source);
		}

		/// <summary>
		/// Removes the specified <see cref="PdfPage">PDF page</see>.
		/// </summary>
		/// <param name="item">
		/// The <see cref="PdfPage">PDF page</see> to remove.
		/// </param>
		/// <returns>
		/// <strong>true</strong> if the specified <see cref="PdfPage">PDF page</see> was found and removed;
		/// otherwise, <strong>false</strong>.
		/// </returns>
		public bool Remove(PdfPage item)
		{
			ArgumentHelpers.ThrowIfNull(item, nameof(item));

			var index = IndexOfPageInternal(item);
			if (index >= 0)
			{
				RemoveAtInternal(index);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Removes the <see cref="PdfPage">PDF page</see> at the specified index.
		/// </summary>
		/// <param name="index">
		/// The zero-based index of the <see cref="PdfPage">PDF page</see> to remove.
		/// <A HREF="#Param_index"><PARAM_REF>index</PARAM_REF></A></param>
		/// <exception cref="ArgumentOutOfRangeException">
		/// <paramref name="index"/> is not a valid index in the set.
		/// </exception>
		public void RemoveAt(int index)
		{
			if (index < 0 || index >= Count)
				throw new ArgumentOutOfRangeException(nameof(index), index, (string)$"{nameof(index)} must be between 0 and {Count - 1}.");

			RemoveAtInternal(index);
		}

		/// <summary>
		/// Removes all <see cref="PdfPage">PDF pages</see> from the set.
		/// </summary>
		public void Clear() => ClearInternal();

		/// <summary>
		/// Returns the zero-based index of the first occurrence of a <see cref="PdfPage">PDF page</see> in the set or in any of its subsets.
		/// </summary>
		/// <param name="item">
		/// The <see cref="PdfPage">PDF page</see> to locate in the set or in any of its subsets.
		/// </param>
		/// <returns>
		/// The zero-based index of the first occurrence of the specified <see cref="PdfPage">PDF page</see> in the set or in any of its subsets.
		/// If the <see cref="PdfPage">PDF page</see> is not found, the return value is -1.
		/// </returns>
		public int IndexOf(PdfPage item)
		{
			ArgumentHelpers.ThrowIfNull(item, nameof(item));

			return IndexOfPageInternal(item);
		}

		/// <summary>
		/// Determines whether the set or any of its subsets contains a specific <see cref="PdfPage">PDF page</see>.
		/// </summary>
		/// <param name="item">
		/// The <see cref="PdfPage">PDF page</see> to locate in the set or in any of its subsets.
		/// </param>
		/// <returns>
		/// <strong>true</strong> if the set or any of its subsets contains the specified <see cref="PdfPage">PDF page</see>;
		/// otherwise, <strong>false</strong>.
		/// </returns>
		public bool Contains(PdfPage item)
		{
			ArgumentHelpers.ThrowIfNull(item, nameof(item));

			// A page with no parent cannot be in any tree, so the full walk is skipped.
			if (item.Parent == null)
			{
				return false;
			}

			return IndexOf(item) >= 0;
		}

		/// <summary>
		/// Copies the <see cref="PdfPage">PDF pages</see> from the set and from all its subsets
		/// into an <see cref="Array">array</see>, starting at the given index.
		/// </summary>
		/// <param name="array">
		/// The destination <see cref="Array">array</see>.
		/// </param>
		/// <param name="arrayIndex">
		/// The zero-based the starting index in the destination <see cref="Array">array</see> at which copying begins.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="array"/> is <strong>null</strong>.
		/// </exception>
		/// <exception cref="ArgumentOutOfRangeException">
		/// <paramref name="arrayIndex"/> is outside the bounds of the destination <see cref="Array">array</see>.
		/// </exception>
		public void CopyTo(PdfPage[] array, int arrayIndex)
		{
			PdfCollection.ValidateCopyToParameters(array, arrayIndex, Count);

			// The enumeration is depth-first across subsets, so the array receives pages in
			// document order. ValidateCopyToParameters has already checked that Count entries fit.
			foreach (var page in this)
			{
				array[arrayIndex++] = page;
			}
		}

		/// <summary>
		/// Moves the <see cref="PdfPage">PDF page</see> at the specified index to a new index.
		/// </summary>
		/// <param name="oldIndex">
		/// The zero-based index of the <see cref="PdfPage">PDF page</see> to move.
		/// </param>
		/// <param name="newIndex">
		/// The zero-based index to which the <see cref="PdfPage">PDF page</see> is moved.
		/// </param>
		/// <exception cref="ArgumentOutOfRangeException">
		/// <paramref name="oldIndex"/> or <paramref name="newIndex"/> is not a valid index in the set.
		/// </exception>
		public void Move(int oldIndex, int newIndex)
		{
			if (oldIndex < 0 || oldIndex >= Count)
				throw new ArgumentOutOfRangeException(nameof(oldIndex), oldIndex, (string)$"{nameof(oldIndex)} must be between 0 and {Count - 1}.");
			if (newIndex < 0 || newIndex > Count)
				throw new ArgumentOutOfRangeException(nameof(newIndex), newIndex, (string)$"{nameof(newIndex)} must be between 0 and {Count}.");

			// The page is fetched before removal because the remove step detaches it. Removing
			// first also means newIndex counts positions after the page has been taken out.
			var page = GetAt(oldIndex);
			RemoveAtInternal(oldIndex);
			InsertInternal(newIndex, page);
		}

		private PdfPage GetAt(int index)
		{
			var kids = Kids;
			// Fast path: when this set holds as many direct kids as pages, every kid must be a
			// page, so the page index equals the kid index. The cache check must also agree before
			// the kids are indexed and cast.
			if (kids.Count == Count && pageIndexCache.IsFlat(kids))
			{
				return (PdfPage)kids[index];
			}

			// Otherwise the tree is walked in document order, using each nested set's Count to
			// skip whole subtrees without visiting their pages.
			var offset = 0;
			foreach (var kid in kids)
			{
				if (kid is PdfPages pages)
				{
					if (index < offset + pages.Count)
					{
						return pages.GetAt(index - offset);
					}

					offset += pages.Count;
				}
				else if (kid is PdfPage page)
				{
					if (index == offset)
					{
						return page;
					}

					offset++;
				}
			}

			// Reached only when the Count values disagree with the actual tree; callers check the
			// index against Count first.
			return null;
		}

		private void SetAt(int index, PdfPage page)
		{
			var oldPage = GetAt(index);
			// The page is replaced inside whichever set directly holds it, so page counts of any
			// nested sets stay unchanged.
			var kids = oldPage.Parent.Kids;
			var kidsIndex = kids.IndexOf(oldPage);
			kids[kidsIndex] = page;
		}

		private void InsertInternal(int index, PdfPage page)
		{
			FindKidsAndIndex(index, out var kids, out var kidsIndex);
			kids.Insert(kidsIndex, page);
		}

		/// <summary>
		/// Finds the collection and the position within it for a flat page index. When the index
		/// falls on a kid boundary, it is placed in this level's kids rather than at the end of the
		/// preceding nested set.
		/// </summary>
		private void FindKidsAndIndex(int index, out PdfPageObjectCollection kids, out int kidsIndex)
		{
			var offset = 0;
			kidsIndex = 0;
			while (kidsIndex < Kids.Count)
			{
				var kid = Kids[kidsIndex];
				// Inserting before the current kid at this level. Index 0 always resolves to
				// position 0 of the top-level kids.
				if (index <= offset)
				{
					kids = Kids;
					return;
				}

				// The index falls strictly inside a nested set; the kid must be a pages set here,
				// because a single page has PageCount 1 and no interior.
				if (index > offset && index < offset + kid.PageCount)
				{
					((PdfPages)kid).FindKidsAndIndex(index - offset, out kids, out kidsIndex);
					return;
				}

				offset += kid.PageCount;
				kidsIndex++;
			}

			// Past every kid, which means appending at the end of this level with kidsIndex equal
			// to Kids.Count.
			kids = Kids;
		}

		private void RemoveAtInternal(int index)
		{
			// Removal goes through the page's direct parent. That parent may be a nested set
			// rather than this one.
			var page = GetAt(index);
			var parent = page.Parent;
			parent.Kids.Remove(page);
			// Pruning runs upward so that no empty intermediate page sets are left behind.
			parent.RemoveIfEmpty();
		}

		private void RemoveIfEmpty()
		{
			// The root has no parent and is kept even when empty.
			if (Kids.Count == 0 && Parent != null)
			{
				var parent = Parent;
				parent.Kids.Remove(this);
				parent.RemoveIfEmpty();
			}
		}

		private void ClearInternal()
		{
			Kids.Clear();
		}

		private int IndexOfPageInternal(PdfPage item)
		{
			var index = 0;
			// This is a linear walk in document order. The first match wins, and a page that is
			// not in the tree yields -1.
			foreach (var page in this)
			{
				if (page == item)
				{
					return index;
				}

				index++;
			}

			return -1;
		}

		#endregion

		#region IEnumerable

		/// <summary>
		/// Returns the enumerator that iterates through the <see cref="PdfPage">PDF pages</see> in the set and in all its subsets.
		/// </summary>
		/// <returns>
		/// The enumerator that iterates through the <see cref="PdfPage">PDF pages</see> in the set and in all its subsets.
		/// </returns>
		public Enumerator GetEnumerator()
		{
			return new Enumerator(this);
		}

		IEnumerator<PdfPage> IEnumerable<PdfPage>.GetEnumerator() => GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

		/// <summary>
		/// Provides enumeration over the nested <see cref="PdfPage">PDF pages</see> in <see cref="PdfPages">PDF pages</see>.
		/// </summary>
		public struct Enumerator : IEnumerator<PdfPage>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private readonly PdfPages items;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private EnumeratorContext context;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private PdfPage current;

			internal Enumerator(PdfPages items)
			{
				this.items = items;
				context = new EnumeratorContext(null, items.Kids.GetEnumerator());
				current = null;
			}

			/// <summary>
			/// Gets the current <see cref="PdfPage">PDF page</see> in the enumeration.
			/// </summary>
			/// <returns>
			/// The current <see cref="PdfPage">PDF page</see>.
			/// </returns>
			public PdfPage Current => current;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			object IEnumerator.Current => current;

			/// <summary>
			/// Moves to the next <see cref="PdfPage">PDF page</see> in the enumeration.
			/// </summary>
			/// <returns>
			/// <strong>true</strong> if the enumerator was successfully advanced to the next element;
			/// <strong>false</strong> if the enumerator has passed the end of the collection.
			/// </returns>
			public bool MoveNext()
			{
				while (true)
				{
					// Each context enumerates one kids collection. Entering a subset pushes a
					// context linked to its parent, and exhausting it pops back to continue with
					// the next sibling.
					if (context.pageEnumerator.MoveNext())
					{
						var obj = context.pageEnumerator.Current;

						if (obj is PdfPage page)
						{
							current = page;
							return true;
						}
						else if (obj is PdfPages subpages)
						{
							context = new EnumeratorContext(context, subpages.Kids.GetEnumerator());
						}

						// A subset contributes no item itself; the loop continues into its first
						// kid.
						continue;
					}

					if (context.parentContext != null)
					{
						context = context.parentContext;
						continue;
					}

					break;
				}

				// Current is reset to null once enumeration finishes.
				current = null;
				return false;
			}

			void IEnumerator.Reset()
			{
				context = new EnumeratorContext(null, items.Kids.GetEnumerator());
				current = null;
			}

			/// <summary>
			/// Releases resources used by the enumerator.
			/// </summary>
			public void Dispose()
			{
			}

			internal sealed class EnumeratorContext
			{
				internal readonly EnumeratorContext parentContext;
				internal PdfCollection<PdfPageObject>.Enumerator pageEnumerator;

				internal EnumeratorContext(EnumeratorContext parentContext, PdfCollection<PdfPageObject>.Enumerator pageEnumerator)
				{
					this.parentContext = parentContext;
					this.pageEnumerator = pageEnumerator;
				}
			}
		}

		#endregion

		private partial struct PageIndexCache
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private int version;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private bool? isFlat;
		}
	}
}
