/// <summary>
/// Wraps PDF string bytes in GlyphKey. Each key pairs a literal-or-hexadecimal flag with one of
/// three backings: a whole array, a range of a shared array, or a chunked buffer. All shared
/// members work through the ByteSegment view that GetSegment returns, whether they build, slice,
/// reverse, join, compare, enumerate or decode a key. The rest of the file holds smaller
/// spreadsheet pieces: two binary records that read and write fields in a fixed order, data
/// holders, a capability table, and a black-point color adaptation. It also holds a shared-string
/// XML writer, lazily decided trial state, and a drawable whose clip is computed on first request.
/// </summary>
internal abstract class GlyphKey : ValueNodeBase, System.Collections.Generic.IEnumerable<byte>, System.Collections.IEnumerable
{
	/// <summary>
	/// Set at construction and never changed. Concatenation and DebuggerDisplayValue read it, but
	/// equality and hashing ignore it.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly BinaryEncoding encoding;

	/// <summary>
	/// Shared zero-length literal key that Create(string) returns for empty text instead of
	/// allocating.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static readonly GlyphKey Empty = Create(BinaryEncoding.Literal, System.Array.Empty<byte>());

	/// <summary>
	/// Built once from a label string, encoded with the symbol encoding, and marked literal.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static readonly GlyphKey Default = Create(StringTable.GetLabel(-535649525), (IStringEncoder)FontEncodings.GetSymbolEncoding(), BinaryEncoding.Literal);

	internal GlyphKey(BinaryEncoding encoding)
	{
		this.encoding = encoding;
	}

	public BinaryEncoding GetEncoding()
	{
		return encoding;
	}

	/// <summary>
	/// Every GlyphKey reports the PDF string object type whatever its backing or encoding; sealed
	/// so no subclass can change it.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public sealed override PdfObjectType GetUnderlying()
	{
		return PdfObjectType.String;
	}

	/// <summary>
	/// Encodes text with the caller's encoder through ele.avwr and wraps the resulting array. Null
	/// text or a null encoder throws before any encoding.
	/// </summary>
	public static GlyphKey Create(string text, IStringEncoder encoder, BinaryEncoding encoding)
	{
		ArgumentGuard.ThrowIfNull(text, StringTable.GetLabel(-535592758));
		ArgumentGuard.ThrowIfNull(encoder, StringTable.GetLabel(-535575545));
		return Create(encoding, ele.avwr(encoder, System.MemoryExtensions.AsSpan(text)));
	}

	/// <summary>
	/// Chooses the encoder itself: bmkd when EncodingProvider.bmki accepts the text, otherwise
	/// bmke, and always marks the result literal. Empty text short-circuits to the shared Empty
	/// key; null throws.
	/// </summary>
	public static GlyphKey Create(string text)
	{
		ArgumentGuard.ThrowIfNull(text, StringTable.GetLabel(-535592758));
		if (text.Length <= 0)
		{
			return Empty;
		}
		return Create(BinaryEncoding.Literal, ele.avwr((IStringEncoder)(EncodingProvider.bmki(System.MemoryExtensions.AsSpan(text)) ? EncodingProvider.bmkd() : EncodingProvider.bmke()), System.MemoryExtensions.AsSpan(text)));
	}

	/// <summary>
	/// Leaves the date formatting entirely to PdfDateConverter.apfc.
	/// </summary>
	public static GlyphKey Create(System.DateTimeOffset date)
	{
		return PdfDateConverter.apfc(date);
	}

	/// <summary>
	/// Null-tolerant form of Create(string) for optional values: null in gives null out, and empty
	/// text gives Empty.
	/// </summary>
	internal static GlyphKey CreateOrNull(string text)
	{
		if (text == null)
		{
			return null;
		}
		return Create(text);
	}

	/// <summary>
	/// Same shape as the encoder overload but goes through a codec with options; this overload has
	/// no null guard.
	/// </summary>
	internal static GlyphKey Create(string text, ITextCodec codec, EncodingOptions options, BinaryEncoding encoding)
	{
		return Create(encoding, ele.avwr(codec, options, System.MemoryExtensions.AsSpan(text)));
	}

	/// <summary>
	/// Uses the same bmki test as Create(string) to choose the codec, but does not special-case
	/// empty text.
	/// </summary>
	internal static GlyphKey Create(string text, EncodingOptions options)
	{
		return Create(text, (ITextCodec)(EncodingProvider.bmki(System.MemoryExtensions.AsSpan(text)) ? EncodingProvider.bmkd() : EncodingProvider.bmke()), options, BinaryEncoding.Literal);
	}

	/// <summary>
	/// Stores the array without copying, so later writes to it show through the key.
	/// </summary>
	internal static GlyphKey Create(BinaryEncoding encoding, byte[] bytes)
	{
		return new ArrayBytes(encoding, bytes);
	}

	internal static GlyphKey Create(BinaryEncoding encoding, ByteSegment segment)
	{
		return new SegmentBytes(encoding, segment);
	}

	internal static GlyphKey Create(BinaryEncoding encoding, BufferSegment buffer)
	{
		return new ChunkedBytes(encoding, buffer);
	}

	/// <summary>
	/// Length comes from the segment view, so for a slice it is the slice's length, not the size of
	/// the backing array.
	/// </summary>
	public int GetLength()
	{
		return GetSegment().zqb();
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal sealed override string DebuggerDisplayValue
	{
		get
		{
			// Follows PDF string syntax: literal strings print in parentheses and hexadecimal ones
			// in angle brackets, around the escaped decoded text.
			string text = ((GetEncoding() == BinaryEncoding.Literal) ? "(" : "<");
			return text + GemBox.Binary.DebuggerByte.EscapeString(ToString()) + ((GetEncoding() == BinaryEncoding.Literal) ? ")" : ">");
		}
	}

	/// <summary>
	/// Exposes the raw bytes of the current segment to the debugger.
	/// </summary>
	private GemBox.Binary.DebuggerByteArray DebuggerItems => new GemBox.Binary.DebuggerByteArray(GetSegment());

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	[System.Runtime.CompilerServices.IndexerName("Item")]
	public byte this[int index]
	{
		get
		{
			// The index is relative to the start of this key's bytes. Valid values run from 0 to
			// GetLength() - 1, so an empty key rejects every index.
			if (index < 0 || index >= GetLength())
			{
				throw new System.ArgumentOutOfRangeException(StringTable.GetLabel(-535547568), index, StringTable.GetLabel(-535547573));
			}
			return GetSegment()[index];
		}
	}

	/// <summary>
	/// Reverses in place inside the backing array, so any other key or slice over the same array
	/// sees the change. Encoding values other than the two handled cases leave the bytes untouched.
	/// </summary>
	internal void Reverse()
	{
		ByteSegment segment = GetSegment();
		switch (GetEncoding())
		{
		// Plain byte reversal of the zqb() bytes starting at zpx.
		case BinaryEncoding.Literal:
			System.Array.Reverse(segment.zpz, segment.zpx, segment.zqb());
			break;
		// Swaps two-byte units end for end while keeping the order inside each pair. With six
		// bytes AB CD EF, the loop swaps AB with EF, then meets CD at the middle and swaps it with
		// itself, giving EF CD AB.
		case BinaryEncoding.Hexadecimal:
		{
			int num = segment.zpx;
			// num2 starts at the last pair, since zpy is one past the final byte.
			int num2 = segment.zpy - 2;
			// The loop ends once num reaches the midpoint; each step moves both ends inward by one
			// pair.
			int num3 = segment.zpx + segment.zqb() / 2;
			while (num < num3)
			{
				byte b = segment.zpz[num];
				segment.zpz[num] = segment.zpz[num2];
				segment.zpz[num2] = b;
				int num4 = num + 1;
				int num5 = num2 + 1;
				b = segment.zpz[num4];
				segment.zpz[num4] = segment.zpz[num5];
				segment.zpz[num5] = b;
				num += 2;
				num2 -= 2;
			}
			break;
		}
		}
	}

	/// <summary>
	/// A request for the full range returns this same instance instead of a new wrapper. Any other
	/// range goes to the backing-specific SliceCore; the array-backed forms reuse the same array
	/// there rather than copying it.
	/// </summary>
	internal GlyphKey Slice(int start, int length)
	{
		if (start == 0 && length == GetSegment().zqb())
		{
			return this;
		}
		return SliceCore(start, length);
	}

	/// <summary>
	/// The length is computed as the current length minus start.
	/// </summary>
	internal GlyphKey Slice(int start)
	{
		return Slice(start, GetSegment().zqb() - start);
	}

	/// <summary>
	/// Joins count keys from items, beginning at index start, into one key. totalLength is expected
	/// to be the sum of their lengths; it sizes the copy and weighs the encoding choice. The cheap
	/// path reuses the buffer when the pieces already lie back to back. Otherwise the bytes are
	/// copied, into options when it is given and into a fresh array when it is not.
	/// </summary>
	internal static GlyphKey Concat(System.Collections.IList items, int start, int count, int totalLength, EncodingOptions options)
	{
		GlyphKey result = TryConcatContiguous(items, start, count, totalLength);
		if (result == null)
		{
			if (options != null)
			{
				result = CopyConcat(items, start, count, totalLength, options);
			}
			else
			{
				result = CopyConcat(items, start, count, totalLength);
			}
		}
		return result;
	}

	/// <summary>
	/// Returns null as soon as a piece uses a different array or does not begin exactly where the
	/// previous one ended; the caller then copies instead.
	/// </summary>
	private static GlyphKey TryConcatContiguous(System.Collections.IList items, int start, int count, int totalLength)
	{
		GlyphKey item = (GlyphKey)items[start];
		ByteSegment first = item.GetSegment();
		byte[] buffer = first.zpz;
		int num = first.zpy;
		// num2 counts bytes that came from literal pieces; that count decides the result's
		// encoding below.
		int num2 = ((item.GetEncoding() == BinaryEncoding.Literal) ? first.zqb() : 0);
		for (int i = 1; i < count; i++)
		{
			item = (GlyphKey)items[start + i];
			ByteSegment other = item.GetSegment();
			if (other.zpz != buffer || other.zpx != num)
			{
				return null;
			}
			num = other.zpy;
			if (item.GetEncoding() == BinaryEncoding.Literal)
			{
				num2 += other.zqb();
			}
		}
		// Majority rule in which literal wins ties. With totalLength 10, 5 literal bytes give 5 >=
		// 5 and Literal; 4 literal bytes give 4 >= 6, false, and Hexadecimal.
		BinaryEncoding encoding = ((num2 >= totalLength - num2) ? BinaryEncoding.Literal : BinaryEncoding.Hexadecimal);
		// item now holds the last piece, so its backing alone decides whether the joined key is
		// chunked. The new range runs from the first piece's start to the last piece's end.
		ChunkedBytes chunked = item as ChunkedBytes;
		if (chunked == null)
		{
			return new SegmentBytes(encoding, new ByteSegment(first.zpx, num, buffer));
		}
		return new ChunkedBytes(encoding, new BufferSegment(first.zpx, num, chunked.chunks.bjke));
	}

	/// <summary>
	/// Feeds every piece to options in order: agxk receives totalLength first, then agxf gets each
	/// piece's array, start and length, and agxg yields the buffer that the result wraps.
	/// </summary>
	private static ChunkedBytes CopyConcat(System.Collections.IList items, int start, int count, int totalLength, EncodingOptions options)
	{
		int num = 0;
		options.agxk(totalLength);
		for (int i = 0; i < count; i++)
		{
			GlyphKey item = (GlyphKey)items[start + i];
			ByteSegment segment = item.GetSegment();
			options.agxf(segment.zpz, segment.zpx, segment.zqb());
			if (item.GetEncoding() == BinaryEncoding.Literal)
			{
				num += segment.zqb();
			}
		}
		BinaryEncoding encoding = ((num >= totalLength - num) ? BinaryEncoding.Literal : BinaryEncoding.Hexadecimal);
		return new ChunkedBytes(encoding, options.agxg());
	}

	/// <summary>
	/// Copies the pieces back to back into a new array of totalLength bytes. If they add up to
	/// more, BlockCopy throws ArgumentException; if they add up to fewer, the trailing bytes stay
	/// zero.
	/// </summary>
	private static ArrayBytes CopyConcat(System.Collections.IList items, int start, int count, int totalLength)
	{
		int num = 0;
		int num2 = 0;
		byte[] array = new byte[totalLength];
		for (int i = 0; i < count; i++)
		{
			GlyphKey item = (GlyphKey)items[start + i];
			ByteSegment segment = item.GetSegment();
			int num3 = segment.zqb();
			System.Buffer.BlockCopy(segment.zpz, segment.zpx, array, num2, num3);
			num2 += num3;
			if (item.GetEncoding() == BinaryEncoding.Literal)
			{
				num += segment.zqb();
			}
		}
		// Same literal-majority rule as the contiguous path.
		BinaryEncoding encoding = ((num >= totalLength - num) ? BinaryEncoding.Literal : BinaryEncoding.Hexadecimal);
		return new ArrayBytes(encoding, array);
	}

	/// <summary>
	/// Any object that is not a GlyphKey, including null, is unequal; the method is sealed so every
	/// backing shares this rule.
	/// </summary>
	public sealed override bool Equals(object obj)
	{
		GlyphKey other = obj as GlyphKey;
		if (other != null)
		{
			return EqualsCore(other);
		}
		return false;
	}

	private bool EqualsCore(GlyphKey other)
	{
		if (other == null)
		{
			return false;
		}
		// Reference equality short-circuits before the segment comparison.
		if (this == other)
		{
			return true;
		}
		// Only the segments are compared, so the encoding flag plays no part in equality.
		return GetSegment().Equals(other.GetSegment());
	}

	/// <summary>
	/// Hashes the segment alone, which matches EqualsCore in ignoring the encoding.
	/// </summary>
	public sealed override int GetHashCode()
	{
		return GetSegment().GetHashCode();
	}

	/// <summary>
	/// Decodes the current segment through ele.avws; a null encoder throws.
	/// </summary>
	public string Decode(IStringEncoder encoder)
	{
		ArgumentGuard.ThrowIfNull(encoder, StringTable.GetLabel(-535575545));
		return ele.avws(encoder, GetSegment());
	}

	public sealed override string ToString()
	{
		// Picks the encoder from the bytes on every call, so the result can change after Reverse.
		return Decode(DetectEncoder());
	}

	private IStringEncoder DetectEncoder()
	{
		byte[] preamble = BigEndianUnicodeEncoding.preamble;
		ByteSegment segment = GetSegment();
		// A match of the first two bytes with the big-endian Unicode preamble selects bmke; keys
		// shorter than two bytes skip this test.
		if (segment.zqb() >= 2 && segment[0] == preamble[0] && segment[1] == preamble[1])
		{
			return EncodingProvider.bmke();
		}
		// Otherwise bmkj inspects the whole range to decide on bmkd, and bmkg is the fallback.
		if (EncodingProvider.bmkj(segment.zpz, segment.zpx, segment.zqb()))
		{
			return EncodingProvider.bmkd();
		}
		return EncodingProvider.bmkg();
	}

	/// <summary>
	/// Returns the struct enumerator directly so foreach over a GlyphKey avoids boxing; the
	/// interface forms below box it.
	/// </summary>
	public ByteSequenceEnumerator GetEnumerator()
	{
		return new ByteSequenceEnumerator(GetSegment());
	}

	System.Collections.Generic.IEnumerator<byte> System.Collections.Generic.IEnumerable<byte>.GetEnumerator()
	{
		return GetEnumerator();
	}

	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	/// <summary>
	/// Each backing must return a view whose array, start zpx and end zpy bound exactly this key's
	/// bytes, since every shared member above reads only through it.
	/// </summary>
	internal abstract ByteSegment GetSegment();

	internal abstract PdfName ToPdfName();

	/// <summary>
	/// Slice calls this only for ranges other than the full one.
	/// </summary>
	private protected abstract GlyphKey SliceCore(int start, int length);

	/// <summary>
	/// Backing that views a range of an array that other keys may share.
	/// </summary>
	private sealed class SegmentBytes : GlyphKey
	{
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private readonly ByteSegment segment;

		public SegmentBytes(BinaryEncoding encoding, ByteSegment segment)
			: base(encoding)
		{
			this.segment = segment;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override ByteSegment GetSegment()
		{
			return segment;
		}

		internal override PdfName ToPdfName()
		{
			return PdfName.buvo(segment);
		}

		private protected override GlyphKey SliceCore(int start, int length)
		{
			// Leaves bounds handling to ByteSegment.zqd and keeps the encoding.
			return new SegmentBytes(GetEncoding(), segment.zqd(start, length));
		}
	}

	/// <summary>
	/// Walks an array range from zpx up to, but not including, zpy without copying it.
	/// </summary>
	public struct ByteSequenceEnumerator : System.Collections.Generic.IEnumerator<byte>, System.IDisposable, System.Collections.IEnumerator
	{
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private readonly ByteSegment segment;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private int position;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private byte current;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		public byte Current => current;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		object System.Collections.IEnumerator.Current => Current;

		internal ByteSequenceEnumerator(ByteSegment segment)
		{
			this.segment = segment;
			// Starts one before the first byte so that the first MoveNext lands on zpx.
			position = this.segment.zpx - 1;
			current = 0;
		}

		public bool MoveNext()
		{
			// Current stays 0 before the first MoveNext and keeps the last byte once the end is
			// reached.
			int num = position + 1;
			if (num < segment.zpy)
			{
				position = num;
				current = segment.zpz[position];
				return true;
			}
			return false;
		}

		public void Dispose()
		{
		}

		/// <summary>
		/// Restores the position before the start; reachable only through the non-generic
		/// interface.
		/// </summary>
		void System.Collections.IEnumerator.Reset()
		{
			position = segment.zpx - 1;
			current = 0;
		}
	}

	/// <summary>
	/// Backing that covers every byte of one whole array.
	/// </summary>
	private sealed class ArrayBytes : GlyphKey
	{
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private readonly byte[] bytes;

		public ArrayBytes(BinaryEncoding encoding, byte[] bytes)
			: base(encoding)
		{
			this.bytes = bytes;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override ByteSegment GetSegment()
		{
			// Builds a fresh view over the full array on each call.
			return new ByteSegment(0, bytes.Length, bytes);
		}

		internal override PdfName ToPdfName()
		{
			return PdfName.buvo(bytes);
		}

		/// <summary>
		/// The slice is a SegmentBytes over the same array, with start and length as offsets into
		/// it, so Slice(2, 3) views bytes 2, 3 and 4.
		/// </summary>
		private protected override GlyphKey SliceCore(int start, int length)
		{
			return new SegmentBytes(GetEncoding(), new ByteSegment(start, start + length, bytes));
		}
	}

	/// <summary>
	/// Backing over a BufferSegment; TryConcatContiguous reads its chunks field when the last
	/// joined piece is chunked.
	/// </summary>
	private sealed class ChunkedBytes : GlyphKey
	{
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		internal readonly BufferSegment chunks;

		public ChunkedBytes(BinaryEncoding encoding, BufferSegment chunks)
			: base(encoding)
		{
			this.chunks = chunks;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override ByteSegment GetSegment()
		{
			// The segment view is rebuilt from chunks.ToByteSlice on each call.
			return chunks.ToByteSlice();
		}

		internal override PdfName ToPdfName()
		{
			return PdfName.buvo(chunks);
		}

		private protected override GlyphKey SliceCore(int start, int length)
		{
			return new ChunkedBytes(GetEncoding(), chunks.Slice(start, length));
		}
	}
}
/// <summary>
/// Binary record 551 holding one string, read with reader.bmzo and written back with WriteString.
/// </summary>
internal sealed class TextRecord6 : RecordBase4
{
	private string text;

	public string GetText()
	{
		return text;
	}

	public void SetText(string value)
	{
		text = value;
	}

	/// <summary>
	/// Reads the text at construction; the parameterless constructor leaves it null until SetText
	/// is called.
	/// </summary>
	public TextRecord6(BinaryRecordReader reader)
	{
		SetText(reader.bmzo());
	}

	public TextRecord6()
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override int GetRecordId()
	{
		return 551;
	}

	protected override void ProcessRecord(BinaryBitWriter writer)
	{
		writer.WriteString(GetText());
	}
}
/// <summary>
/// Formula value holding a string reported as CellValueType2.Character. GetValueCore and ToString
/// both return the raw string, so a null value gives a null ToString.
/// </summary>
internal sealed class CharacterToken : CalcValue
{
	private readonly string value;

	public static CharacterToken Create(string value)
	{
		return new CharacterToken(value);
	}

	internal CharacterToken(string value)
	{
		this.value = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override CellValueType2 __ne8e41a373785c36deeb2fd86()
	{
		return CellValueType2.Character;
	}

	public string GetValue3()
	{
		return value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected override object GetValueCore()
	{
		return GetValue3();
	}

	public override string ToString()
	{
		return GetValue3();
	}
}
/// <summary>
/// Mutable holder for a reader's series lists and name lookups. Getters return the live
/// collections, so callers change shared state directly.
/// </summary>
internal sealed class ReaderState
{
	private ReportTable<string> names;

	/// <summary>
	/// Each of the three lists starts empty and can be swapped wholesale through its setter.
	/// </summary>
	private System.Collections.Generic.List<SeriesData> items = new System.Collections.Generic.List<SeriesData>();

	private System.Collections.Generic.List<SeriesData> pending = new System.Collections.Generic.List<SeriesData>();

	private System.Collections.Generic.List<SeriesData> completed = new System.Collections.Generic.List<SeriesData>();

	/// <summary>
	/// Fixed for the object's lifetime: there is no setter, only access to the live dictionary.
	/// </summary>
	private readonly System.Collections.Generic.Dictionary<string, string> nameMap = new System.Collections.Generic.Dictionary<string, string>();

	internal System.Collections.Generic.List<SeriesData> GetItems()
	{
		return items;
	}

	internal void SetItems(System.Collections.Generic.List<SeriesData> value)
	{
		items = value;
	}

	internal System.Collections.Generic.List<SeriesData> GetPending()
	{
		return pending;
	}

	internal void SetPending(System.Collections.Generic.List<SeriesData> value)
	{
		pending = value;
	}

	internal System.Collections.Generic.List<SeriesData> GetCompleted()
	{
		return completed;
	}

	internal void SetCompleted(System.Collections.Generic.List<SeriesData> value)
	{
		completed = value;
	}

	public ReportTable<string> Names
	{
		get
		{
			return names;
		}
		set
		{
			names = value;
		}
	}

	public System.Collections.Generic.Dictionary<string, string> GetNameMap()
	{
		return nameMap;
	}
}
/// <summary>
/// Binary record 176 holding the start and end rows and columns of a range.
/// </summary>
internal sealed class WindowRecord : RecordBase4
{
	private int startRow;

	private int startColumn;

	private int endRow;

	private int endColumn;

	public int GetStartRow()
	{
		return startRow;
	}

	public void SetStartRow(int value)
	{
		startRow = value;
	}

	public int GetStartColumn()
	{
		return startColumn;
	}

	public void SetStartColumn(int value)
	{
		startColumn = value;
	}

	public int GetEndRow()
	{
		return endRow;
	}

	public void SetEndRow(int value)
	{
		endRow = value;
	}

	public int GetEndColumn()
	{
		return endColumn;
	}

	public void SetEndColumn(int value)
	{
		endColumn = value;
	}

	/// <summary>
	/// Reads four values with bmzg in the order start row, start column, end row, end column.
	/// ProcessRecord writes them in the same order, and both must stay in step for a round trip.
	/// </summary>
	public WindowRecord(BinaryRecordReader reader)
	{
		SetStartRow(reader.bmzg());
		SetStartColumn(reader.bmzg());
		SetEndRow(reader.bmzg());
		SetEndColumn(reader.bmzg());
	}

	public WindowRecord()
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override int GetRecordId()
	{
		return 176;
	}

	protected override void ProcessRecord(BinaryBitWriter writer)
	{
		writer.Write(GetStartRow());
		writer.Write(GetStartColumn());
		writer.Write(GetEndRow());
		writer.Write(GetEndColumn());
	}
}
/// <summary>
/// Settings for a read: a source stream with its format settings, a start offset, whether to leave
/// the stream open, and several collections, all behind plain accessors.
/// </summary>
internal sealed class ReadOptions : GridBase
{
	private System.IO.Stream stream;

	private ImageFormat formatSettings;

	private PixelFormat2 extraSettings;

	private int startOffset;

	private bool leaveOpen;

	private System.Collections.Generic.IList<PartItem> parts;

	/// <summary>
	/// Defaults to true, so errors are ignored unless a caller turns this off.
	/// </summary>
	private bool ignoreErrors = true;

	private Brush3 relations;

	private Decoder dimensions;

	private System.Collections.Generic.IList<BlockItem> blocks;

	public System.IO.Stream GetStream()
	{
		return stream;
	}

	public void SetStream(System.IO.Stream value)
	{
		stream = value;
	}

	public ImageFormat GetFormatSettings()
	{
		return formatSettings;
	}

	public void SetFormatSettings(ImageFormat value)
	{
		formatSettings = value;
	}

	public PixelFormat2 GetExtraSettings()
	{
		return extraSettings;
	}

	public void SetExtraSettings(PixelFormat2 value)
	{
		extraSettings = value;
	}

	public int GetStartOffset()
	{
		return startOffset;
	}

	public void SetStartOffset(int value)
	{
		startOffset = value;
	}

	public bool GetLeaveOpen()
	{
		return leaveOpen;
	}

	public void SetLeaveOpen(bool value)
	{
		leaveOpen = value;
	}

	public System.Collections.Generic.IList<PartItem> Parts
	{
		get
		{
			return parts;
		}
		set
		{
			parts = value;
		}
	}

	public bool GetIgnoreErrors()
	{
		return ignoreErrors;
	}

	public void SetIgnoreErrors(bool value)
	{
		ignoreErrors = value;
	}

	public Brush3 GetRelations()
	{
		return relations;
	}

	public void SetRelations(Brush3 value)
	{
		relations = value;
	}

	public Decoder Dimensions
	{
		get
		{
			return dimensions;
		}
		set
		{
			dimensions = value;
		}
	}

	public System.Collections.Generic.IList<BlockItem> Blocks
	{
		get
		{
			return blocks;
		}
		set
		{
			blocks = value;
		}
	}

	public ReadOptions()
	{
	}

	/// <summary>
	/// startOffset defaults to 0 and leaveOpen to false; the other fields keep their defaults.
	/// </summary>
	public ReadOptions(System.IO.Stream stream, ImageFormat formatSettings, int startOffset = 0, bool leaveOpen = false)
	{
		SetStream(stream);
		SetFormatSettings(formatSettings);
		SetStartOffset(startOffset);
		SetLeaveOpen(leaveOpen);
	}
}
/// <summary>
/// Fixed capability answers: every query returns true except SupportsPasswordProtection, which
/// returns false.
/// </summary>
internal sealed class CapabilityFlags : CapabilityBase
{
	public CapabilityFlags()
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override bool __n94c04056add05fbed89f464a()
	{
		return true;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override bool SupportsStyles()
	{
		return true;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override bool SupportsFormulas()
	{
		return true;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override bool __n0ad7e8c5fffeb7cac77ed18c()
	{
		return true;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override bool SupportsComments()
	{
		return true;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override bool SupportsPasswordProtection()
	{
		return false;
	}
}
/// <summary>
/// Adapts a color from a given white point to unit white, then stretches it so the black point maps
/// to zero. It then adapts to the base class's reference white alwh before handing over to the base
/// Apply.
/// </summary>
internal sealed class ColorAdaptation2 : ColorTransformBase2
{
	private static readonly ColorVector white = new ColorVector(1.0, 1.0, 1.0);

	/// <summary>
	/// Shared by all instances because it depends only on constants.
	/// </summary>
	private static readonly AdaptationMatrix toReference = ColorAdaptation.ComputeAdaptation(white, ColorTransformBase2.alwh);

	private readonly AdaptationMatrix adaptation;

	private readonly double scale;

	private readonly ColorVector offset;

	public ColorAdaptation2(ColorVector whitePoint, ColorVector blackPoint)
	{
		adaptation = ColorAdaptation.ComputeAdaptation(whitePoint, white);
		AdaptationMatrix matrix = ColorAdaptation.ComputeAdaptation(whitePoint, ColorTransformBase2.alwh);
		// The black point is adapted only when bjxf() on the matrix reports false; otherwise it is
		// used as given.
		if (!matrix.bjxf())
		{
			blackPoint = matrix * blackPoint;
		}
		// Only the bhnp component of the black point sets the stretch. With bhnp 0.2, scale is
		// 1.25 and offset is -0.25, so a component of 0.2 maps to 0 and a component of 1 stays 1.
		scale = 1.0 / (1.0 - blackPoint.bhnp);
		double num = 1.0 - scale;
		offset = new ColorVector(num, num, num);
	}

	/// <summary>
	/// The order of steps matters: adapt to unit white, stretch, adapt to alwh, then apply the base
	/// transform.
	/// </summary>
	public override ColorVector Apply(ColorVector color)
	{
		if (!adaptation.bjxf())
		{
			color = adaptation * color;
		}
		color = scale * color + offset;
		color = toReference * color;
		return base.Apply(color);
	}
}
/// <summary>
/// Writes the workbook's shared strings as an XML part, one item per entry of GetPackage().cutq().
/// Each item holds rich or plain text plus optional extra values from the sheet model.
/// </summary>
internal sealed class SharedStringTableWriter : ImagePartWriter
{
	private readonly GemBox.Spreadsheet.ExcelFile workbook;

	private readonly SheetModel sheetModel;

	public static string Write(WorkbookWriter writer, GemBox.Spreadsheet.ExcelFile workbook)
	{
		return new SharedStringTableWriter(writer, workbook).Save();
	}

	private SharedStringTableWriter(WorkbookWriter writer, GemBox.Spreadsheet.ExcelFile workbook)
		: base(writer)
	{
		this.workbook = workbook;
		// Falls back to a new SheetModel so that the style lookup in WriteItem always has a model
		// to query.
		sheetModel = workbook.deqx as SheetModel ?? new SheetModel();
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected override bool ShouldWrite()
	{
		// An empty string collection means no part is written.
		return GetPackage().cutq().Count > 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected override UniqueItemSet GetParts()
	{
		return null;
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected override string GetBaseName()
	{
		return FunctionDescriptors.FunctionEntry13.bpbm();
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected override string __n97ad30ceee43cbb42015c30d()
	{
		return FunctionDescriptors.FunctionEntry13.bpbc();
	}

	protected override void __n546749efbe846b8c2225d935(XmlWriter2 writer)
	{
		WriteTable(writer);
	}

	private void WriteTable(XmlWriter2 writer)
	{
		// The same count goes into two attributes before the items are written.
		writer.bnna(FunctionDescriptors.FunctionEntry13.bpbh());
		writer.bnnh(FunctionDescriptors.FunctionEntry13.bpbg(), FunctionDescriptors.FunctionEntry13.bpbd());
		int count = GetPackage().cutq().Count;
		writer.bnnf(StringTable.GetLabel(-535581122), count);
		writer.bnnf(StringTable.GetLabel(-535064734), count);
		foreach (CellText item in GetPackage().cutq())
		{
			WriteItem(writer, item);
		}
		writer.bnnb();
	}

	private void WriteItem(XmlWriter2 writer, CellText item)
	{
		writer.bnna(StringTable.GetLabel(-535811480));
		if (item.IsRichText())
		{
			WriteRichText(writer, item.GetRichText());
		}
		else
		{
			WritePlainText(writer, item.GetText());
		}
		// Extra values come from the sheet model's style options, keyed by the same CellText; each
		// is written only when it is non-empty.
		if (sheetModel.GetStyleOptions().TryGetValue(item, out PropertyBag value))
		{
			if (!string.IsNullOrEmpty(value[StringTable.GetLabel(-535064791)]))
			{
				writer.bnni(value[StringTable.GetLabel(-535064791)]);
			}
			if (!string.IsNullOrEmpty(value[StringTable.GetLabel(-535064797)]))
			{
				writer.bnni(value[StringTable.GetLabel(-535064797)]);
			}
		}
		writer.bnnb();
	}

	private static void WritePlainText(XmlWriter2 writer, string value)
	{
		// Escapes first and then caps the result at 32767 characters, so a 40000-character escaped
		// string keeps only its first 32767.
		string text = UnicodeEscaper.Capitalize(value, false);
		if (text.Length > 32767)
		{
			text = text.Substring(0, 32767);
		}
		WriteStringElement(writer, text);
	}

	/// <summary>
	/// Runs are written whole. The first run that would push the running escaped length past 32767
	/// stops the loop, so with runs of 30000 and 5000 characters only the first is written.
	/// </summary>
	private static void WriteRichText(XmlWriter2 writer, TextRuns runs)
	{
		int num = 0;
		string text = null;
		foreach (FontSpec run in runs)
		{
			text = UnicodeEscaper.Capitalize(run.GetName(), false);
			num += text.Length;
			if (num > 32767)
			{
				break;
			}
			WriteRun(writer, run);
		}
	}

	/// <summary>
	/// Writes one run element: optional font properties, then the escaped text.
	/// </summary>
	internal static void WriteRun(XmlWriter2 writer, FontSpec run)
	{
		writer.bnna(StringTable.GetLabel(-535606900));
		if (run.HasFont())
		{
			SpreadsheetExporter.WriteFont(run.GetFont().crnw(), writer, StringTable.GetLabel(-535085175), StringTable.GetLabel(-535064714));
		}
		WriteStringElement(writer, UnicodeEscaper.Capitalize(run.GetName(), false));
		writer.bnnb();
	}

	internal static void WriteStringElement(XmlWriter2 writer, string value)
	{
		writer.bnna(StringTable.GetLabel(-535599838));
		// Adds the extra attribute only when the first or last character is whitespace; null or
		// empty values skip this check.
		if (value != null && value.Length > 0 && (char.IsWhiteSpace(value, 0) || char.IsWhiteSpace(value, value.Length - 1)))
		{
			writer.bnnf(StringTable.GetLabel(-535064940), StringTable.GetLabel(-535436813));
		}
		writer.bnnd(value);
		writer.bnnb();
	}
}
/// <summary>
/// Per-workbook trial bookkeeping: a lazily decided trial flag, a usage counter and a random
/// source.
/// </summary>
internal sealed class TrialState
{
	private readonly GemBox.Spreadsheet.ExcelFile workbook;

	private bool? trialAllowed;

	private System.Random random;

	private int usageCount;

	/// <summary>
	/// Joined once from two labels through Utilities.Aggregate.
	/// </summary>
	public static readonly string LicenseText = GemBox.Spreadsheet.Utilities.Aggregate(new string[] { StringTable.GetLabel(-535444500), StringTable.GetLabel(-535098412) });

	public TrialState(GemBox.Spreadsheet.ExcelFile workbook)
	{
		this.workbook = workbook;
	}

	/// <summary>
	/// Null until IsTrialAllowed has taken the ContinueAsTrial branch.
	/// </summary>
	public System.Random GetRandom()
	{
		return random;
	}

	private void SetRandom(System.Random value)
	{
		random = value;
	}

	public int GetUsageCount()
	{
		return usageCount;
	}

	public void SetUsageCount(int value)
	{
		usageCount = value;
	}

	/// <summary>
	/// Decides once and caches the answer in trialAllowed. ContinueAsTrial stores true and creates
	/// the Random that GetRandom returns; Stop stores false. ThrowException caches nothing and
	/// calls ctph, so trialAllowed.Value throws InvalidOperationException unless ctph throws first.
	/// </summary>
	public bool IsTrialAllowed()
	{
		if (!trialAllowed.HasValue)
		{
			switch (GemBox.Spreadsheet.SpreadsheetInfo.ctpg(workbook))
			{
			case GemBox.Spreadsheet.FreeLimitReachedAction.ContinueAsTrial:
				trialAllowed = true;
				SetRandom(new System.Random());
				break;
			case GemBox.Spreadsheet.FreeLimitReachedAction.Stop:
				trialAllowed = false;
				break;
			case GemBox.Spreadsheet.FreeLimitReachedAction.ThrowException:
				GemBox.Spreadsheet.SpreadsheetInfo.ctph();
				break;
			}
		}
		return trialAllowed.Value;
	}
}
/// <summary>
/// Read-only snapshot of a picture: name, placement, hyperlink, image bytes and description.
/// </summary>
internal struct PictureInfo
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly string name;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly GemBox.Spreadsheet.ExcelDrawingPosition position;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly GemBox.Spreadsheet.SpreadsheetHyperlink hyperlink;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly byte[] imageData;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly string description;

	public PictureInfo(string name, GemBox.Spreadsheet.ExcelDrawingPosition position, GemBox.Spreadsheet.SpreadsheetHyperlink hyperlink, byte[] imageData, string description)
	{
		this.name = name;
		this.position = position;
		this.hyperlink = hyperlink;
		this.imageData = imageData;
		this.description = description;
	}

	public string GetName()
	{
		return name;
	}

	/// <summary>
	/// Row and column come from the position's From anchor; width, height and anchor are read from
	/// the position on each call.
	/// </summary>
	public int GetRow()
	{
		return position.From.Row.Index;
	}

	public int GetColumn()
	{
		return position.From.Column.Index;
	}

	public double GetWidth()
	{
		return position.Width;
	}

	public double GetHeight()
	{
		return position.Height;
	}

	public FilterDefaults GetAnchor()
	{
		return position.crhf();
	}

	public GemBox.Spreadsheet.SpreadsheetHyperlink GetHyperlink()
	{
		return hyperlink;
	}

	/// <summary>
	/// Returns the stored array itself, so changes made through it are seen by every copy of this
	/// struct.
	/// </summary>
	public byte[] GetImageData()
	{
		return imageData;
	}

	public string GetDescription()
	{
		return description;
	}
}
/// <summary>
/// Drawable over a set of paths and a pen, with an identity transform and a clip computed on first
/// request.
/// </summary>
internal struct ShapeTransform : IDrawable
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly System.Collections.Generic.IEnumerable<PathGeometry> paths;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly Pen pen;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private ClipRegion clip;

	public ShapeTransform(System.Collections.Generic.IEnumerable<PathGeometry> paths, in Pen pen)
	{
		this.paths = paths;
		this.pen = pen;
		// Starts at ClipRegion.zoh, the same value that ComputeClip folds from.
		clip = ClipRegion.zoh;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ClipRegion __n50eedc9c05c86273183d5958()
	{
		// Recomputes while zov() reports true and then stores the result. Because this is a
		// struct, a copy made before the first call does not share the cached clip.
		if (clip.zov())
		{
			clip = ComputeClip(paths, in pen);
		}
		return clip;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Numerics.Matrix3x2 GetTransform()
	{
		return System.Numerics.Matrix3x2.Identity;
	}

	private static ClipRegion ComputeClip(System.Collections.Generic.IEnumerable<PathGeometry> paths, in Pen pen)
	{
		ClipRegion result = ClipRegion.zoh;
		foreach (PathGeometry item in paths)
		{
			// Only the second output matters here. A path is skipped only when it is explicitly
			// not stroked, so null counts as stroked.
			item.dcbi(out bool? _, out bool? stroked);
			if (stroked != false)
			{
				// Each included path adds dcbb's region for the pen, called with true and 0.25,
				// folded into the result with zpv.
				result = result.zpv(item.dcbb(in pen, true, 5.0 / 20.0));
			}
		}
		return result;
	}

	/// <summary>
	/// Does nothing; the enabled state is not stored.
	/// </summary>
	public void SetEnabled(bool enabled)
	{
	}
}
