/*
 * Keeps one outline level as a doubly linked list. The level's dictionary holds First and Last
 * entries, each outline links to its neighbours through Previous and Next, and the index-based
 * members of the PdfCollection<PdfOutline> base walk the chain from First. The item count is
 * cached lazily in count, and version is bumped on every change so the nested Enumerator can
 * detect edits made during iteration. Every insert or removal also adjusts the Count entry, and
 * for a child list whose Count is not negative the change is passed up through the owning
 * outline's collection. Emptying a top-level list sets the provider's dictionary to null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf
{
	/// <summary>
	/// Represents a collection of bookmarks in a PDF document outline.
	/// </summary>
	[ComVisible(false)]
	internal sealed class PdfOutlineCollection : PdfCollection<PdfOutline>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo FirstEntryInfo = new PdfDictionaryEntryInfo("First", PdfValueTypes.Dictionary, 376, PdfVersion.PDF_1_0, PdfValueOptions.Indirect, null);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo LastEntryInfo = new PdfDictionaryEntryInfo("Last", PdfValueTypes.Dictionary, 376, PdfVersion.PDF_1_0, PdfValueOptions.Indirect, null);

		/// <summary>
		/// Count is optional; the VisibleCount setter removes the entry when the value becomes 0.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo CountEntryInfo = new PdfDictionaryEntryInfo("Count", PdfValueTypes.Number, 376, PdfVersion.PDF_1_0, PdfValueOptions.Optional, null);


		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly IPdfDictionaryProvider dictionaryProvider;

		/// <summary>
		/// Null until CountInternal first walks the list; after that UpdateCount keeps it in step,
		/// and ClearOutlines resets it to 0.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int? count;

				/// <summary>
				/// Incremented by each mutation; enumerators compare it with the value they
				/// captured when created.
				/// </summary>
				[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int version;

		#region Constructors

		/// <summary>
		/// Only this constructor calls AttachProviderDictionary; the dictionary-based constructor
		/// below just passes its argument to PdfDictionaryProvider.Create.
		/// </summary>
		internal PdfOutlineCollection(IPdfDictionaryProvider dictionaryProvider)
			: base(null)
		{
			this.dictionaryProvider = dictionaryProvider;
			this.AttachProviderDictionary(this.dictionaryProvider.Dictionary);
		}
		internal PdfOutlineCollection(PdfDictionary dictionary)
			: base(null)
		{
			dictionaryProvider = PdfDictionaryProvider.Create(dictionary);
		}

		#endregion

		#region Internal properties

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal override IPdfDictionaryProvider DictionaryProvider
		{
			get { return dictionaryProvider; }
		}

		/// <summary>
		/// Source and Dictionary return the same dictionary, and Parent and IsDescendant check what
		/// object it is attached to.
		/// </summary>
		internal override PdfBasicCollection Source
		{
			get { return dictionaryProvider.Dictionary; }
		}

		internal override PdfDictionary Dictionary
		{
			get { return dictionaryProvider.Dictionary; }
		}

		internal override PdfObjectType Type
		{
			get { return this.GetTypeValue(false, PdfObjectType.Outlines); }
			set { this.SetTypeValue(value, false, PdfObjectType.Outlines); }
		}

		/// <summary>
		/// Walks First→Next once and caches the total, so three linked outlines leave count at 3;
		/// later calls return the cache.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int CountInternal
		{
			get
			{
				if (count == null)
				{
					count = 0;
					for (var outline = First; outline != null; outline = outline.Next)
						count++;
				}
				return (int)count;
			}
		}

		/// <summary>
		/// Reads the Count entry, treating a missing entry as 0, and setting 0 removes it.
		/// UpdateVisibleCount treats a negative value as a closed child list.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal int VisibleCount
		{
			get { return Dictionary?.GetValue<PdfInteger>(CountEntryInfo)?.Value ?? 0; }
			set { SetDictionaryEntry(CountEntryInfo, value != 0 ? PdfInteger.Create(value) : null); }
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Gets the top-level outline whose text is displayed in the outline panel when the document first appears in the viewer.
		/// </summary>
		/// <returns>The first outline in the collection, or <see langword="null"/> if the collection is empty.</returns>
		public PdfOutline First
		{
			get
			{
				return Dictionary?.GetValue<PdfDictionary>(FirstEntryInfo)?.GetOrCreateAttachedObject<PdfOutline>();
			}
			private set
			{
				SetDictionaryEntry(FirstEntryInfo, value?.Dictionary);
			}
		}

		/// <summary>
		/// Gets the last top-level outline in the collection.
		/// </summary>
		/// <returns>The last outline in the collection, or <see langword="null"/> if the collection is empty.</returns>
		public PdfOutline Last
		{
			get
			{
				var dictionary = Dictionary;
				var result = dictionary?.GetValue<PdfDictionary>(LastEntryInfo)?.GetOrCreateAttachedObject<PdfOutline>();
				// For a top-level list only: when the outline stored under Last does not report
				// this dictionary as its parent, the tail is found again by following Next from
				// First. It is then written back to the Last entry inside the dictionary's
				// SetTemporaryTransparent scope.
				if (result != null && Parent == null && !ReferenceEquals(result.ParentDictionary, dictionary))
				{
					var previousResult = First;
					var other = previousResult.Next;
					while (other != null)
					{
						previousResult = other;
						other = previousResult.Next;
					}
					result = previousResult;
					using (dictionary.SetTemporaryTransparent())
						Last = result;
				}
				return result;
			}
			private set
			{
				SetDictionaryEntry(LastEntryInfo, value?.Dictionary);
			}
		}

		/// <summary>
		/// Non-null when this list's dictionary is attached to an outline, meaning this is that
		/// outline's child list.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfOutline Parent
		{
			get { return Source?.AttachedObject as PdfOutline; }
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool IsDescendant
		{
			get { return Source?.AttachedObject is PdfOutline; }
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// A child list writes the entry straight into its outline's dictionary; a top-level list
		/// goes through the provider instead.
		/// </summary>
		private void SetDictionaryEntry(PdfDictionaryEntryInfo entryInfo, PdfBasicObject value)
		{
			if (IsDescendant)
				Dictionary[entryInfo] = value;
			else
				this.SetProviderDictionaryEntry(entryInfo, value);
		}

		#endregion

		#region Private Methods - PdfCollection<PdfOutline> members

		/// <summary>
		/// Items are reached through the First/Next chain rather than converted from stored values,
		/// so both conversions throw.
		/// </summary>
		private protected override PdfOutline ConvertItem(PdfBasicObject value)
		{
			throw new NotSupportedException();
		}

		private protected override PdfBasicObject ConvertBackItem(PdfOutline item)
		{
			throw new NotSupportedException();
		}

		private protected override int ItemCount
		{
			get { return CountInternal; }
		}

		private protected override int ItemsVersion
		{
			get { return version; }
		}

		/// <summary>
		/// Linear walk from First. For A, B, C and index 2, i reaches 2 at C. The range check above
		/// means the final null is reached only if the links and the cached count disagree.
		/// </summary>
		private protected override PdfOutline GetItem(int index)
		{
			if (index < 0 || index >= CountInternal)
				throw new ArgumentOutOfRangeException("index", index, Messages.ArgumentOutOfRange(0, CountInternal - 1));
			var i = 0;
			for (var outline = First; outline != null; outline = outline.Next)
			{
				if (i == index)
					return outline;
				i++;
			}
			return null;
		}

		/// <summary>
		/// Replacement removes the item, then inserts at the same index. With A, B, C and index 2,
		/// removing C drops the count to 2, so the insert takes the index == Count path and
		/// appends.
		/// </summary>
		private protected override void SetItem(int index, PdfOutline item)
		{
			if (index < 0 || index >= CountInternal)
				throw new ArgumentOutOfRangeException("index", index, Messages.ArgumentOutOfRange(0, CountInternal - 1));
			RemoveItem(index);
			InsertItem(index, item);
		}

		private protected override void AddItem(PdfOutline item)
		{
			ValidateNewOutline(item, "item");
			AddOutlineLast(item);
		}

		/// <summary>
		/// The index may equal the count, which appends. Index 0 prepends, and any other index
		/// links after the item at index - 1, so index 1 in A, B, C goes after A.
		/// </summary>
		private protected override void InsertItem(int index, PdfOutline item)
		{
			if (index < 0 || index > CountInternal)
				throw new ArgumentOutOfRangeException("index", index, Messages.ArgumentOutOfRange(0, CountInternal));
			ValidateNewOutline(item, "item");
			if (index == 0)
				AddOutlineFirst(item);
			else if (index == Count)
				AddOutlineLast(item);
			else
				AddOutlineAfter(GetItem(index - 1), item);
		}

		private protected override void RemoveItem(int index)
		{
			RemoveOutline(GetItem(index));
		}

		private protected override void ClearItems()
		{
			ClearOutlines();
		}

		private protected override int IndexOfItem(PdfOutline item)
		{
			// Checking ownership through ParentCollection rejects foreign outlines without walking
			// the list.
			if (!ReferenceEquals(item?.ParentCollection, this))
				return -1;
			var index = 0;
			for (var other = First; other != null; other = other.Next)
			{
				if (ReferenceEquals(other, item))
					return index;
				index++;
			}
			return -1;
		}

		/// <summary>
		/// Takes constant time, relying on AttachOutline setting ParentCollection and DetachOutline
		/// clearing it.
		/// </summary>
		private protected override bool ContainsItem(PdfOutline item)
		{
			return ReferenceEquals(item?.ParentCollection, this);
		}

		private protected override IEnumerator<PdfOutline> GetItemsEnumerator()
		{
			return GetEnumerator();
		}

		private protected override bool RemoveElementItem(PdfOutline item)
		{
			if (!ReferenceEquals(item?.ParentCollection, this))
				return false;
			RemoveOutline(item);
			return true;
		}

		/// <summary>
		/// VerifyCopyToArray checks that the array has room for Count items before the enumerator
		/// copies them in order.
		/// </summary>
		private protected override void CopyItemsTo(PdfOutline[] array, int arrayIndex)
		{
			PdfCollection.VerifyCopyToArray(array, arrayIndex, Count);
			var index = 0;
			foreach (var item in this)
			{
				array[arrayIndex + index] = item;
				index++;
			}
		}

		#endregion

		#region Public Methods

		public Enumerator GetEnumerator()
		{
			return new Enumerator(this);
		}

		#endregion

		
		/// <summary>
		/// The new outline is created and titled first, so a null title throws before anything is
		/// linked.
		/// </summary>
		public PdfOutline AddAfter(PdfOutline outline, string title)
		{
			var result = PdfOutline.Create();
			result.Title = title ?? throw new ArgumentNullException(nameof(title));
			AddAfter(outline, result);
			return result;
		}

		public void AddAfter(PdfOutline outline, PdfOutline newOutline)
		{
			ValidateExistingOutline(outline);
			ValidateNewOutline(newOutline, "newOutline");
			AddOutlineAfter(outline, newOutline);
		}

		/// <summary>
		/// InsertOutlineAfter only fixes neighbour links, so the Last entry is moved here when the
		/// anchor was the tail.
		/// </summary>
		private void AddOutlineAfter(PdfOutline outline, PdfOutline newOutline)
		{
			InsertOutlineAfter(outline, newOutline);
			if (ReferenceEquals(outline, Last))
				Last = newOutline;
		}

		public PdfOutline AddBefore(PdfOutline outline, string title)
		{
			if (title == null)
				throw new ArgumentNullException("title");
			var result = PdfOutline.Create();
			result.Title = title ?? throw new ArgumentNullException(nameof(title));
			AddBefore(outline, result);
			return result;
		}

		public void AddBefore(PdfOutline outline, PdfOutline newOutline)
		{
			ValidateExistingOutline(outline);
			ValidateNewOutline(newOutline, "newOutline");
			AddOutlineBefore(outline, newOutline);
		}

		/// <summary>
		/// Mirror of AddOutlineAfter: the First entry moves when inserting before the head.
		/// </summary>
		private void AddOutlineBefore(PdfOutline outline, PdfOutline newOutline)
		{
			InsertOutlineBefore(outline, newOutline);
			if (ReferenceEquals(outline, First))
				First = newOutline;
		}


		public PdfOutline AddFirst(string title)
		{
			PdfOutline result = PdfOutline.Create();
			result.Title = title ?? throw new ArgumentNullException(nameof(title));
			AddFirst(result);
			return result;
		}

		public void AddFirst(PdfOutline outline)
		{
			ValidateNewOutline(outline, "outline");
			AddOutlineFirst(outline);
		}

		/// <summary>
		/// Walks the source backwards from Last through Previous and prepends each clone. Source A,
		/// B, C is added as C, then B, then A, ending as A, B, C ahead of the existing items. The
		/// walk stops once it reaches the source's First.
		/// </summary>
		internal void AddFirstClone(PdfOutlineCollection outlines, PdfCloneContext context)
		{
			// Add in reverse order to preserve order.
			var last = outlines.Last;
			var first = outlines.First;
			for (; last != null; last = last.Previous)
			{
				AddOutlineFirst(last.Clone(context));
				if (ReferenceEquals(last, first))
					break;
			}
		}

		/// <summary>
		/// An empty list needs both entries set at once; otherwise the outline is linked before the
		/// old head and becomes First.
		/// </summary>
		private void AddOutlineFirst(PdfOutline outline)
		{
			if (First == null)
				InsertOutlineToEmptyList(outline);
			else
			{
				InsertOutlineBefore(First, outline);
				First = outline;
			}
		}

		public PdfOutline AddLast(string title)
		{
			var result = PdfOutline.Create();
			result.Title = title ?? throw new ArgumentNullException(nameof(title));
			AddLast(result);
			return result;
		}

		public void AddLast(PdfOutline outline)
		{
			ValidateNewOutline(outline, "outline");
			AddOutlineLast(outline);
		}

		/// <summary>
		/// Forward counterpart of AddFirstClone: it appends clones from the source's First until
		/// its Last is reached.
		/// </summary>
		internal void AddLastClone(PdfOutlineCollection outlines, PdfCloneContext context)
		{
			var first = outlines.First;
			var last = outlines.Last;
			for (; first != null; first = first.Next)
			{
				AddOutlineLast(first.Clone(context));
				if (ReferenceEquals(first, last))
					break;
			}
		}

		private void AddOutlineLast(PdfOutline outline)
		{
			if (Last == null)
				InsertOutlineToEmptyList(outline);
			else
			{
				InsertOutlineAfter(Last, outline);
				Last = outline;
			}
		}

		/// <summary>
		/// RemoveFirst and RemoveLast both throw InvalidOperationException on an empty list.
		/// </summary>
		public void RemoveFirst()
		{
			if (First == null)
				throw new InvalidOperationException(Messages.CollectionIsEmpty("PdfOutlineCollection"));
			RemoveOutline(First);
		}

		public void RemoveLast()
		{
			if (Last == null)
				throw new InvalidOperationException(Messages.CollectionIsEmpty("PdfOutlineCollection"));
			RemoveOutline(Last);
		}

		#region Private Methods

		/// <summary>
		/// Links the new outline between outline and its old Next, leaving First and Last to the
		/// caller. The new node's Next is copied from outline.Next before outline.Next is
		/// overwritten; the reverse order would make the node point at itself.
		/// </summary>
		private void InsertOutlineAfter(PdfOutline outline, PdfOutline newOutline)
		{
			newOutline.Previous = outline;
			newOutline.Next = outline.Next;
			if (outline.Next != null)
				outline.Next.Previous = newOutline;
			outline.Next = newOutline;
			// Ownership, visible count, cached count and version are updated after linking, in the
			// same order as the other insert paths.
			AttachOutline(newOutline);
			IncrementVisibleCount(newOutline);
			UpdateCount(1);
			version++;
		}

		private void InsertOutlineBefore(PdfOutline outline, PdfOutline newOutline)
		{
			newOutline.Next = outline;
			newOutline.Previous = outline.Previous;
			if (outline.Previous != null)
				outline.Previous.Next = newOutline;
			outline.Previous = newOutline;
			AttachOutline(newOutline);
			IncrementVisibleCount(newOutline);
			UpdateCount(1);
			version++;
		}

		/// <summary>
		/// First and Last both name the single outline.
		/// </summary>
		private void InsertOutlineToEmptyList(PdfOutline newOutline)
		{
			First = Last = newOutline;
			AttachOutline(newOutline);
			IncrementVisibleCount(newOutline);
			UpdateCount(1);
			version++;
		}

		/// <summary>
		/// A node with no neighbours is the only item, so both entries are cleared. Otherwise its
		/// neighbours are joined around it, and First or Last moves inward when it sat at an end.
		/// </summary>
		private void RemoveOutline(PdfOutline outline)
		{
			if (outline.Next == null && outline.Previous == null)
			{
				First = Last = null;
			}
			else
			{
				if (outline.Next != null)
					outline.Next.Previous = outline.Previous;
				if (outline.Previous != null)
					outline.Previous.Next = outline.Next;
				if (ReferenceEquals(First, outline))
					First = outline.Next;
				if (ReferenceEquals(Last, outline))
					Last = outline.Previous;
			}
			// Detaching clears the node's links, so it must come after the unlinking above has
			// read them.
			DetachOutline(outline);
			DecrementVisibleCount(outline);
			UpdateCount(-1);
			version++;
			// An emptied top-level list drops its dictionary from the provider, while a child list
			// keeps its outline's dictionary.
			if (CountInternal == 0 && !IsDescendant)
				dictionaryProvider.Dictionary = null;
		}

		/// <summary>
		/// Next is saved before DetachOutline clears the node's links. The count is set to 0
		/// directly, so the cache is valid even if it was never computed.
		/// </summary>
		private void ClearOutlines()
		{
			var outline = First;
			while (outline != null)
			{
				var next = outline;
				outline = outline.Next;
				DetachOutline(next);
				DecrementVisibleCount(next);
			}
			First = Last = null;
			count = 0;
			version++;
			if (!IsDescendant)
				dictionaryProvider.Dictionary = null;
		}

		/// <summary>
		/// An existing anchor must belong to this collection, and a new outline must belong to
		/// none, so one outline is never linked into two lists.
		/// </summary>
		private void ValidateExistingOutline(PdfOutline outline)
		{
			if (outline == null)
				throw new ArgumentNullException("outline");
			if (!ReferenceEquals(outline.ParentCollection, this))
				throw new InvalidOperationException(Messages.PdfObjectNotContained("PdfOutline", "PdfOutlineCollection"));
		}

		private static void ValidateNewOutline(PdfOutline outline, string paramName)
		{
			if (outline == null)
				throw new ArgumentNullException(paramName);
			if (outline.ParentCollection != null)
				throw new InvalidOperationException(Messages.PdfObjectAlreadyContained("PdfOutline", "PdfOutlineCollection"));
		}

		private void AttachOutline(PdfOutline outline)
		{
			outline.ParentCollection = this;
		}

		private void DetachOutline(PdfOutline outline)
		{
			outline.ParentCollection = null;
			outline.Previous = null;
			outline.Next = null;
		}

		/// <summary>
		/// An outline contributes itself plus its own visible descendants. A child Count of 3 gives
		/// +4, while a closed child with Count -3 gives +1.
		/// </summary>
		private void IncrementVisibleCount(PdfOutline outline)
		{
			var outlineCount = outline.Outlines.VisibleCount;
			UpdateVisibleCount(1 + (outlineCount > 0 ? outlineCount : 0));
		}

		private void DecrementVisibleCount(PdfOutline outline)
		{
			var outlineCount = outline.Outlines.VisibleCount;
			UpdateVisibleCount(-1 - (outlineCount > 0 ? outlineCount : 0));
		}

		/// <summary>
		/// In a child list, a non-negative Count changes by the delta and the change is forwarded
		/// to the collection holding the parent outline. A negative Count moves the opposite way
		/// and stops there, so -2 with delta 1 becomes -3. A top-level list just adds the delta.
		/// </summary>
		internal void UpdateVisibleCount(int deltaCount)
		{
			if (IsDescendant)
			{
				var isOpen = VisibleCount >= 0;
				VisibleCount = VisibleCount + deltaCount * (isOpen ? 1 : -1);
				if (isOpen)
					Parent?.ParentCollection?.UpdateVisibleCount(deltaCount);
			}
			else
				VisibleCount += deltaCount;
		}

		/// <summary>
		/// Leaves an uncomputed cache alone, because the next CountInternal walk will see the new
		/// links.
		/// </summary>
		private void UpdateCount(int deltaCount)
		{
			if (count != null)
				count += deltaCount;
		}

		#endregion

		#region Internal Methods

		/// <summary>
		/// Tests only whether a First key is present, not its value.
		/// </summary>
		internal static bool HasDescendants(PdfDictionary outlineDictionary)
		{
			return outlineDictionary.ContainsKey(FirstEntryInfo.Key);
		}

		#endregion
		/// <summary>
		/// Walks the First/Next chain directly. index is 0 before the first MoveNext and Count + 1
		/// once past the end, which is what the non-generic Current checks.
		/// </summary>
		public struct Enumerator : IEnumerator<PdfOutline>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private readonly PdfOutlineCollection collection;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private PdfOutline node;

			/// <summary>
			/// Holds the ItemsVersion captured at creation; a mismatch in MoveNext or Reset throws.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private readonly int version;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private int index;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private PdfOutline current;

			internal Enumerator(PdfOutlineCollection collection)
			{
				this.collection = collection;
				node = collection.First;
				version = collection.ItemsVersion;
				index = 0;
				current = null;
			}

			/// <summary>
			/// Gets the element in the collection at the current position of the enumerator.
			/// </summary>
			public PdfOutline Current
			{
				// Returns null before the first MoveNext instead of throwing; only the non-generic
				// Current checks the position.
				get { return current; }
			}

			/// <summary>
			/// Advances the enumerator to the next element of the collection.
			/// </summary>
			/// <returns><see langword="true"/> if the enumerator was successfully advanced to the next element; <see langword="false"/> if the enumerator has passed the end of the collection.</returns>
			/// <exception cref="InvalidOperationException">The collection was modified after the enumerator was created.</exception>
			public bool MoveNext()
			{
				if (version != collection.ItemsVersion)
					throw new InvalidOperationException("The collection was modified after the enumerator was created.");
				if (node == null)
				{
					// Setting index to Count + 1 marks the end, so IEnumerator.Current can tell
					// the position.
					index = collection.Count + 1;
					return false;
				}
				index++;
				current = node;
				node = node.Next;
				return true;
			}

			public void Dispose()
			{
			}

			#region Explicit interface implementations

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			object IEnumerator.Current
			{
				get
				{
					if (index == 0 || index == collection.Count + 1)
						throw new InvalidOperationException("The enumerator is positioned before the first element of the collection or after the last element.");
					return Current;
				}
			}

			/// <summary>
			/// Reset also fails after a modification; otherwise it restarts from the current First.
			/// </summary>
			void IEnumerator.Reset()
			{
				if (version != collection.ItemsVersion)
					throw new InvalidOperationException("The collection was modified after the enumerator was created.");
				current = null;
				node = collection.First;
				index = 0;
			}

			#endregion
		}
	}
}
