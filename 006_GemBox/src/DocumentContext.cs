[System.Runtime.InteropServices.ComVisible(false)]
[System.Diagnostics.DebuggerTypeProxy(typeof(GemBox.Collections.EnumerableDebugView<>))]
internal abstract partial class DocumentContext : System.Collections.Generic.IList<FilterBase>
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private protected abstract Operand? PrimaryItems { get; set; }

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private protected abstract Operand? SecondaryItems { get; set; }

	private protected DocumentContext()
	{
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly RequirementWrapper FilterNameRequirement = new RequirementWrapper(PdfObjectType2.Name, 28, PdfRequirement.Required);

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly RequirementWrapper DecodeParmsRequirement = new RequirementWrapper(PdfObjectType2.Dictionary | PdfObjectType2.Null, 28, PdfRequirement.Optional);

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal CryptFilter? CryptFilter
	{
		get
		{
			if (Count > 0)
			{
				FilterBase filter = this[0];
				// A crypt filter counts only when it is the first filter in the chain.
				if (filter.FilterType == FilterName.Crypt)
				{
					return (CryptFilter)filter;
				}
			}
			return null;
		}
	}

	internal bool CanReadAll()
	{
		return System.Linq.Enumerable.All(this, (FilterBase filter) => filter.CanDecode(FileAccessMode.Read));
	}

	internal System.IO.Stream DecodeStream(System.IO.Stream stream, FileAccessMode mode, DecodeContext2? context, System.Predicate<FilterBase>? predicate)
	{
		int num = 0;
		// Only the first cwbq filters are applied when a context is given, otherwise all of them.
		// They run in list order, each wrapping the stream returned by the previous one.
		for (int i = context?.cwbq ?? Count; num < i; num++)
		{
			FilterBase filter = this[num];
			if (predicate == null || predicate(filter))
			{
				stream = filter.OpenDecodedStream(mode, stream, context);
			}
		}
		// Decoded streams other than memory streams are wrapped in a buffer before being returned.
		if (!(stream is System.IO.MemoryStream))
		{
			return new System.IO.BufferedStream(stream);
		}
		return stream;
	}

	public FilterBase AddFilter(FilterName name)
	{
		int count = Count;
		InsertFilterName(count, EnumConverter.aqzf<FilterName>(name));
		return this[count];
	}

	public TPdfFilter AddFilterOfType<TPdfFilter>() where TPdfFilter : FilterBase
	{
		return (TPdfFilter)AddFilter(FilterBase.azgg(typeof(TPdfFilter)));
	}

	public int Count
	{
		get
		{
			Operand? items = PrimaryItems;
			if (items is Utf8Sequence)
			{
				return 1;
			}
			if (items is PdfArray array)
			{
				return array.Count;
			}
			return 0;
		}
	}

	public FilterBase this[int index]
	{
		get
		{
			ValidateIndex(index);
			return FilterBase.azgh(GetFilterNameAt(index), this, index);
		}
		set
		{
			ValidateIndex(index);
			ArgumentValidator.NotNull(value, ResourceStrings.GetString(-1865273197));
			SetFilterName(index, value.azgk());
			// Decode parameters are deep-copied so the incoming filter's dictionary is never
			// shared between chains.
			SetDecodeParms(index, value.azgl()?.Copy(true));
		}
	}

	public void Insert(int index, FilterBase item)
	{
		ValidateInsertIndex(index);
		ArgumentValidator.NotNull(item, ResourceStrings.GetString(-1865292413));
		InsertFilterName(index, item.azgk());
		InsertDecodeParms(index, item.azgl()?.Copy(true));
	}

	public void Add(FilterBase item)
	{
		Insert(Count, item);
	}

	public void RemoveAt(int index)
	{
		ValidateIndex(index);
		RemoveFilterName(index);
		RemoveDecodeParms(index);
	}

	public int IndexOf(FilterBase item)
	{
		// Membership is decided by the filter's owning collection, not by value equality. The
		// index comes from the filter itself.
		if (item == null || !object.ReferenceEquals(item.azgi(), this))
		{
			return -1;
		}
		return item.azgj();
	}

	public bool Remove(FilterBase item)
	{
		int num = IndexOf(item);
		if (num >= 0)
		{
			RemoveAt(num);
			return true;
		}
		return false;
	}

	public void Clear()
	{
		PrimaryItems = null;
		SecondaryItems = null;
	}

	public bool Contains(FilterBase item)
	{
		if (item != null)
		{
			return object.ReferenceEquals(item.azgi(), this);
		}
		return false;
	}

	public void CopyTo(FilterBase[] array, int arrayIndex)
	{
		ArgumentValidator.NotNull(array, ResourceStrings.GetString(-1865303870));
		// arrayIndex may equal the array length, which is valid when there are no filters to copy.
		if (arrayIndex < 0 || arrayIndex > array.Length)
		{
			throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(-1864712530), 0, ResourceStrings.GetString(-1864961970));
		}
		if (array.Length - arrayIndex < Count)
		{
			throw new System.ArgumentException(ResourceStrings.GetString(-1864712557), ResourceStrings.GetString(-1864712935));
		}
		int i = 0;
		for (int count = Count; i < count; i++)
		{
			array[arrayIndex + i] = this[i];
		}
	}

	public FilterEnumerator GetFilterEnumerator()
	{
		return new FilterEnumerator(this);
	}

	internal FilterBase? GetLast(out int index)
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

	private void ValidateIndex(int index)
	{
		// The unsigned cast also rejects negative indices with a single comparison.
		if ((uint)index >= (uint)Count)
		{
			throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(-1864712946), index, ResourceStrings.GetString(-1864712845));
		}
	}

	private void ValidateInsertIndex(int index)
	{
		if ((uint)index > (uint)Count)
		{
			throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(-1864712804), index, ResourceStrings.GetString(-1864712845));
		}
	}

	/// <summary>
	/// Returns −1 for a lone name, −2 for no filters, otherwise the array's own counter. Changing
	/// the storage form therefore also invalidates running enumerators.
	/// </summary>
	private int GetVersion()
	{
		Operand? items = PrimaryItems;
		if (items is Utf8Sequence)
		{
			return -1;
		}
		if (items is PdfArray array)
		{
			return array.cptc();
		}
		return -2;
	}

	private void SetFilterName(int index, Utf8Sequence? name)
	{
		Operand? items = PrimaryItems;
		Utf8Sequence? single = items as Utf8Sequence;
		if (single != null)
		{
			if (index == 0)
			{
				PrimaryItems = name;
				return;
			}
			PdfArray array = PdfArray.cdkw();
			array.Add(single);
			array[index, FilterNameRequirement] = name;
			PrimaryItems = array;
		}
		else if (items is PdfArray existing)
		{
			// The Filter entry is kept as a lone name whenever the array would hold only one
			// element; Count treats both forms alike.
			if (index == 0 && (existing.Count == 0 || existing.Count == 1))
			{
				PrimaryItems = name;
				return;
			}
			// Read-only arrays are never changed in place. A deep copy is edited and stored
			// instead, here and in the other writers below.
			if (existing.IsReadOnly)
			{
				PdfArray copy = existing.cdlc(true)!;
				copy[index, FilterNameRequirement] = name;
				PrimaryItems = copy;
			}
			else
			{
				existing[index, FilterNameRequirement] = name;
			}
		}
		else if (items == null)
		{
			if (index == 0)
			{
				PrimaryItems = name;
			}
			else
			{
				ValidateIndex(index);
			}
		}
	}

	private void InsertFilterName(int index, Utf8Sequence? name)
	{
		Operand? items = PrimaryItems;
		Utf8Sequence? single = items as Utf8Sequence;
		PdfArray array;
		if (single != null)
		{
			array = PdfArray.cdkw();
			array.Add(single);
			array.cdlo(index, FilterNameRequirement, name);
			PrimaryItems = array;
		}
		else if (items is PdfArray existing)
		{
			if (existing.IsReadOnly)
			{
				array = existing.cdlc(true)!;
				array.cdlo(index, FilterNameRequirement, name);
				PrimaryItems = array;
			}
			else
			{
				existing.cdlo(index, FilterNameRequirement, name);
			}
		}
		else if (items == null)
		{
			if (index == 0)
			{
				PrimaryItems = name;
			}
			else
			{
				ValidateInsertIndex(index);
			}
		}
	}

	private void RemoveFilterName(int index)
	{
		Operand? items = PrimaryItems;
		if (items is Utf8Sequence)
		{
			if (index == 0)
			{
				PrimaryItems = null;
			}
			else
			{
				ValidateIndex(index);
			}
			return;
		}
		if (items is PdfArray array)
		{
			if (array.IsReadOnly)
			{
				array = array.cdlc(true)!;
				array.cdlm(index, FilterNameRequirement);
				PrimaryItems = array;
			}
			else
			{
				array.cdlm(index, FilterNameRequirement);
			}
			if (array.Count == 0)
			{
				PrimaryItems = null;
				return;
			}
			// A one-element array collapses back to the lone name it holds.
			if (array.Count == 1)
			{
				PrimaryItems = array[0];
			}
		}
		else if (items == null)
		{
			ValidateIndex(index);
		}
	}

	/// <summary>
	/// Always returns a writable dictionary, creating one or replacing a read-only one with a copy
	/// stored at the same index.
	/// </summary>
	internal PdfDictionary EnsureDecodeParms(int index)
	{
		PdfDictionary? decodeParms = GetDecodeParmsAt(index);
		if (decodeParms != null && !decodeParms.IsReadOnly)
		{
			return decodeParms;
		}
		if (decodeParms == null)
		{
			decodeParms = PdfDictionary.Create();
		}
		else
		{
			decodeParms = decodeParms.Copy(true)!;
		}
		SetDecodeParms(index, decodeParms);
		return decodeParms;
	}

	private void SetDecodeParms(int index, PdfDictionary? decodeParms)
	{
		Operand? items = SecondaryItems;
		PdfDictionary? single = items as PdfDictionary;
		if (single != null)
		{
			if (index == 0)
			{
				SecondaryItems = decodeParms;
			}
			else if (decodeParms != null)
			{
				PdfArray array = PdfArray.cdkw(index + 1);
				SecondaryItems = null;
				array.Add(single);
				SecondaryItems = array;
				array.cdll(index, DecodeParmsRequirement, decodeParms);
			}
		}
		else if (items is PdfArray existing)
		{
			// An array holding at most one entry is replaced by a lone value, so a single filter's
			// parameters are stored directly.
			if (index == 0 && (existing.Count == 0 || existing.Count == 1))
			{
				SecondaryItems = decodeParms;
				return;
			}
			// A null beyond the end of the array is already implied, so nothing is written and the
			// array is not padded.
			if (decodeParms == null && index >= existing.Count)
			{
				return;
			}
			if (existing.IsReadOnly)
			{
				SecondaryItems = existing = existing.cdlc(true)!;
			}
			existing.cdll(index, DecodeParmsRequirement, decodeParms);
			if (decodeParms == null)
			{
				if (existing.Count == 0)
				{
					SecondaryItems = null;
					return;
				}
				// The last remaining entry is taken out of the array before it becomes the lone
				// value.
				if (existing.Count == 1)
				{
					Operand? remaining = existing[0];
					existing.RemoveAt(0);
					SecondaryItems = remaining;
				}
			}
		}
		else if (items == null && decodeParms != null)
		{
			if (index == 0)
			{
				SecondaryItems = decodeParms;
				return;
			}
			PdfArray array = PdfArray.cdkw(index + 1);
			SecondaryItems = array;
			array.cdll(index, DecodeParmsRequirement, decodeParms);
		}
	}

	private void InsertDecodeParms(int index, PdfDictionary? decodeParms)
	{
		Operand? items = SecondaryItems;
		PdfDictionary? single = items as PdfDictionary;
		PdfArray array;
		if (single != null)
		{
			// With a lone dictionary, inserting null after it changes nothing. Inserting at index
			// 0 still builds an array so that the existing dictionary moves to index 1 with its
			// filter.
			if (index == 0 || decodeParms != null)
			{
				array = PdfArray.cdkw(index + 1);
				SecondaryItems = null;
				array.Add(single);
				SecondaryItems = array;
				array.cdlo(index, DecodeParmsRequirement, decodeParms);
			}
		}
		else if (items is PdfArray existing)
		{
			// An empty array with an insert at the front holds just the new value.
			if (index == 0 && existing.Count == 0)
			{
				SecondaryItems = decodeParms;
				return;
			}
			if (decodeParms == null && index >= existing.Count)
			{
				return;
			}
			if (existing.IsReadOnly)
			{
				SecondaryItems = existing = existing.cdlc(true)!;
			}
			existing.cdlo(index, DecodeParmsRequirement, decodeParms);
		}
		else if (items == null && decodeParms != null)
		{
			if (index == 0)
			{
				SecondaryItems = decodeParms;
				return;
			}
			array = PdfArray.cdkw(index + 1);
			SecondaryItems = array;
			array.cdlo(index, DecodeParmsRequirement, decodeParms);
		}
	}

	private void RemoveDecodeParms(int index)
	{
		Operand? items = SecondaryItems;
		if (items is PdfDictionary)
		{
			if (index == 0)
			{
				SecondaryItems = null;
			}
			return;
		}
		if (items is PdfArray array && index >= 0 && index < array.Count)
		{
			if (array.IsReadOnly)
			{
				SecondaryItems = array = array.cdlc(true)!;
			}
			array.cdlm(index, DecodeParmsRequirement);
			if (array.Count == 0)
			{
				SecondaryItems = null;
			}
			else if (array.Count == 1)
			{
				items = array[0];
				array.RemoveAt(0);
				SecondaryItems = items!;
			}
		}
	}

	private int GetDecodeParmsCount()
	{
		Operand? items = SecondaryItems;
		if (items is PdfDictionary)
		{
			return 1;
		}
		if (items is PdfArray array)
		{
			return array.Count;
		}
		return 0;
	}

	internal void Normalize()
	{
		int count = Count;
		// Surplus decode parameter entries beyond the filter count are dropped from the end. Going
		// backwards keeps the indices still to visit unchanged while the array shrinks or
		// collapses.
		for (int num = GetDecodeParmsCount() - 1; num >= count; num--)
		{
			RemoveDecodeParms(num);
		}
		// Runs backwards so that collapsing a one-element array into a lone dictionary never moves
		// an entry that is still to be visited.
		for (int num2 = count - 1; num2 >= 0; num2--)
		{
			if (this[num2].__n849029cdf8e187cb2feb8d14())
			{
				SetDecodeParms(num2, null);
			}
		}
	}

	bool System.Collections.Generic.ICollection<FilterBase>.IsReadOnly => false;

	System.Collections.Generic.IEnumerator<FilterBase> System.Collections.Generic.IEnumerable<FilterBase>.GetEnumerator()
	{
		return GetFilterEnumerator();
	}

	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
	{
		return GetFilterEnumerator();
	}

	public struct FilterEnumerator : System.Collections.Generic.IEnumerator<FilterBase>, System.Collections.IEnumerator, System.IDisposable
	{
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private readonly DocumentContext collection;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private readonly int version;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private int position;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private FilterBase? current;

		public FilterBase Current => current;

		object System.Collections.IEnumerator.Current
		{
			get
			{
				// Position 0 means before the first item and Count + 1 means past the end. The
				// non-generic Current throws in both states, while the generic one returns null.
				if (position == 0 || position == collection.Count + 1)
				{
					throw new System.InvalidOperationException(ResourceStrings.GetString(-1865088131));
				}
				return Current;
			}
		}

		internal FilterEnumerator(DocumentContext context)
		{
			collection = context;
			version = context.GetVersion();
			position = 0;
			current = null;
		}

		public bool MoveNext()
		{
			if (version == collection.GetVersion())
			{
				uint num = (uint)position;
				DocumentContext context = collection;
				if (num < (uint)context.Count)
				{
					current = context[position];
					position++;
					return true;
				}
			}
			return MoveNextRare();
		}

		private bool MoveNextRare()
		{
			if (version != collection.GetVersion())
			{
				throw new System.InvalidOperationException(ResourceStrings.GetString(-1865088207));
			}
			// Parks the enumerator past the end so that later calls keep returning false.
			position = collection.Count + 1;
			current = null;
			return false;
		}

		public void Dispose()
		{
		}

		void System.Collections.IEnumerator.Reset()
		{
			if (version != collection.GetVersion())
			{
				throw new System.InvalidOperationException(ResourceStrings.GetString(-1865088207));
			}
			position = 0;
			current = null;
		}
	}
}
