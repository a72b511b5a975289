/*
 * Models a PDF stream object as a dictionary plus a StreamData payload. The factory methods seed
 * the Length entry and an empty or byte-segment payload, and the getters and setters read and
 * write dictionary entries through the VersionedName keys. OpenStream resolves default options,
 * then takes one of two paths. For reading, it flushes pending content and returns a read-only
 * wrapper. For writing, it discards pending content, replaces the payload and returns a write
 * wrapper whose buffers, on disposal, store their bytes into the payload and update Length and
 * DecodedLength. The isStreamOpen flag is set by each wrapper's constructor and cleared when it is
 * disposed, so only one stream can be open at a time; a second open throws.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;

/// <summary>
/// Represents a PDF stream: a stream dictionary together with its encoded and decoded content.
/// </summary>
[DebuggerTypeProxy(typeof(GemBox.Pdf.Objects.PdfStreamDebugView))]
internal sealed partial class PdfStream : DataNode2
{
	/// <summary>
	/// Replaced wholesale by Create, CreateFromBytes, ResetContent, CloneWith and OpenWriteStream.
	/// Assigning the field directly skips the IncrementDepth call that the Payload setter makes.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal StreamData PayloadData;

	/// <summary>
	/// True while a wrapper returned by OpenReadStream or OpenWriteStream is undisposed; both open
	/// methods throw while it is set.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal bool isStreamOpen;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal int? DecodedLength;

	/// <summary>
	/// Leaves PayloadData unassigned; Create, CreateFromBytes and CloneWith assign it right after
	/// construction.
	/// </summary>
	private PdfStream(PdfDictionary dictionary)
	{
		SetDictionary(dictionary);
	}

	/// <summary>
	/// GetFilter reads this key only when FilterKey gives null, and SetFilter always clears it.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName LegacyFilterKey = new VersionedName(StringTable.bvwc(-1060958115), (PdfObjectType)96, -1100, PdfVersion.PDF_1_0, ReferenceFlags.Optional, default(ReferenceFlags?));

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName ExternalFileKey = new VersionedName(StringTable.bvwc(-1060730242), (PdfObjectType)80, 28, PdfVersion.PDF_1_0, ReferenceFlags.Optional, default(ReferenceFlags?));

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName CryptFilterKey = new VersionedName(StringTable.bvwc(-1061133125), (PdfObjectType)40, 28, PdfVersion.PDF_1_2, ReferenceFlags.Optional, default(ReferenceFlags?));

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName ExternalDataKey = new VersionedName(StringTable.bvwc(-1061133175), (PdfObjectType)96, 28, PdfVersion.PDF_1_2, ReferenceFlags.Optional, default(ReferenceFlags?));

	/// <summary>
	/// The only key declared Required; Create, CreateFromBytes and ResetContent put it into the
	/// dictionary before anything else.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly VersionedName LengthKey = new VersionedName(StringTable.bvwc(-1060757490), PdfObjectType.Number, 28, PdfVersion.PDF_1_0, ReferenceFlags.Required, default(ReferenceFlags?));

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly VersionedName DecodeParmsKey = new VersionedName(StringTable.bvwc(-1061115891), (PdfObjectType)40, 28, PdfVersion.PDF_1_0, ReferenceFlags.Optional, default(ReferenceFlags?));

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly VersionedName FilterKey = new VersionedName(StringTable.bvwc(-1061133164), (PdfObjectType)96, 28, PdfVersion.PDF_1_0, ReferenceFlags.Optional, default(ReferenceFlags?));

	/// <summary>
	/// Written by SetDecodedLength when a write wrapper is disposed, and cleared after an encoded
	/// write.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly VersionedName DecodedLengthKey = new VersionedName(StringTable.bvwc(-1061133082), PdfObjectType.Number, 29, PdfVersion.PDF_1_5, ReferenceFlags.Optional, default(ReferenceFlags?));

	/// <summary>
	/// Yields each of the eight keys declared above exactly once, with LengthKey first.
	/// </summary>
	internal static IEnumerable<VersionedName> EnumerateKeys()
	{
		yield return LengthKey;
		yield return DecodeParmsKey;
		yield return FilterKey;
		yield return LegacyFilterKey;
		yield return ExternalFileKey;
		yield return CryptFilterKey;
		yield return ExternalDataKey;
		yield return DecodedLengthKey;
	}

	/// <summary>
	/// Creates an empty stream.
	/// </summary>
	/// <returns>A stream.</returns>
	public static PdfStream Create()
	{
		PdfDictionary dictionary = PdfDictionary.bika(1);
		dictionary.Add(LengthKey.GetName(), PdfInteger.bqgb);
		PdfStream stream = CreateFromDictionary(dictionary);
		// The payload is built after the dictionary, so its filter arguments come from the
		// dictionary just created, which holds only Length.
		stream.PayloadData = new StreamData(stream.GetFilterParms(), stream.GetFilter()) { aavy = ParseResult2.bqkc };
		return stream;
	}

	internal static PdfStream CreateFromBytes(byte[] buffer, int offset, int count)
	{
		PdfDictionary dictionary = PdfDictionary.bika(1);
		dictionary.Add(LengthKey.GetName(), PdfInteger.bqgf(count));
		PdfStream stream = CreateFromDictionary(dictionary);
		// The segment spans offset to offset + count of the caller's buffer; offset 10 and count 5
		// give 10..15, and Length is set to 5. The arguments are not checked here.
		stream.PayloadData = new StreamData(stream.GetFilterParms(), stream.GetFilter()) { aavy = ParseResult2.bqkg(new ByteSegment(offset, offset + count, buffer)) };
		return stream;
	}

	internal static PdfStream CreateFromDictionary(PdfDictionary dictionary)
	{
		return new PdfStream(dictionary);
	}

	internal static PdfStream CreateAndRegister()
	{
		PdfStream stream = Create();
		// Wraps the new stream in an indirect object before returning it.
		IndirectObject.Create(stream);
		return stream;
	}

	public override ValueKind GetObjectKind()
	{
		return ValueKind.Stream;
	}

	public PdfDictionary GetDictionary()
	{
		return rqu;
	}

	private void SetDictionary(PdfDictionary dictionary)
	{
		rqu = dictionary;
		AttachTo(dictionary);
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal StreamData Payload
	{
		get
		{
			return PayloadData;
		}
		// Used by OpenWriteStream, so every write bumps IncrementDepth after the payload is
		// swapped.
		[param: DisallowNull]
		set
		{
			PayloadData = value;
			IncrementDepth();
		}
	}

	internal void SetLength(int length)
	{
		// Zero is accepted; only negative lengths throw.
		if (length < 0)
			throw new ArgumentOutOfRangeException(StringTable.bvwc(-1061133057), length, StringTable.bvwc(-1060900555));

		GetDictionary().bikz(LengthKey, PdfInteger.bqgf(length));
	}

	internal bool HasZeroLength()
	{
		return GetDictionary()[LengthKey.GetName()].__naf5656e6cf3187def325bf9a();
	}

	internal PdfValue GetFilterParms()
	{
		return GetDictionary().biky(DecodeParmsKey);
	}

	internal void SetFilterParms(PdfValue value)
	{
		GetDictionary().bikz(DecodeParmsKey, value);
	}

	internal PdfValue GetFilter()
	{
		// The newer FilterKey wins; the legacy entry is a fallback when FilterKey gives null.
		return GetDictionary().biky(FilterKey) ?? GetDictionary().biky(LegacyFilterKey);
	}

	internal void SetFilter(PdfValue value)
	{
		GetDictionary().bikz(FilterKey, value);
		// Clearing the legacy entry keeps GetFilter from returning a stale legacy value, even when
		// value is null.
		GetDictionary().bikz(LegacyFilterKey, null);
	}

	internal PdfValue GetExternalFile()
	{
		return GetDictionary().biky(ExternalFileKey);
	}

	internal void SetExternalFile(PdfValue value)
	{
		GetDictionary().bikz(ExternalFileKey, value);
	}

	internal PdfValue GetCryptFilter()
	{
		return GetDictionary().biky(CryptFilterKey);
	}

	internal void SetCryptFilter(PdfValue value)
	{
		GetDictionary().bikz(CryptFilterKey, value);
	}

	internal PdfValue GetExternalData()
	{
		return GetDictionary().biky(ExternalDataKey);
	}

	internal void SetExternalData(PdfValue value)
	{
		GetDictionary().bikz(ExternalDataKey, value);
	}

	internal void SetDecodedLength(int? length)
	{
		// Null is passed on to bqgf as is; zero is allowed and any negative value throws.
		if (!length.HasValue || length.Value >= 0)
		{
			GetDictionary().bikz(DecodedLengthKey, PdfInteger.bqgf(length));
			return;
		}

		throw new ArgumentOutOfRangeException(StringTable.bvwc(-1061133070), length, StringTable.bvwc(-1060900555));
	}

	internal bool HasContent()
	{
		// When aavz is present, it answers without opening a stream.
		if (PayloadData.aavz != null)
			return PayloadData.aavz.__n93dc68627e8dd21cc28aca15().bejy() > 0;

		// Reading one byte is enough: ReadByte returns -1 only at the end, so any byte means
		// content. This throws if another stream is still open.
		using (Stream stream = OpenStream(StreamAccess.Read, DecodeMode.Decoded, ImageLoadOptions.Default))
		{
			return stream.ReadByte() >= 0;
		}
	}

	internal void ResetContent()
	{
		// Clears every dictionary entry, including the filter entries, so the rebuilt payload
		// reads its filter values from a dictionary holding only Length.
		rqu.Clear();
		rqu.Add(LengthKey.GetName(), PdfInteger.bqgb);
		PayloadData = new StreamData(GetFilterParms(), GetFilter()) { aavy = ParseResult2.bqkc };
	}

	private protected override IEnumerator<PdfValue> EnumerateEntries(bool backward)
	{
		// Yields only the dictionary, whatever the direction.
		yield return rqu;
	}

	public PdfStream CloneWith(Func<IndirectObject, PdfValue> map)
	{
		// Flushing first makes the copied payload include any pending content; the dictionary is
		// copied through map.
		FlushPendingContent();
		PdfStream clone = new PdfStream(GetDictionary().bikr(map));
		clone.PayloadData = PayloadData.aawf(clone, this);
		return clone;
	}

	public PdfStream Clone2(bool keepReferences)
	{
		Func<IndirectObject, PdfValue> map;
		// With keepReferences, the identity map makes the clone point to the same indirect
		// objects; otherwise CreateMemoizer supplies the mapping.
		if (!keepReferences)
			map = CreateMemoizer();
		else
			map = reference => reference;

		return CloneWith(map);
	}

	private protected override DataNode2 CloneCore(Func<IndirectObject, PdfValue> map)
	{
		return CloneWith(map);
	}

	public override string ToString()
	{
		return string.Concat(GetDictionary().ToString(), StringTable.bvwc(-1061133115), rrf().ToString(), StringTable.bvwc(-1061133093));
	}

	public FilterCollection GetPrimaryAccessor()
	{
		return new PrimaryAccessor(this);
	}

	internal FilterCollection GetSecondaryAccessor()
	{
		return new SecondaryAccessor(this);
	}

	public Stream OpenStream(StreamAccess access, DecodeMode mode, ImageLoadOptions options)
	{
		// Only Default is rewritten: Write becomes None, Read with Decoded becomes ReadToMemory,
		// and Read with Encoded becomes ReadToMemory plus CacheDecoded. Any other access gets None
		// and then null.
		if (options == ImageLoadOptions.Default)
		{
			options = ImageLoadOptions.None;
			if (access == StreamAccess.Read)
			{
				options = ImageLoadOptions.ReadToMemory;
				if (mode == DecodeMode.Encoded)
					options |= ImageLoadOptions.CacheDecoded;
			}
		}

		switch (access)
		{
			case StreamAccess.Read:
				// Reads flush pending content so the reader sees it. Writes discard it, because
				// OpenWriteStream replaces the payload anyway.
				FlushPendingContent();
				return OpenReadStream(mode, options);
			case StreamAccess.Write:
				DiscardPendingContent();
				return OpenWriteStream(mode, options);
			default:
				return null;
		}
	}

	private void FlushPendingContent()
	{
		// A null cfcv counts as nothing pending. The write stream is disposed before returning,
		// which clears isStreamOpen so the caller's OpenReadStream does not throw.
		if (rqu.cfcv?.__n76ba1a62f4dcd9b737612db2() ?? false)
		{
			using (Stream stream = OpenWriteStream(DecodeMode.Decoded, ImageLoadOptions.CacheDecoded))
			{
				rqu.cfcv.__nd6e15f89fc61928a00277d48(stream);
			}
		}
	}

	internal Stream OpenReadStream(DecodeMode mode, ImageLoadOptions options)
	{
		// Rejects a second open while any wrapper is still undisposed.
		if (isStreamOpen)
			throw new InvalidOperationException(StringTable.bvwc(-1061133276));

		// With an external file, reading fails only when rrf() is 0.
		if (GetExternalFile() != null && rrf() == 0)
			throw new NotSupportedException(StringTable.bvwc(-1061132918));

		PayloadData.aawi(mode, this);
		// aawi runs before aawe, and the wrapper marks the stream open until it is disposed.
		return new ReadOnlyStreamWrapper(this, PayloadData.aawe(mode, options, this));
	}

	private void DiscardPendingContent()
	{
		rqu.cfcv?.__n6c9b5ae4fa687888beb85a87();
	}

	internal Stream OpenWriteStream(DecodeMode mode, ImageLoadOptions options)
	{
		if (isStreamOpen)
			throw new InvalidOperationException(StringTable.bvwc(-1061133276));

		// Writing is rejected whenever an external file is set, regardless of rrf().
		if (GetExternalFile() != null)
			throw new NotSupportedException(StringTable.bvwc(-1061132918));

		// Compacting first lets the new StreamData capture the compacted filter parameters and
		// filter.
		GetPrimaryAccessor().Compact();
		Payload = new StreamData(GetFilterParms(), GetFilter());

		switch (mode)
		{
			case DecodeMode.Decoded:
				// With CacheDecoded, the bytes are buffered, stored into aavz and Length is
				// removed. Otherwise, the filters run in the write direction into an
				// EncodedLengthStream, which stores the filtered bytes into aavy and sets Length
				// to their count.
				return new WriteStreamWrapper(this, (options & ImageLoadOptions.CacheDecoded) != 0 ? new DecodedBufferStream(this, PayloadData) : GetPrimaryAccessor().ApplyFilters(new EncodedLengthStream(this, PayloadData), StreamAccess.Write, this, null), mode);
			case DecodeMode.Encoded:
				// Bytes are stored unfiltered into aavy; the wrapper's disposal then sets Length
				// and clears DecodedLength.
				return new WriteStreamWrapper(this, new ContentBufferStream(PayloadData, mode), mode);
			default:
				return null;
		}
	}

	internal ByteSegment GetEncodedBytes()
	{
		// The stream is never read. The method opens and disposes it inside deferral scopes on
		// both the stream and its dictionary, then returns aavy's segment.
		using (DeferralScope scope = BeginDeferral())
		using (DeferralScope dictionaryScope = GetDictionary().BeginDeferral())
		using (OpenStream(StreamAccess.Read, DecodeMode.Encoded, ImageLoadOptions.ReadToMemory | ImageLoadOptions.CacheDecoded))
		{
		}

		return PayloadData.aavy.__n93dc68627e8dd21cc28aca15();
	}

	internal ByteSegment GetDecodedBytes()
	{
		// Uses aavz when present; otherwise reads the whole decoded stream into a new array.
		ByteSegment? bytes = PayloadData.aavz?.__n93dc68627e8dd21cc28aca15();
		if (!bytes.HasValue)
		{
			using (Stream stream = OpenStream(StreamAccess.Read, DecodeMode.Decoded, ImageLoadOptions.Default))
			{
				bytes = new ByteSegment(StreamHelper.rvb(stream, true).ToArray());
			}
		}

		return bytes.Value;
	}

	private sealed class ReadOnlyStreamWrapper : StreamWrapperBase
	{
		public ReadOnlyStreamWrapper(PdfStream owner, Stream inner) : base(owner, inner)
		{
		}

		public override bool CanRead => true;

		public override bool CanWrite => false;

		public override int Read(byte[] buffer, int offset, int count)
		{
			Guard2.NotNull(buffer, StringTable.bvwc(-1060747384));

			if (offset < 0)
				throw new ArgumentOutOfRangeException(StringTable.bvwc(-1061133429), offset, StringTable.bvwc(-1060900555));

			if (count < 0)
				throw new ArgumentOutOfRangeException(StringTable.bvwc(-1061133410), count, StringTable.bvwc(-1060900555));

			// For example, a buffer of length 10 with offset 8 leaves 2 bytes, so count 3 throws.
			if (buffer.Length - offset < count)
				throw new ArgumentException(StringTable.bvwc(-1061133423));

			return base.Read(buffer, offset, count);
		}

		public override int ReadByte()
		{
			// Calls rXtT9QllJ71Ea7rFnYRhU5() directly, bypassing the argument checks and
			// base.Read.
			return rXtT9QllJ71Ea7rFnYRhU5().ReadByte();
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			// Any write or flush on a read wrapper throws.
			throw new InvalidOperationException(StringTable.bvwc(-1061133523));
		}

		public override void WriteByte(byte value)
		{
			throw new InvalidOperationException(StringTable.bvwc(-1061133523));
		}

		public override void Flush()
		{
			throw new InvalidOperationException(StringTable.bvwc(-1061133523));
		}
	}

	private class ContentBufferStream : MemoryStream
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly StreamData data;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly DecodeMode mode;

		public ContentBufferStream(StreamData data, DecodeMode mode)
		{
			this.data = data;
			this.mode = mode;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Rewinds to 0 before handing the buffer to bqke: Decoded mode fills aavz, Encoded
				// mode fills aavy. This happens before the base disposal runs.
				Position = 0L;
				switch (mode)
				{
					case DecodeMode.Decoded:
						data.aavz = ParseResult2.bqke(this);
						break;
					case DecodeMode.Encoded:
						data.aavy = ParseResult2.bqke(this);
						break;
				}
			}

			base.Dispose(disposing);
		}
	}

	private sealed class SecondaryAccessor : FilterCollection
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfStream owner;

		public SecondaryAccessor(PdfStream owner)
		{
			this.owner = owner;
		}

		/// <summary>
		/// Maps the collection's storage to the CryptFilter and ExternalData entries.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private protected override PdfValue ItemStorage
		{
			get => owner.GetCryptFilter();
			set => owner.SetCryptFilter(value);
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private protected override PdfValue ExtendedStorage
		{
			get => owner.GetExternalData();
			set => owner.SetExternalData(value);
		}
	}

	private abstract class StreamWrapperBase : ChecksumStreamBase
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected readonly PdfStream owner;

		protected StreamWrapperBase(PdfStream owner, Stream inner) : base(inner, false)
		{
			this.owner = owner;
			// Setting the flag in the constructor marks the stream open for the wrapper's whole
			// lifetime.
			owner.isStreamOpen = true;
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			// Cleared only when disposing is true, so a wrapper that is never disposed leaves the
			// stream marked open.
			if (disposing)
				owner.isStreamOpen = false;
		}
	}

	private sealed class PrimaryAccessor : FilterCollection
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfStream owner;

		public PrimaryAccessor(PdfStream owner)
		{
			this.owner = owner;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private protected override PdfValue ItemStorage
		{
			get => owner.GetFilterParms();
			set => owner.SetFilterParms(value);
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private protected override PdfValue ExtendedStorage
		{
			get => owner.GetFilter();
			set => owner.SetFilter(value);
		}
	}

	private sealed class WriteStreamWrapper : StreamWrapperBase
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly DecodeMode mode;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int written;

		public WriteStreamWrapper(PdfStream owner, Stream inner, DecodeMode mode) : base(owner, inner)
		{
			this.mode = mode;
		}

		public override bool CanRead => false;

		public override bool CanWrite => true;

		public override int Read(byte[] buffer, int offset, int count)
		{
			throw new InvalidOperationException(StringTable.bvwc(-1061133464));
		}

		public override int ReadByte()
		{
			throw new InvalidOperationException(StringTable.bvwc(-1061133464));
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			Guard2.NotNull(buffer, StringTable.bvwc(-1060747384));

			if (offset < 0)
				throw new ArgumentOutOfRangeException(StringTable.bvwc(-1061133139), offset, StringTable.bvwc(-1060900555));

			if (count < 0)
				throw new ArgumentOutOfRangeException(StringTable.bvwc(-1061133152), count, StringTable.bvwc(-1060900555));

			if (buffer.Length - offset < count)
				throw new ArgumentException(StringTable.bvwc(-1061133423));

			base.Write(buffer, offset, count);
			// The count is added only after base.Write returns, so a write that throws is not
			// counted.
			written += count;
		}

		public override void WriteByte(byte value)
		{
			rXtT9QllJ71Ea7rFnYRhU5().WriteByte(value);
			// Counted like Write, so the single-byte and array paths give the same total.
			written++;
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			if (disposing)
			{
				switch (mode)
				{
					case DecodeMode.Decoded:
						// DecodedLength gets the byte count only when DecodeParms is present, and
						// null otherwise. For example, 100 bytes written with DecodeParms give
						// 100.
						owner.SetDecodedLength(owner.GetFilterParms() == null ? (int?)null : written);
						break;
					case DecodeMode.Encoded:
						// An encoded write's byte count is the Length, and no decoded length
						// applies.
						owner.SetLength(written);
						owner.SetDecodedLength(null);
						break;
				}
			}
		}
	}

	private sealed class DecodedBufferStream : ContentBufferStream
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfStream owner;

		public DecodedBufferStream(PdfStream owner, StreamData data) : base(data, DecodeMode.Decoded)
		{
			this.owner = owner;
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			// Runs after the base class has stored the buffer into aavz.
			if (disposing)
				owner.GetDictionary().Remove(LengthKey.GetName());
		}
	}

	private sealed class EncodedLengthStream : ContentBufferStream
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfStream owner;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int written;

		public EncodedLengthStream(PdfStream owner, StreamData data) : base(data, DecodeMode.Encoded)
		{
			this.owner = owner;
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			base.Write(buffer, offset, count);
			// Counts filter output, not caller input. For example, 1000 decoded bytes filtered
			// down to 300 give a Length of 300, while the wrapper may record 1000 as
			// DecodedLength.
			written += count;
		}

		public override void WriteByte(byte value)
		{
			base.WriteByte(value);
			written++;
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			// Set after the base class has stored the buffer into aavy.
			if (disposing)
				owner.SetLength(written);
		}
	}
}
