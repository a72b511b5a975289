/*
 * Presents filter names and their parameter dictionaries, kept in two separate compact storages,
 * as one indexed list. The storage shapes follow the PDF convention of a single item or an array.
 * Every mutator preserves the shape rules: it copies read-only arrays before editing them and
 * collapses an array back to a single item or to null when it shrinks. Elements are StreamFilter
 * views built from the storage at a given index. An enumerator detects changes by comparing a
 * version taken from the name storage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

/// <summary>
/// Represents a list of PDF filters.
/// </summary>
[ComVisible(false)]
[DebuggerTypeProxy(typeof(GemBox.Collections.EnumerableDebugView<>))]
internal abstract partial class FilterCollection : IList<StreamFilter>
{
	/// <summary>
	/// Holds the filter names. Null means no filters, a lone BinarySequence means exactly one, and
	/// a PdfArray means a list; Count relies on these three shapes.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private protected abstract PdfValue ItemStorage { get; set; }

	/// <summary>
	/// Holds the parameters, parallel to the names by index. Null means none, a lone PdfDictionary
	/// belongs to index 0, and a PdfArray may hold fewer entries than there are filters.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private protected abstract PdfValue ExtendedStorage { get; set; }

	private protected FilterCollection() { }

	/// <summary>
	/// Gets the number of elements contained in the list.
	/// </summary>
	/// <returns>The number of elements contained in the list.</returns>
	public int Count
	{
		get
		{
			switch (ItemStorage)
			{
				case null:
					return 0;

				case BinarySequence:
					return 1;

				case PdfArray list:
					return list.Count;
			}
			// Any other storage type is treated as an empty list.
			return 0;
		}
	}
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly static TypedEntry NameEntry = new TypedEntry(PdfObjectType.Name, 28, ReferenceFlags.Required);
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly static TypedEntry ParametersEntry = new TypedEntry(PdfObjectType.Dictionary, 28, ReferenceFlags.Optional);
	/// <summary>
	/// A Crypt filter is reported only when it sits at index 0. One at any other position is
	/// ignored, and the result is null.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal ContentType CryptFilter
	{
		get
		{
			if (Count > 0)
			{
				var filter = this[0];
				if (filter.FilterType == FilterName.Crypt)
					return (ContentType) filter;
			}
			return null;
		}
	}
	internal bool AllReadable()
	{
		return this.All(filter => filter.CanDecode(StreamAccess.Read));
	}
	/// <summary>
	/// Filters wrap the stream in list order starting at index 0, and a null predicate applies them
	/// all. For example, with [A, B] and a predicate that rejects A, the result is B.Decode over
	/// the input. Anything but a MemoryStream is returned wrapped in a BufferedStream.
	/// </summary>
	internal Stream ApplyFilters(Stream stream, StreamAccess access, PdfStream streamInfo, Predicate<StreamFilter> predicate)
	{
		for (int i = 0, count = Count; i < count; i++)
		{
			var filter = this[i];
			if (predicate is null || predicate(filter))
				stream = filter.Decode(access, stream, streamInfo);
		}

		return !(stream is MemoryStream) ? new BufferedStream(stream) : stream;
	}

	/// <summary>
	/// Adds a filter with the specified filter type to this list.
	/// </summary>
	/// <param name="filterType">The filter type.</param>
	/// <returns>The filter.</returns>
	public StreamFilter AddFilter(FilterName filterType)
	{
		// Only a name is inserted, with no parameters. The returned filter is read back at the old
		// Count, which is now the last index.
		var index = Count;
		InsertItem(index, EnumMapper.ToInvCode(filterType));
		return this[index];
	}

	/// <summary>
	/// Adds a filter with the specified filter type to this list.
	/// </summary>
	/// <typeparam name="TPdfFilter">The filter type.</typeparam>
	/// <returns>The filter.</returns>
	public TPdfFilter AddFilter<TPdfFilter>()
		where TPdfFilter : StreamFilter
	{
		return (TPdfFilter) AddFilter(StreamFilter.GetFilterType(typeof(TPdfFilter)));
	}

	/// <summary>
	/// Gets or sets the <see cref="StreamFilter">StreamFilter</see> at the specified index.
	/// </summary>
	/// <param name="index">The zero-based index of the filter to get or set.</param>
	/// <returns>The <see cref="StreamFilter">StreamFilter</see> at the specified index.</returns>
	/// <exception cref="ArgumentNullException">The value is <c>null</c>.</exception>
	/// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> is less than 0 -or-
	/// <paramref name="index"/> is equal to or greater than the number of filters in this list.</exception>
	public StreamFilter this[int index]
	{
		get
		{
			CheckIndex(index);
			// Each read asks StreamFilter.Create for a view bound to this list and index, which is
			// why IndexOf and Contains compare the source list and not the object.
			return StreamFilter.Create(akgj(index), this, index);
		}
		set
		{
			CheckIndex(index);
			Guard2.NotNull(value, StringTable.bvwc(-1060739002));
			// The name is written before the parameters. A filter with no parameters passes null,
			// which clears any parameters stored at that index.
			SetItem(index, value.GetName());
			SetParameters(index, value.GetParameters()?.bikr(true));
		}
	}

	/// <summary>
	/// Inserts a filter into this list at the specified index.
	/// </summary>
	/// <param name="index">The zero-based index at which filter should be inserted.</param>
	/// <param name="filter">The filter to insert.</param>
	/// <exception cref="ArgumentNullException"><paramref name="filter"/> is <c>null</c>.</exception>
	/// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> is less than 0 -or-
	/// <paramref name="index"/> is greater than number of filters in this list.</exception>
	public void Insert(int index, StreamFilter filter)
	{
		// Both checks run before any storage changes, so a bad index or a null filter leaves the
		// list untouched.
		CheckInsertIndex(index);
		Guard2.NotNull(filter, StringTable.bvwc(-1060862160));
		InsertItem(index, filter.GetName());
		InsertParameters(index, filter.GetParameters()?.bikr(true));
	}

	/// <summary>
	/// Adds the specified filter to this list.
	/// </summary>
	/// <param name="filter">The filter to be added.</param>
	/// <exception cref="ArgumentNullException"><paramref name="filter"/> is <c>null</c>.</exception>
	public void Add(StreamFilter filter)
	{
		Insert(Count, filter);
	}

	/// <summary>
	/// Removes a filter with the specified index from this list.
	/// </summary>
	/// <param name="index">The zero-based index of the filter to remove.</param>
	/// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> is less than 0 -or-
	/// <paramref name="index"/> is equal to or greater than the number of filters in this list.</exception>
	public void RemoveAt(int index)
	{
		CheckIndex(index);
		RemoveItem(index);
		RemoveParameters(index);
	}

	/// <summary>
	/// Searches for the specified filter and returns the zero-based index of the first occurrence
	/// within the entire list.
	/// </summary>
	/// <param name="filter">The filter to be located.</param>
	/// <returns>The zero-based index of the first occurrence of filter within the entire list, if found; otherwise, -1.</returns>
	public int IndexOf(StreamFilter filter)
	{
		// No search takes place. A filter from this list reports its own index, and a filter from
		// any other list gives -1.
		return filter is not null && filter.GetSource() == this ? filter.GetIndex() : -1;
	}

	/// <summary>
	/// Removes the first occurrence of a specific filter from this list.
	/// </summary>
	/// <param name="filter">The filter to remove from this list.</param>
	/// <returns><c>true</c> if filter is found and successfully removed; otherwise, <c>false</c>.</returns>
	public bool Remove(StreamFilter filter)
	{
		int index = IndexOf(filter);
		if (index >= 0)
		{
			RemoveAt(index);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Removes all filters from this list.
	/// </summary>
	public void Clear()
	{
		// Clearing both storages keeps names and parameters from drifting out of step.
		ItemStorage = null;
		ExtendedStorage = null;
	}

	/// <summary>
	/// Determines whether this list contains the specified filter.
	/// </summary>
	/// <param name="filter">The filter to locate in this list.</param>
	/// <returns><c>true</c> if filter is found in this list; otherwise, <c>false</c>.</returns>
	public bool Contains(StreamFilter filter)
	{
		return filter != null && filter.GetSource() == this;
	}

	/// <summary>
	/// Copies all the filters of this list to a compatible one-dimensional array, starting at the specified index of the target array.
	/// </summary>
	/// <param name="array">The one-dimensional array that is the destination of the elements copied from this collection.
	/// The array must have zero-based indexing.</param>
	/// <param name="index">The zero-based index in array at which copying begins.</param>
	/// <exception cref="ArgumentNullException"><paramref name="array"/> is <c>null</c>.</exception>
	/// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> is less than 0 or greater than the length of <paramref name="array"/>.</exception>
	/// <exception cref="ArgumentException"><paramref name="array"/> has smaller dimension than Count.</exception>
	public void CopyTo(StreamFilter[] array, int index)
	{
		Guard2.NotNull(array, StringTable.bvwc(-1060892501));
		if (index < 0 || index > array.Length)
			throw new ArgumentOutOfRangeException(StringTable.bvwc(-1061101776), 0, StringTable.bvwc(-1060900555));
		// The room left after index must hold every filter. For example, a 5-slot array with index
		// 3 rejects a list of 3.
		if (array.Length - index < Count)
			throw new ArgumentException(StringTable.bvwc(-1061101813), StringTable.bvwc(-1061105507));

		for (int i = 0, count = Count; i < count; i++)
			array[index + i] = this[i];
	}

	/// <summary>
	/// Returns an enumerator that iterates through the collection.
	/// </summary>
	/// <returns>An enumerator that can be used to iterate through the collection.</returns>
	public FilterEnumerator GetFilterEnumerator()
	{
		return new FilterEnumerator(this);
	}

	internal StreamFilter GetLast(out int index)
	{
		int count = Count;

		if (count > 0)
		{
			index = count - 1;
			return this[index];
		}

		index = -1;
		return null;
	}

	void CheckIndex(int index)
	{
		// Casting to uint turns a negative index into a very large value, so a single comparison
		// rejects both negative and too-large indexes.
		if ((uint) index >= (uint) Count)
			throw new ArgumentOutOfRangeException(StringTable.bvwc(-1061105520), index, StringTable.bvwc(-1061105429));
	}

	void CheckInsertIndex(int index)
	{
		// Insert accepts index equal to Count, which means append.
		if ((uint) index > (uint) Count)
			throw new ArgumentOutOfRangeException(StringTable.bvwc(-1061105662), index, StringTable.bvwc(-1061105429));
	}

	#region GetVersion
	/// <summary>
	/// -2 marks empty and -1 marks a single name. For an array, GetDepth is used, so the enumerator
	/// only notices changes that alter this value.
	/// </summary>
	int GetVersion()
	{
		switch (ItemStorage)
		{
			case null:
				return -2;

			case BinarySequence:
				return -1;

			case PdfArray list:
				return list.GetDepth();
		}
		return -2;
	}
	#endregion

	#region SetItem
	/// <summary>
	/// Callers run CheckIndex first, so with a single name or empty storage only index 0 reaches
	/// here. Writing index 0 into an array of at most one entry collapses the storage back to a
	/// single name.
	/// </summary>
	void SetItem(int index, BinarySequence value)
	{
		switch (ItemStorage)
		{
			case BinarySequence filter:
				if (index == 0)
					ItemStorage = value;
				else
				{
					var list = PdfArray.bbxq();
					list.Add(filter);
					list[index, NameEntry] = value;
					ItemStorage = list;
				}
				break;

			case null:
				if (index != 0)
					CheckIndex(index);
				ItemStorage = value;
				break;

			case PdfArray list:
				if (index == 0 && list.Count <= 1)
					ItemStorage = value;
				else
				{
					if (list.IsReadOnly)
					{
						list = list.bbxw(true);
						list[index, NameEntry] = value;
						ItemStorage = list;
					}
					else
						list[index, NameEntry] = value;
				}
				break;
		}
	}
	#endregion

	#region InsertItem
	void InsertItem(int index, BinarySequence item)
	{
		switch (ItemStorage)
		{
			// A single name becomes a new array holding it, and the new name is then inserted
			// before it at index 0 or after it at index 1.
			case BinarySequence filter:
				{
					var list = PdfArray.bbxq();
					list.Add(filter);
					list.bbyi(index, NameEntry, item);
					ItemStorage = list;
					break;
				}

			case null:
				if (index != 0)
					CheckInsertIndex(index);
				ItemStorage = item;
				break;

			case PdfArray list:
				// A read-only array is copied with bbxw(true), edited, and stored, and the copy
				// replaces the shared original.
				if (list.IsReadOnly)
				{
					list = list.bbxw(true);
					list.bbyi(index, NameEntry, item);
					ItemStorage = list;
				}
				else
					list.bbyi(index, NameEntry, item);
				break;
		}
	}
	#endregion

	#region RemoveItem
	void RemoveItem(int index)
	{
		switch (ItemStorage)
		{
			case BinarySequence:
				if (index == 0)
					ItemStorage = null;
				else
					CheckIndex(index);
				break;

			case PdfArray list:
			{
				if (list.IsReadOnly)
				{
					list = list.bbxw(true);
					list.bbyg(index, NameEntry);
					ItemStorage = list;
				}
				else
					list.bbyg(index, NameEntry);

				// Shrinking to one entry unwraps it to a lone name and shrinking to zero clears
				// storage, which keeps Count and GetVersion consistent.
				switch (list.Count)
				{
					case 0:
						ItemStorage = null;
						break;
					case 1:
						ItemStorage = list[0];
						break;
				}
			}
			break;

			case null:
				CheckIndex(index);
				break;
		}
	}
	#endregion

	/// <summary>
	/// Returns a writable parameter dictionary for the filter at index. A missing one is created
	/// with PdfDictionary.bika, and a read-only one is replaced by bikr(true). In both cases the
	/// result is stored before it is returned.
	/// </summary>
	internal PdfDictionary GetOrCreateExtra(int index)
	{
		var currentValue = akge(index);
		if (currentValue != null && !currentValue.IsReadOnly)
			return currentValue;

		var newValue = currentValue == null ? PdfDictionary.bika() : currentValue.bikr(true);
		SetParameters(index, newValue);
		return newValue;
	}

	#region SetParameters
	/// <summary>
	/// Writes parameters at index. A lone dictionary is replaced at index 0. A non-null value at a
	/// higher index turns storage into an array with the old dictionary first, and a null value at
	/// a higher index changes nothing. After a null is written into an array, storage collapses to
	/// the last element or to null.
	/// </summary>
	void SetParameters(int index, PdfDictionary value)
	{
		switch (ExtendedStorage)
		{
			case PdfDictionary decodeParms:
				if (index == 0)
					ExtendedStorage = value;
				else if (value != null)
				{
					// The array is sized to index + 1 so that bbyf can write at index even when it
					// lies past the current entries.
					var list = PdfArray.bbxq(index + 1);
					ExtendedStorage = null;
					list.Add(decodeParms);
					ExtendedStorage = list;
					list.bbyf(index, ParametersEntry, value);
				}
				break;

			case null:
				if (value != null)
				{
					if (index == 0)
						ExtendedStorage = value;
					else
					{
						var list = PdfArray.bbxq(index + 1);
						ExtendedStorage = list;
						list.bbyf(index, ParametersEntry, value);
					}
				}
				break;

			case PdfArray list:
				// Index 0 with at most one entry replaces the whole storage. A null value beyond
				// the array's end is skipped, because a missing entry already means no parameters.
				if (index == 0 && list.Count <= 1)
					ExtendedStorage = value;
				else if (value != null || (uint) index < (uint) list.Count)
				{
					if (list.IsReadOnly)
						ExtendedStorage = list = list.bbxw(true);

					list.bbyf(index, ParametersEntry, value);

					if (value is null)
					{
						if (list.Count == 1)
						{
							var elem = list[0];
							list.RemoveAt(0);
							ExtendedStorage = elem;
						}
						else if (list.Count == 0)
							ExtendedStorage = null;
					}
				}
				break;
		}
	}
	#endregion

	#region InsertParameters
	/// <summary>
	/// Unlike SetParameters, this shifts later entries. A lone dictionary is always turned into an
	/// array when inserting at 0, so the dictionary moves to index 1. A null insert past index 0
	/// leaves it in place.
	/// </summary>
	void InsertParameters(int index, PdfDictionary value)
	{
		switch (ExtendedStorage)
		{
			case PdfDictionary decodeParms:
				if (index == 0 || value != null)
				{
					var list = PdfArray.bbxq(index + 1);
					ExtendedStorage = null;
					list.Add(decodeParms);
					ExtendedStorage = list;
					list.bbyi(index, ParametersEntry, value);
				}
				break;

			case null:
				if (value != null)
				{
					if (index == 0)
						ExtendedStorage = value;
					else
					{
						var list = PdfArray.bbxq(index + 1);
						ExtendedStorage = list;
						list.bbyi(index, ParametersEntry, value);
					}
				}
				break;

			case PdfArray list:
				// An empty array with index 0 is replaced by the value itself, which may be null.
				if (index == 0 && list.Count == 0)
					ExtendedStorage = value;
				else if (value != null || (uint) index < (uint) list.Count)
				{
					if (list.IsReadOnly)
						ExtendedStorage = list = list.bbxw(true);
					list.bbyi(index, ParametersEntry, value);
				}
				break;
		}
	}
	#endregion

	#region RemoveParameters
	/// <summary>
	/// Parameters beyond the stored entries are already absent, so only an in-range index changes
	/// anything. An array that drops to one or zero entries collapses as in RemoveItem.
	/// </summary>
	void RemoveParameters(int index)
	{
		switch (ExtendedStorage)
		{
			case PdfDictionary:
				if (index == 0)
					ExtendedStorage = null;
				break;

			case PdfArray list:
				if ((uint) index < (uint) list.Count)
				{
					if (list.IsReadOnly)
						ExtendedStorage = list = list.bbxw(true);

					list.bbyg(index, ParametersEntry);

					if (list.Count == 1)
					{
						var elem = list[0];
						list.RemoveAt(0);
						ExtendedStorage = elem;
					}
					else if (list.Count == 0)
						ExtendedStorage = null;
				}
				break;
		}
	}
	#endregion

	#region GetParametersCount
	int GetParametersCount()
	{
		return ExtendedStorage switch
		{
			null => 0,
			PdfDictionary => 1,
			PdfArray list => list.Count,
			_ => 0,
		};
	}
	#endregion

	#region Compact
	/// <summary>
	/// Parameter entries past the last filter are removed first, from highest to lowest so earlier
	/// indexes stay valid. For example, 2 filters and 4 entries remove index 3, then index 2. Then
	/// the parameters of every filter whose IsEmpty returns true are cleared.
	/// </summary>
	internal void Compact()
	{
		var count = Count;
		for (int i = GetParametersCount() - 1; i >= count; i--)
			RemoveParameters(i);
		for (int i = count - 1; i >= 0; i--)
			if (this[i].IsEmpty())
				SetParameters(i, null);
	}
	#endregion

	bool ICollection<StreamFilter>.IsReadOnly
	{
		get { return false; }
	}

	IEnumerator<StreamFilter> IEnumerable<StreamFilter>.GetEnumerator()
	{
		return GetFilterEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetFilterEnumerator();
	}

	/// <summary>
	/// Provides an enumerator that supports a simple iteration over a <see cref="FilterCollection">FilterCollection</see>.
	/// </summary>
	public struct FilterEnumerator : IEnumerator<StreamFilter>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly FilterCollection list;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly int version;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int index;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private StreamFilter current;

		internal FilterEnumerator(FilterCollection list)
		{
			this.list = list;
			version = list.GetVersion();
			index = 0;
			current = null;
		}

		public StreamFilter Current => current;

		public bool MoveNext()
		{
			var localList = list;

			// The fast path runs while the version is unchanged and the index is in range.
			// Anything else goes to MoveNextRare, which either throws or ends the enumeration.
			if (version == localList.GetVersion() && (uint) index < (uint) localList.Count)
			{
				current = localList[index];
				index++;
				return true;
			}

			return MoveNextRare();
		}

		bool MoveNextRare()
		{
			if (version != list.GetVersion())
				throw new InvalidOperationException(StringTable.bvwc(-1060961888));

			// Setting index to Count + 1 marks the end, so IEnumerator.Current throws after
			// enumeration finishes, just as it does before the first MoveNext.
			index = list.Count + 1;
			current = null;
			return false;
		}

		public void Dispose()
		{
		}

		object IEnumerator.Current
		{
			get
			{
				if (index == 0 || index == list.Count + 1)
					throw new InvalidOperationException(StringTable.bvwc(-1060961796));
				return Current;
			}
		}

		void IEnumerator.Reset()
		{
			if (version != list.GetVersion())
				throw new InvalidOperationException(StringTable.bvwc(-1060961888));

			index = 0;
			current = null;
		}
	}
}
