/*
 * Defines ByteSequence, a byte string tagged with a literal or hexadecimal format. Its bytes live
 * in a whole array, a slice of a shared array, or a writer-owned memory segment. The three nested
 * subclasses differ only in how they expose that range as a ByteSlice, and every base method works
 * through GetSegment. Text is encoded with a standard encoding when every character fits and a
 * Unicode one otherwise, and is decoded by checking for a byte order mark first. The file also
 * holds a requirement entry wrapper, a settings holder with plain accessors, and helpers that
 * average colors weighted by alpha.
 */
using System;
using System.Collections.Generic;

/// <exclude/>
abstract class ByteSequence : NumberBase, IEnumerable<byte>
{
	/// <summary>
	/// Decides the delimiters in the debugger display and how Reverse treats the bytes; Combine
	/// also counts literal bytes to pick the result's format. Equality ignores it.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	readonly StringEncodingKind format;

	internal abstract ByteSlice GetSegment();

	internal abstract Utf8Sequence ToMemory();

	private protected abstract ByteSequence CreateSlice(int start, int length);

	internal ByteSequence(StringEncodingKind format)
	{
		this.format = format;
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static readonly ByteSequence Empty = FromBytes(StringEncodingKind.Literal, Array.Empty<byte>());

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static readonly ByteSequence SymbolEncoded = ParseWithEncoding(ResourceStrings.GetString(-1865300008), (EncodingKind2)EncodingTables.GetSymbolEncoding(), StringEncodingKind.Literal);

	public StringEncodingKind GetFormat() => format;

	[global::System.Runtime.CompilerServices.SpecialName]
	public sealed override PdfObjectType ValueKind() => PdfObjectType.String;

	public static ByteSequence ParseWithEncoding(string text, EncodingKind2 encoding, StringEncodingKind format)
	{
		ArgumentValidator.NotNull(text, ResourceStrings.GetString(-1865273197));
		ArgumentValidator.NotNull(encoding, ResourceStrings.GetString(-1865157394));

		return FromBytes(format, EncodingExtensions.Encode(encoding, text.AsSpan()));
	}

	public static ByteSequence Parse(string text)
	{
		ArgumentValidator.NotNull(text, ResourceStrings.GetString(-1865273197));

		// Empty text returns the shared Empty instance instead of a new object.
		if (text.Length <= 0)
			return Empty;

		// Uses the standard encoding only if every character is encodable in it, otherwise the
		// Unicode encoding.
		return FromBytes(StringEncodingKind.Literal, EncodingExtensions.Encode((EncodingKind2)(ByteReaderFactory.IsStandardEncodable(text.AsSpan()) ? ByteReaderFactory.GetStandard() : ByteReaderFactory.GetUnicode()), text.AsSpan()));
	}

	public static ByteSequence FromDateTimeOffset(DateTimeOffset value) => PdfDateFormatter.Format(value);

	internal static ByteSequence FromNullable(string text) => text == null ? null : Parse(text);

	/// <summary>
	/// Wraps the segment the encoder returns from writer, so the result is a MemoryByteSequence
	/// over that writer's storage.
	/// </summary>
	internal static ByteSequence ParseWithCodec(string text, ByteReader3 codec, ByteWriter writer, StringEncodingKind format) => FromMemory(format, EncodingExtensions.Encode(codec, writer, text.AsSpan()));

	internal static ByteSequence ParseWithOptions(string text, ByteWriter writer) => ParseWithCodec(text, (ByteReader3)(ByteReaderFactory.IsStandardEncodable(text.AsSpan()) ? ByteReaderFactory.GetStandard() : ByteReaderFactory.GetUnicode()), writer, StringEncodingKind.Literal);

	/// <summary>
	/// Keeps the given array reference without copying, so later writes to that array show through.
	/// </summary>
	internal static ByteSequence FromBytes(StringEncodingKind format, byte[] bytes) => new ArrayByteSequence(format, bytes);

	internal static ByteSequence FromSegment(StringEncodingKind format, ByteSlice segment) => new SegmentByteSequence(format, segment);

	internal static ByteSequence FromMemory(StringEncodingKind format, ContentSegment memory) => new MemoryByteSequence(format, memory);

	public int GetLength() => GetSegment().GetLength();

	/// <summary>
	/// Literal strings show in parentheses and hexadecimal ones in angle brackets, around the
	/// escaped decoded text.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal override sealed string DebuggerDisplayValue => (GetFormat() == StringEncodingKind.Literal ? '(' : '<') + GemBox.Binary.DebuggerByte.EscapeString(ToString()) + (GetFormat() == StringEncodingKind.Literal ? ')' : '>');

	GemBox.Binary.DebuggerByteArray DebuggerItems => new GemBox.Binary.DebuggerByteArray(GetSegment());

	/// <summary>
	/// Picks the decoder for ToString: two leading bytes equal to the byte order mark mean Unicode.
	/// Otherwise it picks the standard encoding if that can decode every byte, else the fallback.
	/// </summary>
	EncodingKind2 DetectEncoding()
	{
		var marker = TextHelper.ByteOrderMark;
		var segment = GetSegment();

		if (segment.GetLength() >= 2 && segment[0] == marker[0] && segment[1] == marker[1])
			return ByteReaderFactory.GetUnicode();

		if (ByteReaderFactory.IsStandardDecodable(segment.data, segment.start, segment.GetLength()))
			return ByteReaderFactory.GetStandard();

		return ByteReaderFactory.GetFallback();
	}

	[System.Runtime.CompilerServices.IndexerName("ByteAt")]
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public byte this[int index]
	{
		get
		{
			// The index is checked against the sequence length, not the length of the underlying
			// array.
			if (index < 0 || index >= GetLength())
				throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864736339), index, ResourceStrings.GetString(-1864736366));
			else
				return GetSegment()[index];
		}
	}

	/// <summary>
	/// Reverses in place in the shared array, so any other sequence over the same bytes sees the
	/// change. Literal reverses single bytes. Hexadecimal reverses two-byte pairs and keeps the
	/// order inside each pair: "A1B2C3" becomes "C3B2A1", as 0 swaps with 4 and 1 with 5, then left
	/// 2 reaches middle 3 and swaps with itself. Other formats are left as they are.
	/// </summary>
	internal void Reverse()
	{
		ByteSlice slice = GetSegment();
		switch (GetFormat())
		{
			case StringEncodingKind.Literal:
				Array.Reverse(slice.data, slice.start, slice.GetLength());
				return;
			case StringEncodingKind.Hexadecimal:
				int left = slice.start;
				int right = slice.end - 2;

				for (int middle = slice.start + slice.GetLength() / 2; left < middle;)
				{
					byte temp = slice.data[left];
					slice.data[left] = slice.data[right];
					slice.data[right] = temp;

					int nextLeft = left + 1;
					int nextRight = right + 1;
					temp = slice.data[nextLeft];
					slice.data[nextLeft] = slice.data[nextRight];
					slice.data[nextRight] = temp;
					left += 2;
					right -= 2;
				}

				return;
		}
	}

	internal ByteSequence Slice(int start, int length)
	{
		// The full range returns this without allocating; any other range gets a subclass view
		// over the same bytes, not a copy.
		if (start == 0 && length == GetSegment().GetLength())
			return this;

		return CreateSlice(start, length);
	}

	/// <summary>
	/// Takes everything from start to the end of the sequence.
	/// </summary>
	internal ByteSequence SliceFrom(int start) => Slice(start, GetSegment().GetLength() - start);

	/// <summary>
	/// First tries to view the items as one range of a shared array without copying. If they are
	/// not contiguous, copies them into writer when one is given, else into a new array of
	/// totalLength bytes.
	/// </summary>
	internal static ByteSequence Combine(System.Collections.IList items, int index, int count, int totalLength, ByteWriter writer)
	{
		ByteSequence combined = TryJoinAdjacent(items, index, count, totalLength);

		if (combined == null)
			return writer == null ? Concatenate(items, index, count, totalLength) : Concatenate(items, index, count, totalLength, writer);

		return combined;
	}

	/// <summary>
	/// Returns null unless every item uses the same array and each starts where the previous one
	/// ended. The result is literal when literal bytes are at least half of totalLength: 5 of 10
	/// gives literal, 4 of 10 gives hexadecimal.
	/// </summary>
	static ByteSequence TryJoinAdjacent(System.Collections.IList items, int index, int count, int totalLength)
	{
		ByteSequence current = (ByteSequence)items[index];

		ByteSlice first = current.GetSegment();
		byte[] data = first.data;

		int end = first.end;

		int literalLength = current.GetFormat() == StringEncodingKind.Literal ? first.GetLength() : 0;

		for (int i = 1; i < count; i++)
		{
			current = (ByteSequence)items[index + i];

			ByteSlice slice = current.GetSegment();
			if (slice.data != data || slice.start != end)
				return null;

			end = slice.end;

			if (current.GetFormat() == 0)
				literalLength += slice.GetLength();
		}

		var format = literalLength >= totalLength - literalLength ? StringEncodingKind.Literal : StringEncodingKind.Hexadecimal;
		// The owner is taken from the last item when it is memory-backed; the contiguity check
		// above ensures all items share its array.
		MemoryByteSequence memory = current as MemoryByteSequence;

		if (memory == null)
			return new SegmentByteSequence(format, new ByteSlice(first.start, end, data));
		else
			return new MemoryByteSequence(format, new ContentSegment(first.start, end, memory.memory.Owner));
	}

	static MemoryByteSequence Concatenate(System.Collections.IList items, int index, int count, int totalLength, ByteWriter writer)
	{
		int literalLength = 0;
		// Reserves totalLength up front; the loop then writes each item's bytes in order.
		writer.EnsureCapacity(totalLength);

		for (int i = 0; i < count; i++)
		{
			ByteSequence item = (ByteSequence)items[index + i];
			ByteSlice slice = item.GetSegment();
			writer.Write(slice.data, slice.start, slice.GetLength());

			if (item.GetFormat() == 0)
				literalLength += slice.GetLength();
		}

		return new MemoryByteSequence(literalLength >= totalLength - literalLength ? StringEncodingKind.Literal : StringEncodingKind.Hexadecimal, writer.ToSegment());
	}

	static ArrayByteSequence Concatenate(System.Collections.IList items, int index, int count, int totalLength)
	{
		int literalLength = 0;
		int offset = 0;
		// Sized exactly to totalLength, so the caller must pass the sum of the item lengths: a
		// smaller value makes the copy overrun and a larger one leaves trailing zero bytes.
		var bytes = new byte[totalLength];

		for (int i = 0; i < count; i++)
		{
			ByteSequence item = (ByteSequence)items[index + i];
			ByteSlice slice = item.GetSegment();
			int length = slice.GetLength();

			Buffer.BlockCopy(slice.data, slice.start, bytes, offset, length);
			offset += length;

			if (item.GetFormat() == 0)
				literalLength += slice.GetLength();
		}

		return new ArrayByteSequence(literalLength >= totalLength - literalLength ? StringEncodingKind.Literal : StringEncodingKind.Hexadecimal, bytes);
	}

	/// <inheritdoc/>
	public sealed override bool Equals(object obj)
	{
		ByteSequence other = obj as ByteSequence;
		return other != null && EqualsCore(other);
	}

	/// <summary>
	/// Only the segments are compared, through ByteSlice.Equals; format is not part of equality,
	/// and GetHashCode follows the same rule.
	/// </summary>
	bool EqualsCore(ByteSequence other)
	{
		if (other == null)
			return false;

		if (object.ReferenceEquals(this, other))
			return true;

		return GetSegment().Equals(other.GetSegment());
	}

	/// <inheritdoc/>
	public sealed override int GetHashCode() => GetSegment().GetHashCode();

	public string ToEncodedString(EncodingKind2 encoding)
	{
		ArgumentValidator.NotNull(encoding, ResourceStrings.GetString(-1865157394));
		return EncodingExtensions.Decode(encoding, GetSegment());
	}

	/// <inheritdoc/>
	public sealed override string ToString() => ToEncodedString(this.DetectEncoding());

	public ByteSequenceEnumerator GetByteEnumerator() => new ByteSequenceEnumerator(GetSegment());

	IEnumerator<byte> IEnumerable<byte>.GetEnumerator() => GetByteEnumerator();

	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetByteEnumerator();

	/// <summary>
	/// Backed by a segment of a writer's memory; the field is internal so TryJoinAdjacent can reuse
	/// its owner.
	/// </summary>
	sealed class MemoryByteSequence : ByteSequence
	{
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		internal readonly ContentSegment memory;

		public MemoryByteSequence(StringEncodingKind format, ContentSegment memory) : base(format)
		{
			this.memory = memory;
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		internal override ByteSlice GetSegment() => memory.GetSlice();

		internal override Utf8Sequence ToMemory() => Utf8Sequence.FromMemory(memory);

		private protected override ByteSequence CreateSlice(int start, int length) => new MemoryByteSequence(this.GetFormat(), memory.Slice(start, length));
	}

	/// <summary>
	/// Walks the slice from start to end. Index begins one before start so the first MoveNext lands
	/// on start, and Current is 0 until then.
	/// </summary>
	public struct ByteSequenceEnumerator : IEnumerator<byte>
	{
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		readonly ByteSlice slice;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		int index;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		byte current;

		internal ByteSequenceEnumerator(ByteSlice source)
		{
			slice = source;
			index = slice.start - 1;
			current = 0;
		}

		public byte Current => current;

		public bool MoveNext()
		{
			int next = index + 1;
			// Once past end, index stays on the last byte, so later calls keep returning false.
			if (next < slice.end)
			{
				index = next;
				current = slice.data[index];
				return true;
			}

			return false;
		}

		public void Dispose()
		{
		}

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		object System.Collections.IEnumerator.Current => Current;

		void System.Collections.IEnumerator.Reset()
		{
			index = slice.start - 1;
			current = 0;
		}
	}

	/// <summary>
	/// A view over part of a shared array; slicing makes another view of the same array.
	/// </summary>
	sealed class SegmentByteSequence : ByteSequence
	{
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		readonly ByteSlice segment;

		public SegmentByteSequence(StringEncodingKind format, ByteSlice segment) : base(format)
		{
			this.segment = segment;
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		internal override ByteSlice GetSegment() => segment;

		internal override Utf8Sequence ToMemory() => Utf8Sequence.FromSegment(segment);

		private protected override ByteSequence CreateSlice(int start, int length) => new SegmentByteSequence(this.GetFormat(), segment.Slice(start, length));
	}

	/// <summary>
	/// Owns a whole array. GetSegment builds a slice covering all of it on each call, and slicing
	/// turns it into a SegmentByteSequence over the same array.
	/// </summary>
	sealed class ArrayByteSequence : ByteSequence
	{
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		readonly byte[] bytes;

		public ArrayByteSequence(StringEncodingKind format, byte[] bytes) : base(format)
		{
			this.bytes = bytes;
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		internal override ByteSlice GetSegment() => new ByteSlice(0, bytes.Length, bytes);

		internal override Utf8Sequence ToMemory() => Utf8Sequence.FromBytes(bytes);

		private protected override ByteSequence CreateSlice(int start, int length) => new SegmentByteSequence(this.GetFormat(), new ByteSlice(start, start + length, bytes));
	}
}

/// <exclude/>
sealed class RequirementWrapper : RequirementEntry
{
	/// <summary>
	/// When nestedRequirement is null, the nested requirement copies requirement.
	/// </summary>
	public RequirementWrapper(PdfObjectType2 type, int index, PdfRequirement requirement = PdfRequirement.Required, PdfRequirement? nestedRequirement = null) : base(type, requirement, nestedRequirement ?? requirement, index)
	{
	}
}

/// <exclude/>
sealed class WriterState2
{
	/// <summary>
	/// Plain holder of frame settings: every field starts at its default, and the accessors below
	/// read and write them with no checks.
	/// </summary>
	HorizontalPosition2 frameSettings;
	PointOffset paletteSettings;
	MeasureUnit ditherSettings;
	VerticalAnchorKind metadataSettings;
	ImageWrapMode transparencySettings;
	WrapTextSide loopSettings;
	AnchorLayer disposalSettings;
	/// <summary>
	/// Null means no index is set, so 0 stays a usable index.
	/// </summary>
	int? transparentIndex;
	int frameDelay;
	bool isLocalPalette;
	bool isTransparent;
	bool isInterlaced;
	bool hasComment;
	bool isDisposed;

	public WriterState2()
	{
	}

	public HorizontalPosition2 GetFrameSettings() => frameSettings;

	public void SetFrameSettings(HorizontalPosition2 value) => frameSettings = value;

	public PointOffset GetPaletteSettings() => paletteSettings;

	public void SetPaletteSettings(PointOffset value) => paletteSettings = value;

	public MeasureUnit GetDitherSettings() => ditherSettings;

	public void SetDitherSettings(MeasureUnit value) => ditherSettings = value;

	public VerticalAnchorKind GetMetadataSettings() => metadataSettings;

	public void SetMetadataSettings(VerticalAnchorKind value) => metadataSettings = value;

	public ImageWrapMode GetTransparencySettings() => transparencySettings;

	public void SetTransparencySettings(ImageWrapMode value) => transparencySettings = value;

	public WrapTextSide GetLoopSettings() => loopSettings;

	public void SetLoopSettings(WrapTextSide value) => loopSettings = value;

	public AnchorLayer GetDisposalSettings() => disposalSettings;

	public void SetDisposalSettings(AnchorLayer value) => disposalSettings = value;

	public int? GetTransparentIndex() => transparentIndex;

	public void SetTransparentIndex(int? value) => transparentIndex = value;

	public int GetFrameDelay() => frameDelay;

	public void SetFrameDelay(int value) => frameDelay = value;

	public bool GetIsLocalPalette() => isLocalPalette;

	public void SetIsLocalPalette(bool value) => isLocalPalette = value;

	public bool GetIsTransparent() => isTransparent;

	public void SetIsTransparent(bool value) => isTransparent = value;

	public bool GetIsInterlaced() => isInterlaced;

	public void SetIsInterlaced(bool value) => isInterlaced = value;

	public bool GetHasComment() => hasComment;

	public void SetHasComment(bool value) => hasComment = value;

	public bool GetIsDisposed() => isDisposed;

	public void SetIsDisposed(bool value) => isDisposed = value;
}

/// <exclude/>
static class ColorAverager
{
	/// <summary>
	/// Adds one sample. Each channel is weighted by alpha × weight, so transparent samples add no
	/// color, while sampleWeight sums the raw weights, so those samples still lower the averaged
	/// alpha.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	internal static void Accumulate(ref ColorBucket bucket, float red, float green, float blue, float alpha, float weight)
	{
		float alphaWeight = alpha * weight;

		bucket.redSum += red * alphaWeight;
		bucket.greenSum += green * alphaWeight;
		bucket.blueSum += blue * alphaWeight;
		bucket.weightSum += alphaWeight;
		bucket.sampleWeight += weight;
	}

	/// <summary>
	/// Color channels are divided by the alpha-weighted total and alpha by the raw weight total.
	/// For example, two weight-1 samples, red 200 at alpha 255 and red 0 at alpha 0, give redSum
	/// 51000, weightSum 255 and sampleWeight 2, which is red 200 and alpha 127.5, rounded to 128.
	/// </summary>
	internal static NormalizedVector4SourceC ToColor(ref ColorBucket bucket)
	{
		// No samples or no visible weight returns fully transparent black instead of dividing by
		// zero.
		if (bucket.sampleWeight == 0 || bucket.weightSum <= 0)
			return new NormalizedVector4SourceC(0, 0, 0, 0);

		return new NormalizedVector4SourceC(
			ClampToByte(bucket.redSum / bucket.weightSum),
			ClampToByte(bucket.greenSum / bucket.weightSum),
			ClampToByte(bucket.blueSum / bucket.weightSum),
			ClampToByte(bucket.weightSum / bucket.sampleWeight));
	}

	/// <summary>
	/// Adds 0.5 then truncates, so halves round up, and clamps to 0–255: 254.6 becomes 255 and -3
	/// becomes 0.
	/// </summary>
	static byte ClampToByte(float value)
	{
		value += 0.5F;

		if (value < 0)
			return 0;
		else if (value > 255)
			return 255;

		return (byte)value;
	}

	/// <exclude/>
	internal struct ColorBucket
	{
		/// <summary>
		/// Running sums carried across Accumulate calls; a default bucket starts every sum at zero.
		/// </summary>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		internal float redSum;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		internal float greenSum;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		internal float blueSum;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		internal float weightSum;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		internal float sampleWeight;
	}
}
