using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace GemBox.Pdf.Objects
{
	/// <summary>
	/// Represents an array of objects in a PDF document.
	/// </summary>
	[DebuggerTypeProxy(typeof(PdfArrayDebugView))]
	public sealed partial class PdfArray : PdfBasicCollection, IList<PdfBasicObject>, IList, IReadOnlyList<PdfBasicObject>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfBasicObject[] items;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int count;

		/// <summary>
		/// Starts with the shared zero-length array so an empty instance allocates no storage until
		/// the first item is added.
		/// </summary>
		private PdfArray()
		{
			this.items = Array.Empty<PdfBasicObject>();
		}

		private PdfArray(int capacity)
		{
			this.items = capacity == 0 ? Array.Empty<PdfBasicObject>() : new PdfBasicObject[capacity];
		}

		/// <summary>
		/// Every slot holds the same item instance. The count field is left at zero here, so any
		/// caller must set it for the slots to be visible.
		/// </summary>
		private PdfArray(int repeat, PdfBasicValue item)
		{
			this.items = repeat == 0 ? Array.Empty<PdfBasicObject>() : new PdfBasicObject[repeat];

			for (int i = 0; i < repeat; ++i)
			{
				this.items[i] = item;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfArray empty = CreateEmpty();

		/// <summary>
		/// The shared empty instance is made deep once at type initialization, so every user of it
		/// sees the same state.
		/// </summary>
		private static PdfArray CreateEmpty()
		{
			PdfArray empty = new PdfArray();
			empty.MakeDeep();

			return empty;
		}

		/// <summary>
		/// Creates an empty array.
		/// </summary>
		/// <returns>The array.</returns>
		public static PdfArray Create() => new PdfArray();

		/// <summary>
		/// Creates an empty array with a specified capacity.
		/// </summary>
		/// <returns>The array.</returns>
		public static PdfArray Create(int capacity)
		{
			if (capacity < 0)
			{
				throw new ArgumentOutOfRangeException(
					nameof(capacity), capacity, "Non-negative number is required.");
			}

			return new PdfArray(capacity);
		}

		/// <summary>
		/// Creates an array and fills it with the items from source collection.
		/// </summary>
		/// <remarks>
		/// Items of the source collection aren't being cloned.
		/// </remarks>
		/// <returns>The array.</returns>
		public static PdfArray Create<T>(IEnumerable<T> collection)
			where T : PdfBasicObject
		{
			Guard.ThrowIfNull(collection, nameof(collection));

			PdfArray array = new PdfArray();

			int count;

			// A sized source lets the items be validated, copied in one block and parented,
			// instead of growing the buffer one item at a time.
			if (collection is ICollection<T> collectionT)
			{
				count = collectionT.Count;

				if (count == 0)
				{
					return array;
				}

				// Every item is validated first, so a stream item throws before any storage is
				// allocated or the count changes.
				foreach (T item in collection)
				{
					array.AddChild(item);
				}

				// Allocate the exact capacity needed.
				array.items = new PdfBasicObject[count];

				// If T is of type PdfBasicObject then it's a better match, otherwise check
				// if collection is ICollection because it may have an optimized implementation.
				// Finally, we fallback to iterating the collection and adding the items.
				if (typeof(T) == typeof(PdfBasicObject))
				{
					collectionT.CopyTo((T[])(object)(array.items), 0);
				}
				else if (collection is ICollection nonGenericCollection)
				{
					nonGenericCollection.CopyTo(array.items, 0);
				}
				else
				{
					int index = 0;
					foreach (T item in collection)
					{
						array.items[index++] = item;
					}
				}

				// The count is set only after the copy, so a failing copy leaves the array empty
				// rather than exposing unfilled slots.
				array.count = count;

				foreach (T item in collection)
				{
					array.SetParentIfContainer(item);
				}
			}
			else
			{
				// An unsized source goes through Add, which bumps the change count per item, so
				// the count is reset afterwards to leave a fresh array at its starting version.
				foreach (T item in collection)
				{
					array.Add(item);
				}

				array.ResetRefCount();
			}

			return array;
		}

		/// <summary>
		/// Creates an array and fills it with the items from source collection.
		/// </summary>
		/// <remarks>
		/// Items of the source collection aren't being cloned.
		/// </remarks>
		/// <returns>The array.</returns>
		public static PdfArray Create<T>(params T[] collection)
			where T : PdfBasicObject => Create((IEnumerable<T>)collection);

		/// <summary>
		/// Returns the type shared by every item, or null when the array is empty or mixes types.
		/// ToString uses it to print "Non-homogenous".
		/// </summary>
		private PdfBasicObjectType? GetCommonItemObjectType()
		{
			if (this.count == 0)
			{
				return null;
			}

			PdfBasicObjectType itemObjectType = this.items[0].ObjectType;

			for (int index = 1; index < count; ++index)
			{
				if (this.items[index].ObjectType != itemObjectType)
				{
					return null;
				}
			}

			return itemObjectType;
		}

		/// <summary>
		/// Gets the type of the current PDF object.
		/// </summary>
		/// <returns>The type of the current PDF object.</returns>
		public override PdfBasicObjectType ObjectType => PdfBasicObjectType.Array;

		/// <summary>
		/// Gets the number of items in the array.
		/// </summary>
		/// <returns>The number of items.</returns>
		public int Count => this.count;

		/// <summary>
		/// Shrinks from the end or pads with null objects through the public paths, so parent links
		/// and the change count stay correct.
		/// </summary>
		internal void SetCount(int number)
		{
			while (number < this.count)
			{
				this.RemoveAt(this.count - 1);
			}

			while (number > this.count)
			{
				this.Add(PdfBasicObject.Null);
			}
		}

		private protected override int CountItems() => this.Count;

		internal int GetCapacity() => this.items.Length;

		/// <summary>
		/// Only the buffer changes; the count is left alone. A number below the count would make
		/// Array.Copy throw, so callers must not shrink below the count.
		/// </summary>
		internal void SetCapacity(int number)
		{
			if (number != this.items.Length)
			{
				if (number > 0)
				{
					PdfBasicObject[] newItems = new PdfBasicObject[number];
					if (this.count > 0)
					{
						Array.Copy(this.items, 0, newItems, 0, this.count);
					}

					this.items = newItems;
				}
				else
				{
					this.items = Array.Empty<PdfBasicObject>();
				}
			}
		}

		/// <summary>
		/// Gets or sets the item at the specified index.
		/// </summary>
		/// <param name="index">The index of the item to get or set.</param>
		/// <returns>The item at the specified index.</returns>
		public PdfBasicObject this[int index]
		{
			get
			{
				// The unsigned compare also rejects negative indexes in one test, because -1
				// becomes a huge unsigned value.
				if ((uint)index >= (uint)this.count)
				{
					throw new ArgumentOutOfRangeException(
						nameof(index), index, "Index is out of range.");
				}

				return this.items[index];
			}

			set
			{
				if ((uint)index >= (uint)this.count)
				{
					throw new ArgumentOutOfRangeException(
						nameof(index), index, "Index is out of range.");
				}

				this.SetItem(index, value);
			}
		}

		/// <summary>
		/// The new item is validated before anything changes, so a stream is rejected with the old
		/// item still in place and still parented.
		/// </summary>
		private void SetItem(int index, PdfBasicObject newItem)
		{
			this.CheckWritable();

			this.AddChild(newItem);
			this.ClearParentIfContainer(this.items[index]);

			this.items[index] = newItem;
			this.SetParentIfContainer(newItem);

			this.IncrementRefCount();
		}

		private protected override IEnumerator<PdfBasicObject> GetEnumeratorImpl(bool forceWrapperType) => this.GetEnumerator();

		/// <summary>
		/// Creates a copy of the current array.
		/// </summary>
		/// <returns>A copy of the current array.</returns>
		public PdfArray Clone(Func<PdfIndirectObject, PdfBasicObject> indirectObjectClone)
		{
			// Capacity equals the source count, so cloning never reallocates. Each clone is
			// parented to the new array, not to this one.
			PdfArray clone = new PdfArray(this.count);
			for (int index = 0; index < this.count; ++index)
			{
				PdfBasicObject item = clone.CloneObject(this.items[index], indirectObjectClone);
				clone.items[clone.count++] = item;

				clone.SetParentIfContainer(item);
			}

			return clone;
		}

		/// <summary>
		/// Creates a copy of the current array.
		/// </summary>
		/// <returns>A copy of the current array.</returns>
		public PdfArray Clone(bool shallowIndirect) => Clone(
			shallowIndirect
				? indirectObject => indirectObject
				: CreateIndirectCloneFunc());

		private protected override PdfBasicContainer CloneCore(Func<PdfIndirectObject, PdfBasicObject> cloneIndirectObject) => Clone(cloneIndirectObject);

		/// <summary>
		/// The base check runs first, then streams are rejected, because a PDF array may hold a
		/// stream only through an indirect reference.
		/// </summary>
		private protected override void AddChild([NotNull] PdfBasicObject item)
		{
			base.AddChild(item);

			if (item.ObjectType == PdfBasicObjectType.Stream)
			{
				throw new ArgumentException("Stream is not a valid PDF array item.", "item");
			}
		}

		/// <summary>
		/// Growth doubles, starting at 4, and is capped near the largest array length the runtime
		/// allows. If doubling is still short, the exact minimum is used. For example, capacity 4
		/// with a minimum of 9 gives 9, not 8.
		/// </summary>
		private void EnsureCapacity(int minimum)
		{
			if (this.items.Length < minimum)
			{
				int newCapacity = this.items.Length == 0
					? 4
					: this.items.Length * 2;

				if ((uint)newCapacity > 2146435071u)
				{
					newCapacity = 2146435071;
				}

				if (newCapacity < minimum)
				{
					newCapacity = minimum;
				}

				SetCapacity(newCapacity);
			}
		}

		/// <summary>
		/// Inserts an item to the array at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index at which item should be inserted.</param>
		/// <param name="item">The item to insert.</param>
		public void Insert(int index, PdfBasicObject item)
		{
			CheckWritable();

			if ((uint)index > (uint)this.count)
			{
				throw new ArgumentOutOfRangeException(
					nameof(index), index, "Index is out of range.");
			}

			// Validating before growing or shifting means a rejected item leaves the array
			// unchanged.
			AddChild(item);
			EnsureCapacity(this.count + 1);

			if (index < this.count)
			{
				// Shifts the tail up one slot. Inserting at the end skips the copy.
				Array.Copy(this.items, index, this.items, index + 1, this.count - index);
			}

			this.items[index] = item;

			++this.count;
			SetParentIfContainer(item);

			IncrementRefCount();
		}

		/// <summary>
		/// Adds an item to the end of the array.
		/// </summary>
		/// <param name="item">The item to add.</param>
		public void Add(PdfBasicObject item)
		{
			CheckWritable();

			AddChild(item);
			EnsureCapacity(this.count + 1);

			this.items[this.count++] = item;
			SetParentIfContainer(item);

			IncrementRefCount();
		}

		/// <summary>
		/// Removes the item at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the item to remove.</param>
		public void RemoveAt(int index)
		{
			CheckWritable();

			if ((uint)index >= (uint)this.count)
			{
				throw new ArgumentOutOfRangeException(
					nameof(index), index, "Index is out of range.");
			}

			// The parent link is cleared before the slot is overwritten by the shift, because
			// afterwards the reference would be lost.
			ClearParentIfContainer(this.items[index]);

			--this.count;
			if (index < this.count)
			{
				Array.Copy(this.items, index + 1, this.items, index, this.count - index);
			}

			// Clears the vacated last slot so the buffer keeps no reference to a removed object.
			this.items[this.count] = null!;

			IncrementRefCount();
		}

		/// <summary>
		/// Removes the first occurrence of the specified item.
		/// </summary>
		/// <param name="item">The item to remove.</param>
		/// <returns>
		/// <see langword="true"/> if item was successfully removed from the array;
		/// otherwise <see langword="false"/>.
		/// This also returns <see langword="false"/> if item wasn't found.
		/// </returns>
		public bool Remove(PdfBasicObject item)
		{
			int index = IndexOf(item);

			if (index >= 0)
			{
				RemoveAt(index);

				return true;
			}

			return false;
		}

		/// <summary>
		/// Removes all items from the array.
		/// </summary>
		public void Clear()
		{
			CheckWritable();

			if (this.count > 0)
			{
				for (int index = 0; index < this.count; ++index)
				{
					ClearParentIfContainer(this.items[index]);
				}

				Array.Clear(this.items, 0, this.count);
				this.count = 0;
			}

			// The change count is bumped even when the array is already empty, so any open
			// enumerator is invalidated regardless.
			IncrementRefCount();
		}

		/// <summary>
		/// Determines the index of a specified item.
		/// </summary>
		/// <param name="item">The item to locate.</param>
		/// <returns>
		/// The index of item if found; otherwise <c>-1</c>.
		/// </returns>
		public int IndexOf(PdfBasicObject item)
		{
			// A container whose parent is another object cannot be stored here, so the linear scan
			// is skipped.
			if (item == null)
			{
				return -1;
			}

			// If item is a container, check if its parent is the current instance.
			if (item.IsContainer()
				&& item.IsParent()
				&& ((PdfBasicContainer)item).Parent != this)
			{
				return -1;
			}

			return Array.IndexOf(this.items, item, 0, this.count);
		}

		/// <summary>
		/// Determines whether the array contains a specified item.
		/// </summary>
		/// <param name="item">The item to locate.</param>
		/// <returns>
		/// <see langword="true"/> if the array contains item; otherwise <see langword="false"/>.
		/// </returns>
		public bool Contains(PdfBasicObject item)
		{
			return this.count != 0
				&& IndexOf(item) != -1;
		}

		/// <summary>
		/// Copies all items of the array to a specified array.
		/// </summary>
		/// <param name="array">The destination array.</param>
		/// <param name="arrayIndex">The index in the destination at which copying begins.</param>
		public void CopyTo(PdfBasicObject[] array, int arrayIndex)
		{
			Array.Copy(this.items, 0, array, arrayIndex, this.count);
		}

		private protected override void CopyItemsTo(Array array, int arrayIndex)
		{
			Array.Copy(this.items, 0, array, arrayIndex, this.count);
		}

		/// <summary>
		/// Returns an enumerator that iterates through the array.
		/// </summary>
		/// <returns>An enumerator for the array.</returns>
		public Enumerator GetEnumerator() => new Enumerator(this);

		private protected override IEnumerator GetItemEnumerator() => GetEnumerator();

		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		/// <returns>A string that represents the current object.</returns>
		public override string ToString()
		{
			PdfBasicObjectType? objectType = GetCommonItemObjectType();

			return $"{(objectType.HasValue ? PdfObjectExtensions3.GetTypeName(objectType.Value) : null) ?? "Non-homogenous"} PDF array ({Count.ToString()} items)";
		}

		internal void TrimExcess()
		{
			// Trims only when at least about 10% of the buffer is unused. For example, a capacity
			// of 10 trims only when the count is 8 or less.
			if (this.count < (int)(this.items.Length * 0.9))
			{
				this.SetCapacity(this.count);
			}
		}

		internal void InsertRange<T>(int index, IEnumerable<T> collection)
			where T : PdfBasicObject
		{
			CheckWritable();

			int count;

			if (collection is ICollection<T> collectionT)
			{
				count = collectionT.Count;
				if (count > 0)
				{
					ICollection? nonGenericCollection;

					foreach (T item in collectionT)
					{
						AddChild(item);
					}

					EnsureCapacity(this.count + count);

					if (index < this.count)
					{
						Array.Copy(this.items, index, this.items, index + count, this.count - index);
					}

					// When inserting an array into itself, the tail has already been shifted up by
					// count. The first copy places the prefix at the index, and the second copies
					// the moved tail right after it. This reproduces the original contents in
					// order.
					if ((object)this == collection) // Collection is this array.
					{
						Array.Copy(this.items, 0, this.items, index, index);
						Array.Copy(this.items, index + count, this.items, index * 2, this.count - index);
					}
					else
					{
						// If T is of type PdfBasicObject then it's a better match, otherwise check
						// if collection is ICollection because it may have an optimized implementation.
						// Finally, we fallback to iterating the collection and adding the items.
						if (typeof(T) == typeof(PdfBasicObject))
						{
							collectionT.CopyTo((T[])(object)(this.items), index);
						}
						else if ((nonGenericCollection = collection as ICollection) != null)
						{
							nonGenericCollection.CopyTo(this.items, index);
						}
						else
						{
							// The index is advanced here, so the later parent loop re-enumerates
							// the collection rather than relying on the index.
							foreach (T item in collection)
							{
								this.items[index++] = item;
							}
						}
					}

					this.count += count;
					foreach (T item in collection)
					{
						SetParentIfContainer(item);
					}

					IncrementRefCount();
				}
			}
			else
			{
				// An unsized source is inserted item by item, advancing the index so the source
				// order is kept.
				if (index < this.count)
				{
					foreach (T item in collection)
					{
						Insert(index++, item);
					}
				}
				else
				{
					foreach (T item in collection)
					{
						Add(item);
					}
				}
			}
		}

		internal void AddRange<T>(IEnumerable<T> collection)
			where T : PdfBasicObject
		{
			InsertRange(this.count, collection);
		}

		internal void RemoveRange(int index, int count)
		{
			CheckWritable();

			if (count > 0)
			{

				// The range is not bounds-checked here; callers must pass index and count within
				// the current count.
				for (int i = index, end = index + count; i < end; ++i)
				{
					ClearParentIfContainer(this.items[i]);
				}

				this.count -= count;
				if (index < this.count)
				{
					Array.Copy(this.items, index + count, this.items, index, this.count - index);
				}

				// Clears the now unused tail slots after the shift so no stale references remain.
				Array.Clear(this.items, this.count, count);

				IncrementRefCount();
			}
		}

		/// <summary>
		/// A null item, a null indirect value or a missing index all yield null. An index that is
		/// out of range throws only when the item is required.
		/// </summary>
		internal PdfBasicObject? ResolveItem(int index, ArrayElementInfo kind)
		{
			PdfRequirement itemKind = kind.GetFirst();

			if (index >= 0 && index < this.count)
			{
				PdfBasicObject item = this.items[index];

				if (item.IsNull())
				{
					return null;
				}

				if (item.IsIndirect())
				{
					if (PdfObjectExtensions3.HasFlag(itemKind, PdfRequirement.Direct))
					{
						throw new InvalidPdfArrayItemException(
							"Indirect PDF array item found.", kind, this, index, item);
					}

					PdfBasicObject itemValue = ((PdfIndirectObject)item).Value;

					if (itemValue.IsNull())
					{
						return null;
					}

					item = itemValue;
				}
				else
				{
					if (PdfObjectExtensions3.HasFlag(itemKind, PdfRequirement.Indirect))
					{
						throw new InvalidPdfArrayItemException(
							"Direct PDF array item found.", kind, this, index, item);
					}
				}

				// On a type mismatch in a lenient document, a stream expected as a dictionary is
				// replaced by its dictionary, without the stream entries. Other optional
				// mismatches become null. Anything else throws.
				if (!PdfObjectExtensions3.HasType(kind.GetSource(), item.ObjectType))
				{
					bool invalid = true;

					DocumentContext? context = this.ContainingDictionary?.State?.Document?.ReaderContext.GetDocumentContext();
					if (context != null
						&& context.HasContext()
						&& context.GetContext().GetCompatibilityFeatures().AllowUnexpectedObjectTypes)
					{
						if (item.ObjectType == PdfBasicObjectType.Stream
							&& PdfObjectExtensions3.HasType(kind.GetSource(), PdfBasicObjectType.Dictionary))
						{
							PdfStream stream = (PdfStream)item;
							PdfDictionary dictionary = stream.Dictionary.CloneInternal(
								indirectObject => indirectObject,
								name => !PdfStream.GetEntryDescriptors().Any(entry => entry.GetPdfName().Equals(name)));
							item = dictionary;

							// If nothing remains once the stream entries are stripped, an optional
							// item is removed entirely. The removal is grouped in one update.
							if (dictionary.Count == 0
								&& !PdfObjectExtensions3.HasFlag(itemKind, PdfRequirement.Required))
							{
								using (BeginUpdate())
								{
									item = null!;
									RemoveAt(index);
								}
							}
							else if (PdfObjectExtensions3.HasFlag(itemKind, PdfRequirement.Indirect))
							{
								PdfIndirectObject indirectObject = stream.GetIndirect();
								using (indirectObject.BeginUpdate())
								{
									indirectObject.Value = item;
								}
							}
							else
							{
								// The buffer is written directly, so the change count and parent
								// links are not updated for this repair.
								this.items[index] = PdfIndirectObject.Create(item);
							}

							invalid = false;
						}
						else if (!PdfObjectExtensions3.HasFlag(itemKind, PdfRequirement.Required))
						{
							using (BeginUpdate())
							{
								item = null!;
								this[index] = PdfBasicObject.Null;
							}

							invalid = false;
						}
					}

					if (invalid)
					{
						throw new InvalidPdfArrayItemException(
							$"PDF array item should be {PdfObjectExtensions3.GetTypeName(kind.GetSource())} PDF object type.",
							kind, this, index, item);
					}
				}

				return item;
			}
			else
			{
				if (PdfObjectExtensions3.HasFlag(itemKind, PdfRequirement.Required))
				{
					throw new InvalidPdfArrayItemException(
						"Required PDF array item was not found.",
						kind, this, index, item: null);
				}

				return null;
			}
		}

		/// <summary>
		/// An index past the end is delegated to AddItem, which pads with nulls. A null item is
		/// stored as the PDF null object.
		/// </summary>
		internal void SetResolvedItem(int index, ArrayElementInfo kind, PdfBasicObject? item)
		{
			PdfRequirement itemKind = kind.GetSecond();

			if ((uint)index >= (uint)this.count)
			{
				AddItem(index, kind, item);

				return;
			}

			if (item == null)
			{
				item = PdfBasicObject.Null;
			}

			if (item.IsIndirect())
			{
				if (PdfObjectExtensions3.HasFlag(itemKind, PdfRequirement.Direct))
				{
					throw new InvalidPdfArrayItemException(
						"Indirect PDF array item found.", kind, this, index, item);
				}

				PdfBasicObject itemValue = ((PdfIndirectObject)item).Value;

				if (!PdfObjectExtensions3.HasType(kind.GetSource(), itemValue.ObjectType))
				{
					throw new InvalidPdfArrayItemException(
						$"Indirect PDF array item value should be {PdfObjectExtensions3.GetTypeName(kind.GetSource())} PDF object type.",
						kind, this, index, item);
				}

				this[index] = item;
			}
			else
			{
				if (!PdfObjectExtensions3.HasType(kind.GetSource(), item.ObjectType))
				{
					throw new InvalidPdfArrayItemException(
						$"PDF array item should be {PdfObjectExtensions3.GetTypeName(kind.GetSource())} PDF object type.",
						kind, this, index, item);
				}

				if (PdfObjectExtensions3.HasFlag(itemKind, PdfRequirement.Indirect)
					|| item.ObjectType == PdfBasicObjectType.Stream)
				{
					PdfBasicObject? itemIndirect = null;

					// A container that already sits inside an indirect object is stored as that
					// wrapper, so no second indirect object is created for the same value.
					PdfBasicContainer? parent = item.IsContainer() ? ((PdfBasicContainer)item).Parent : null;
					if (parent?.IsIndirect() == true)
					{
						this[index] = parent;
					}
					else if (PdfObjectExtensions3.HasFlag(itemKind, PdfRequirement.SetExistingIndirect)
						&& (itemIndirect = this.items[index]).IsIndirect())
					{
						((PdfIndirectObject)itemIndirect).Value = item;
					}
					else
					{
						this[index] = PdfIndirectObject.Create(item);
					}
				}
				else
				{
					this[index] = item;
				}
			}

			// Clearing an optional last item also drops the trailing nulls and empties, so the
			// array is not padded.
			if (!PdfObjectExtensions3.HasFlag(itemKind, PdfRequirement.Required)
				&& index == this.count - 1)
			{
				TrimRight();
			}
		}

		internal override PdfIndirectObject? WrapInIndirectObject(PdfBasicContainer item)
		{
			PdfIndirectObject? indirectObject = null;

			for (int index = 0; index < this.count; ++index)
			{
				// Matches by reference, and only the first occurrence is wrapped.
				if (ReferenceEquals(this.items[index], item)) // Using reference equality.
				{
					ClearParentIfContainer(item);

					indirectObject = PdfIndirectObject.Create(item);
					PropagateDictionary(indirectObject);
					this.items[index] = indirectObject;

					SetParentIfContainer(indirectObject);
					IncrementRefCount();

					break;
				}
			}

			return indirectObject;
		}

		internal void RemoveResolvedItem(int index, ArrayElementInfo kind)
		{
			PdfRequirement itemPresenceKind = kind.GetSecond();

			if ((uint)index >= (uint)this.count)
			{
				if (PdfObjectExtensions3.HasFlag(itemPresenceKind, PdfRequirement.Required))
				{
					throw new InvalidPdfArrayItemException(
						"Required PDF array item was not found.",
						kind, this, index, item: null);
				}

				return;
			}

			RemoveAt(index);

			// The RemoveAt has already shrunk the count, so this test is true when the removed
			// item was the last one.
			if (!PdfObjectExtensions3.HasFlag(itemPresenceKind, PdfRequirement.Required)
				&& index == this.count)
			{
				TrimRight();
			}
		}

		private void TrimRight()
		{
			// Slots are nulled directly, so neither the change count nor parent links change here.
			while (this.count > 0 && PdfObjectExtensions3.IsNullOrEmpty(this.items[this.count - 1]))
			{
				this.items[--this.count] = null!;
			}
		}

		internal void InsertResolvedItem(int index, ArrayElementInfo kind, PdfBasicObject? item)
		{
			PdfRequirement itemKind = kind.GetSecond();

			if ((uint)index > (uint)this.count)
			{
				AddItem(index, kind, item);

				return;
			}

			// An optional null appended at the end is dropped, because trailing nulls carry no
			// meaning.
			if (!PdfObjectExtensions3.HasFlag(itemKind, PdfRequirement.Required)
				&& index == this.count) // Inserting at the end of current array.
			{
				if (item == null || item.IsNull())
				{
					return;
				}
			}

			if (item == null)
			{
				item = PdfBasicObject.Null;
			}

			if (item.IsIndirect())
			{
				if (PdfObjectExtensions3.HasFlag(itemKind, PdfRequirement.Direct))
				{
					throw new InvalidPdfArrayItemException(
						"Indirect PDF array item found.", kind, this, index, item);
				}

				PdfBasicObject itemValue = ((PdfIndirectObject)item).Value;

				if (!PdfObjectExtensions3.HasFlag(itemKind, PdfRequirement.Required)
					&& index == this.count // Inserting at the end of current array.
					&& itemValue.IsNull())
				{
					return;
				}

				if (!PdfObjectExtensions3.HasType(kind.GetSource(), itemValue.ObjectType))
				{
					throw new InvalidPdfArrayItemException(
						$"Indirect PDF array item value should be {PdfObjectExtensions3.GetTypeName(kind.GetSource())} PDF object type.",
						kind, this, index, item);
				}
			}
			else
			{
				if (!PdfObjectExtensions3.HasType(kind.GetSource(), item.ObjectType))
				{
					throw new InvalidPdfArrayItemException(
						$"PDF array item should be {PdfObjectExtensions3.GetTypeName(kind.GetSource())} PDF object type.",
						kind, this, index, item);
				}

				if (PdfObjectExtensions3.HasFlag(itemKind, PdfRequirement.Indirect)
					|| item.ObjectType == PdfBasicObjectType.Stream)
				{
					PdfBasicContainer? parent = item.IsContainer() ? ((PdfBasicContainer)item).Parent : null;
					if (parent?.IsIndirect() == true)
					{
						item = parent;
					}
					else
					{
						item = PdfIndirectObject.Create(item);
					}
				}
			}

			Insert(index, item);
		}

		private void AddItem(int index, ArrayElementInfo kind, PdfBasicObject? item)
		{
			PdfRequirement itemKind = kind.GetSecond();

			if (PdfObjectExtensions3.HasFlag(itemKind, PdfRequirement.Required))
			{
				throw new InvalidPdfArrayItemException(
					"Required PDF array item was not found.",
					kind, this, index, item);
			}

			if (item == null || item.IsNull())
			{
				return;
			}

			if (item.IsIndirect())
			{
				if (PdfObjectExtensions3.HasFlag(itemKind, PdfRequirement.Direct))
				{
					throw new InvalidPdfArrayItemException(
						"Indirect PDF array item found.", kind, this, index, item);
				}

				PdfBasicObject itemValue = ((PdfIndirectObject)item).Value;
				if (itemValue.IsNull())
				{
					return;
				}

				if (!PdfObjectExtensions3.HasType(kind.GetSource(), itemValue.ObjectType))
				{
					throw new InvalidPdfArrayItemException(
						$"Indirect PDF array item value should be {PdfObjectExtensions3.GetTypeName(kind.GetSource())} PDF object type.",
						kind, this, index, item);
				}
			}
			else
			{
				if (!PdfObjectExtensions3.HasType(kind.GetSource(), item.ObjectType))
				{
					throw new InvalidPdfArrayItemException(
						$"PDF array item should be {PdfObjectExtensions3.GetTypeName(kind.GetSource())} PDF object type.",
						kind, this, index, item);
				}

				if (PdfObjectExtensions3.HasFlag(itemKind, PdfRequirement.Indirect)
					|| item.ObjectType == PdfBasicObjectType.Stream)
				{
					PdfBasicContainer? parent = item.IsContainer() ? ((PdfBasicContainer)item).Parent : null;
					if (parent?.IsIndirect() == true)
					{
						item = parent;
					}
					else
					{
						item = PdfIndirectObject.Create(item);
					}
				}
			}

			// Pads with null objects up to the index, then stores through the indexer, which
			// validates, parents and bumps the change count.
			EnsureCapacity(index + 1);

			while (this.count <= index)
			{
				this.items[this.count++] = PdfBasicObject.Null;
			}

			this[index] = item;
		}

		private protected override int ReplaceIndirect(Predicate<PdfBasicObject> condition)
		{
			int count = 0;

			for (int index = 0; index < this.count; ++index)
			{
				if (condition(this.items[index]))
				{
					// Don't change underlying array because we'll leave a gap.
					SetItem(index, PdfBasicObject.Null);
					++count;
				}
			}

			return count;
		}

		internal override int ReplaceItem(Func<PdfBasicObject, PdfBasicObject> replacementGetter, bool recursive)
		{
			int replaceCount = 0;
			int recursiveReplaceCount = 0;

			for (int index = 0; index < this.count; ++index)
			{
				PdfBasicObject item = this.items[index];
				PdfBasicObject replacementItem = replacementGetter(item);

				// Replacements are written directly without parent updates. Only items left
				// unchanged are searched recursively.
				if (!ReferenceEquals(replacementItem, item))
				{
					this.items[index] = replacementItem;
					++replaceCount;
				}
				else
				{
					if (item is PdfBasicCollection itemCollection)
					{
						recursiveReplaceCount += itemCollection.ReplaceItem(replacementGetter, recursive);
					}
				}
			}

			// The change count is reset only for recursive runs that replaced something here.
			if (recursive && replaceCount > 0)
			{
				ResetRefCount();
			}

			return replaceCount + recursiveReplaceCount;
		}

		internal T? FindFirstOfType<T>(PdfBasicObjectType objectType)
			where T : PdfBasicObject
		{
			for (int index = 0; index < count; index++)
			{
				PdfBasicObject item = this.items[index];
				if (item.ObjectType == objectType)
				{
					return (T)item;
				}
			}

			return null;
		}

		internal T? FindLastOfType<T>(PdfBasicObjectType objectType)
			where T : PdfBasicObject
		{
			for (int index = this.count - 1; index >= 0; index--)
			{
				PdfBasicObject item = this.items[index];
				if (item.ObjectType == objectType)
				{
					return (T)item;
				}
			}

			return null;
		}
	}
}
