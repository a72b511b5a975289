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
			ArgumentValidator.aprz(value, ResourceStrings.GetString(-1865273197));
			SetFilterName(index, value.azgk());
			// Decode parameters are deep-copied so the incoming filter's dictionary is never
			// shared between chains.
			SetDecodeParms(index, value.azgl()?.Copy(true));
		}
	}

	public void Insert(int index, FilterBase item)
	{
		ValidateInsertIndex(index);
		ArgumentValidator.aprz(item, ResourceStrings.GetString(-1865292413));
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
		ArgumentValidator.aprz(array, ResourceStrings.GetString(-1865303870));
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
/// <summary>
/// Holds embedded bytes as given. GetData returns the same array, not a copy.
/// </summary>
internal sealed class RawData : CurveSetBase, System.IEquatable<RawData>
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly byte[] data;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly bool isText;

	public RawData(byte[] bytes)
		: this(bytes, false, FixedDataKind.Unknown)
	{
	}

	public RawData(byte[] bytes, bool isText)
		: this(bytes, isText, FixedDataKind.Unknown)
	{
	}

	public RawData(byte[] bytes, bool isText, FixedDataKind kind)
		: base(CurveKind.Data, kind)
	{
		data = bytes ?? throw new System.ArgumentException(ResourceStrings.GetString(-1865258475));
		this.isText = isText;
	}

	public byte[] GetData()
	{
		return data;
	}

	public bool IsText()
	{
		return isText;
	}

	public string? GetText()
	{
		if (!IsText())
		{
			return null;
		}
		// Text is decoded as ASCII, so bytes above 127 do not round-trip.
		return System.Text.Encoding.ASCII.GetString(GetData(), 0, GetData().Length);
	}

	public override bool Equals(CurveSetBase? other)
	{
		if (other is RawData rawData)
		{
			return Equals(rawData);
		}
		return false;
	}

	public bool Equals(RawData? other)
	{
		if (other == null)
		{
			return false;
		}
		if (object.ReferenceEquals(this, other))
		{
			return true;
		}
		// Equal only when the base state, the byte content and the text flag all match.
		if (base.Equals((CurveSetBase?)other) && System.MemoryExtensions.SequenceEqual<byte>(System.MemoryExtensions.AsSpan<byte>(GetData()), (System.ReadOnlySpan<byte>)other.GetData()))
		{
			return IsText() == other.IsText();
		}
		return false;
	}

	public override bool Equals(object? obj)
	{
		if (obj is RawData rawData)
		{
			return Equals(rawData);
		}
		return false;
	}

	public override int GetHashCode()
	{
		return HashCombiner.ufb<CurveKind, byte[], bool>(GetIdentity(), GetData(), IsText());
	}
}
internal sealed class BiDictionary<T0, T1> where T0 : struct where T1 : struct
{
	private readonly System.Collections.Generic.Dictionary<T0, T1> forwardMap = new System.Collections.Generic.Dictionary<T0, T1>();

	private readonly System.Collections.Generic.Dictionary<T1, T0> reverseMap = new System.Collections.Generic.Dictionary<T1, T0>();

	public System.Collections.Generic.Dictionary<T0, T1> ForwardMap => forwardMap;

	public System.Collections.Generic.Dictionary<T1, T0> ReverseMap => reverseMap;

	public void ClearAll()
	{
		ForwardMap.Clear();
		ReverseMap.Clear();
	}

	/// <summary>
	/// Every pair goes into both maps. Dictionary.Add throws on a key already present in either
	/// direction.
	/// </summary>
	public void AddPair(T0 key0, T1 key1)
	{
		ForwardMap.Add(key0, key1);
		ReverseMap.Add(key1, key0);
	}

	public bool TryGetByFirst(T0 key0, out T1 key1)
	{
		return ForwardMap.TryGetValue(key0, out key1);
	}

	public bool TryGetBySecond(T1 key1, out T0 key0)
	{
		return ReverseMap.TryGetValue(key1, out key0);
	}

	public bool ContainsFirst(T0 key0)
	{
		return ForwardMap.ContainsKey(key0);
	}

	public bool ContainsSecond(T1 key1)
	{
		return ReverseMap.ContainsKey(key1);
	}
}
internal sealed partial class RadialShading : ExtGStateResource
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor CoordsKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864700007), PdfObjectType2.Array, 195, PdfVersion.PDF_1_0, PdfRequirement.Required);

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor BackgroundKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864700020), PdfObjectType2.Array, 195, PdfVersion.PDF_1_0, PdfRequirement.Optional);

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor FunctionKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864699905), PdfObjectType2.Array | PdfObjectType2.Dictionary | PdfObjectType2.Stream, 195, PdfVersion.PDF_1_0, PdfRequirement.Required);

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor ExtendKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864699936), PdfObjectType2.Array, 195, PdfVersion.PDF_1_0, PdfRequirement.Optional);

	static RadialShading()
	{
		DataSource2.bnmd(TypeFactory.axri<RadialShading>((PdfDictionary old) => new RadialShading(old)));
	}

	private RadialShading(PdfDictionary dictionary)
		: base(dictionary)
	{
	}

	public RadialShading(Point2D initialPoint, double initialRadius, Point2D endPoint, double endRadius, ColorSpace3? colorSpace = null)
		: base(ContentKind2.Radial, colorSpace)
	{
		if (initialRadius < 0.0)
		{
			throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(-1864702974), initialRadius, ResourceStrings.GetString(-1864961970));
		}
		if (endRadius < 0.0)
		{
			throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(-1864702857), endRadius, ResourceStrings.GetString(-1864961970));
		}
		// Coords are stored as [x0, y0, r0, x1, y1, r1]; the accessors below index into this
		// layout.
		SetCoords(new DoubleVector(6)
		{
			initialPoint.X(),
			initialPoint.Y(),
			initialRadius,
			endPoint.X(),
			endPoint.Y(),
			endRadius
		});
	}

	public RadialShading(Point2D initialPoint, double initialRadius, Point2D endPoint, double endRadius, params ColorStop[] gradientStops)
		: this(initialPoint, initialRadius, endPoint, endRadius, (System.Collections.Generic.IList<ColorStop>)gradientStops)
	{
	}

	public RadialShading(Point2D initialPoint, double initialRadius, Point2D endPoint, double endRadius, ColorValue4 initialColor, ColorValue4 endColor)
		: this(initialPoint, initialRadius, endPoint, endRadius, new ColorStop(initialColor, 0.0), new ColorStop(endColor, 1.0))
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override ContentKind2 ShadingType()
	{
		return ContentKind2.Radial;
	}

	private void SetCoords(DoubleVector coords)
	{
		bmkd.SetInheritableValue(CoordsKey, coords.aven.cpuf(false));
	}

	public Point2D GetStart()
	{
		DoubleVector coords = GetCoords();
		return new Point2D(coords[0], coords[1]);
	}

	public void SetStart(Point2D value)
	{
		DoubleVector coords = GetCoords();
		// When cptg holds on the source, a new six-value vector is stored instead of writing into
		// the existing one.
		if (coords.Source.cptg())
		{
			SetCoords(new DoubleVector(6)
			{
				value.X(),
				value.Y(),
				coords[2],
				coords[3],
				coords[4],
				coords[5]
			});
		}
		else
		{
			coords[0] = value.X();
			coords[1] = value.Y();
		}
	}

	public double GetStartRadius()
	{
		return GetCoords()[2];
	}

	public void SetStartRadius(double value)
	{
		if (value < 0.0)
		{
			throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(-1864702879), value, StringFormatter.ames(ResourceStrings.GetString(-1864702890)));
		}
		DoubleVector coords = GetCoords();
		if (coords.Source.cptg())
		{
			SetCoords(new DoubleVector(6)
			{
				coords[0],
				coords[1],
				value,
				coords[3],
				coords[4],
				coords[5]
			});
		}
		else
		{
			coords[2] = value;
		}
	}

	public Point2D GetEnd()
	{
		DoubleVector coords = GetCoords();
		return new Point2D(coords[3], coords[4]);
	}

	public void SetEnd(Point2D value)
	{
		DoubleVector coords = GetCoords();
		if (coords.Source.cptg())
		{
			SetCoords(new DoubleVector(6)
			{
				coords[0],
				coords[1],
				coords[2],
				value.X(),
				value.Y(),
				coords[5]
			});
		}
		else
		{
			coords[3] = value.X();
			coords[4] = value.Y();
		}
	}

	public double GetEndRadius()
	{
		return GetCoords()[5];
	}

	public void SetEndRadius(double value)
	{
		if (value < 0.0)
		{
			throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(-1864702908), value, StringFormatter.ames(ResourceStrings.GetString(-1864702903)));
		}
		DoubleVector coords = GetCoords();
		if (coords.Source.cptg())
		{
			SetCoords(new DoubleVector(6)
			{
				coords[0],
				coords[1],
				coords[2],
				coords[3],
				coords[4],
				value
			});
		}
		else
		{
			coords[5] = value;
		}
	}

	public void SetBackground(Background background)
	{
		// bkro removes the Background entry instead of storing it.
		bmkd.SetInheritableValue(BackgroundKey, (background == Background.bkro) ? null : new PointList2(1)
		{
			background
		}.ccse);
	}

	public System.Collections.Generic.IList<FunctionItem> GetFunctions()
	{
		return bmkt(FunctionKey);
	}

	public void SetFunctions(System.Collections.Generic.IList<FunctionItem> value)
	{
		PdfKeyDescriptor key = FunctionKey;
		// A null or empty function list is rejected; Function is a required key.
		bmku(key, (value != null && value.Count != 0) ? value : throw new System.ArgumentNullException(ResourceStrings.GetString(-1864702791)), 1);
	}

	private void SetExtend(FlagArray? extend)
	{
		// Exactly two flags are required. Both false removes the key, which reads back the same
		// because the getters default to false.
		bmkd.SetInheritableValue(ExtendKey, (extend == null) ? null : ((extend.Count == 2) ? ((!extend[0] && !extend[1]) ? null : extend.yuh.cpuf(false)) : throw new System.ArgumentException(StringFormatter.amen(2), ResourceStrings.GetString(-1864702802))));
	}

	public bool GetExtendStart()
	{
		return GetExtend()?[0] ?? false;
	}

	public void SetExtendStart(bool value)
	{
		// The other flag is read back first so that only one end changes.
		SetExtend(new FlagArray()
		{
			value,
			GetExtendEnd()
		});
	}

	public bool GetExtendEnd()
	{
		return GetExtend()?[1] ?? false;
	}

	public void SetExtendEnd(bool value)
	{
		SetExtend(new FlagArray()
		{
			GetExtendStart(),
			value
		});
	}

	private protected override ComparisonState CreateShape()
	{
		double num = GetStartRadius();
		double num2 = GetEndRadius();
		// With both radii zero every circle is a point, so there is nothing to paint.
		if (num == 0.0 && num2 == 0.0)
		{
			return ComparisonState.Default;
		}
		RadialIntersector intersector = new RadialIntersector(GetStart(), num, GetEnd(), num2, GetBackground(), ListHelper.cfor(GetFunctions()), GetExtendStart(), GetExtendEnd());
		if (intersector.IsDegenerate())
		{
			return ComparisonState.Default;
		}
		return intersector;
	}

	private sealed class RadialIntersector : BoundedFiller
	{
		private readonly double startX;

		private readonly double startY;

		private readonly double startRadius;

		private readonly double deltaX;

		private readonly double deltaY;

		private readonly double deltaRadius;

		private readonly double startRadiusSquared;

		private readonly double radiusProduct;

		private readonly double denominator;

		public RadialIntersector(Point2D start, double startRadius, Point2D end, double endRadius, Background background, ColorTransform transform, bool extendStart, bool extendEnd)
			: base(background, transform, extendStart, extendEnd)
		{
			startX = start.X();
			startY = start.Y();
			this.startRadius = startRadius;
			deltaX = end.X() - startX;
			deltaY = end.Y() - startY;
			deltaRadius = endRadius - this.startRadius;
			startRadiusSquared = this.startRadius * this.startRadius;
			radiusProduct = this.startRadius * deltaRadius;
			denominator = deltaX * deltaX + deltaY * deltaY - deltaRadius * deltaRadius;
		}

		/// <summary>
		/// A zero leading coefficient turns the quadratic into a linear equation. CreateShape then
		/// falls back to the default state instead of dividing by zero.
		/// </summary>
		public bool IsDegenerate()
		{
			return denominator == 0.0;
		}

		/// <summary>
		/// Solves for the gradient parameter t where the point lies on the circle centred at start
		/// + t·delta with radius startRadius + t·deltaRadius. That is the quadratic denominator·t²
		/// − 2·half·t + constant = 0, so t = (half ± √discriminant) / denominator. For example,
		/// start and end at (0,0) with radii 0 and 10 give denominator −100. The point (5,0) then
		/// gives half 0, constant 25, roots −0.5 and 0.5, and t 0.5 (radius 5).
		/// </summary>
		protected override bool TryComputeBound(double x, double y, out double t)
		{
			double offsetX = x - startX;
			double offsetY = y - startY;
			double half = offsetX * deltaX + offsetY * deltaY + radiusProduct;
			double constant = offsetX * offsetX + offsetY * offsetY - startRadiusSquared;
			double discriminant = half * half - denominator * constant;
			if (discriminant < 0.0)
			{
				t = double.NaN;
				return false;
			}
			double root = System.Math.Sqrt(discriminant);
			double lower = (half + root) / denominator;
			double upper = (half - root) / denominator;
			if (lower > upper)
			{
				double swap = upper;
				upper = lower;
				lower = swap;
			}
			// The larger root is tried first, so where two circles cover the point the later one
			// wins. A root is accepted only if it lies in [0,1] or the matching extend flag allows
			// it, and only if the circle's radius at that t is not negative.
			if (upper >= 0.0 && (upper <= 1.0 || extendsAbove) && startRadius + upper * deltaRadius >= 0.0)
			{
				t = upper;
				return true;
			}
			if (lower >= 0.0 && (lower <= 1.0 || extendsAbove) && startRadius + lower * deltaRadius >= 0.0)
			{
				t = lower;
				return true;
			}
			// Negative roots are used only when the gradient extends before the start circle.
			if (lower < 0.0 && extendsBelow && startRadius + lower * deltaRadius >= 0.0)
			{
				t = lower;
				return true;
			}
			if (upper < 0.0 && extendsBelow && startRadius + upper * deltaRadius >= 0.0)
			{
				t = upper;
				return true;
			}
			t = double.NaN;
			return false;
		}
	}
}
internal static class StringExtensions2
{
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static int IndexOfChar(this string haystack, char needle, System.StringComparison comparison)
	{
		// Goes through the string overload because .NET Standard 2.0 has no char overload of
		// IndexOf that takes a StringComparison.
		return haystack.IndexOf(needle.ToString(), comparison);
	}
}
