/*
 * Forms the base for stream filters that are identified by a position index inside a
 * FilterSettings2 owner. The constructor records the filter name found at that index.
 * VerifyReference compares the owner's current name with that record and throws if they differ,
 * and every accessor that reaches owner data runs this check first. CreateFilter maps a FilterKind
 * to its subclass, falling back to UnsupportedStreamFilter. GetFilterName maps a runtime type back
 * to its kind. Two nested streams adapt whole-buffer IStreamEncoder and IStreamDecoder work to
 * streams: one encodes on dispose, the other decodes on the first read.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

internal abstract class StreamFilter
{

	#region Instance Variables (3)

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly FilterSettings2 owner;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int index;

	/// <summary>
	/// A snapshot of the owner's filter name at construction time, used to detect that the slot at
	/// this index has since changed.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PdfName kindValue;

	#endregion Instance Variables


	#region Properties (1)

	public abstract FilterKind FilterType { get; }

	#endregion Properties


	#region Abstract Methods (2)

	internal abstract bool SupportsDirection(FileAccessMode mode);

	internal abstract Stream Apply(FileAccessMode mode, Stream stream, ExpressionBase context);

	#endregion Abstract Methods


	#region Constructors (1)

	private protected StreamFilter(FilterSettings2 owner, int index)
	{
		this.owner = owner;
		this.index = index;
		kindValue = this.owner.GetFilterName(index);
	}

	#endregion Constructors


	#region Static Methods (2)

	/// <summary>
	/// Keys are exact runtime types, so a type that is not listed, including
	/// UnsupportedStreamFilter, maps to Unknown.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly Dictionary<Type, FilterKind> filterTypes = new Dictionary<Type, FilterKind>
	{
		{ typeof(AsciiHexFilter), FilterKind.ASCIIHexDecode },
		{ typeof(Ascii85Filter), FilterKind.ASCII85Decode },
		{ typeof(LzwFilter), FilterKind.LZWDecode },
		{ typeof(FlateFilter), FilterKind.FlateDecode },
		{ typeof(RunLengthFilter), FilterKind.RunLengthDecode },
		{ typeof(CcittFaxParameters), FilterKind.CCITTFaxDecode },
		{ typeof(Jbig2Filter), FilterKind.JBIG2Decode },
		{ typeof(DctFilter), FilterKind.DCTDecode },
		{ typeof(JpxFilter), FilterKind.JPXDecode },
		{ typeof(CryptFilter), FilterKind.Crypt },
	};

	/// <returns>Filter type or FilterKind.Unknown.</returns>
	internal static FilterKind GetFilterName(Type pdfFilter)
	{
		FilterKind result;
		return filterTypes.TryGetValue(pdfFilter, out result) ? result : FilterKind.Unknown;
	}

	internal static StreamFilter CreateFilter(FilterKind filterType, FilterSettings2 owner, int index)
	{
		switch (filterType)
		{
			case FilterKind.ASCIIHexDecode: return new AsciiHexFilter(owner, index);
			case FilterKind.ASCII85Decode: return new Ascii85Filter(owner, index);
			case FilterKind.LZWDecode: return new LzwFilter(owner, index);
			case FilterKind.FlateDecode: return new FlateFilter(owner, index);
			case FilterKind.RunLengthDecode: return new RunLengthFilter(owner, index);
			case FilterKind.CCITTFaxDecode: return new CcittFaxParameters(owner, index);
			case FilterKind.JBIG2Decode: return new Jbig2Filter(owner, index);
			case FilterKind.DCTDecode: return new DctFilter(owner, index);
			case FilterKind.JPXDecode: return new JpxFilter(owner, index);
			case FilterKind.Crypt: return new CryptFilter(owner, index);

			// Any kind not listed, Unknown included, still gets a filter object with the same
			// owner and index.
			default:
				return new UnsupportedStreamFilter(owner, index);
		}
	}

	#endregion Static Methods


	#region Methods

	// Internal methods (4) 

	internal FilterSettings2 GetObjectStore()
	{
		VerifyReference();
		return owner;
	}

	internal int GetObjectNumber()
	{
		VerifyReference();
		return index;
	}

	internal PdfName GetReference()
	{
		VerifyReference();
		return kindValue;
	}

	internal PdfDictionary2 GetRawData()
	{
		VerifyReference();
		return owner.GetRawParameters(index);
	}

	internal virtual bool IsEmpty()
	{
		// Returns true when the decoded parameters are null or have no entries; it goes through
		// GetDecodedData, so it throws if the filter has changed.
		var dict = GetDecodedData();
		return dict == null || dict.Count == 0;
	}

	/// <summary>
	/// Two filters are equal when they share the same owner instance and the same index; FilterType
	/// and the stored name are not compared.
	/// </summary>
	public sealed override bool Equals(object obj)
	{
		var f = obj as StreamFilter;
		return f != null && IsSameAs(f);
	}

	public sealed override int GetHashCode()
	{
		// The index alone is enough for the hash, because equal filters always share the same
		// index.
		return index;
	}

	public sealed override string ToString()
	{
		// For an Unknown type the stored name is shown instead; ToString does not call
		// VerifyReference, so it still works on a stale filter.
		var filterType = FilterType;
		if (filterType == FilterKind.Unknown)
			return kindValue.ToString();
		return filterType.ToString();
	}


	// Protected methods (5) 

	private protected PdfDictionary2 GetDecodedData()
	{
		VerifyReference();
		return owner.GetDecodedParameters(index);
	}

	private protected static Stream CreateDirectionStream(FileAccessMode worker, Stream baseStream)
	{
		switch (worker)
		{
			case FileAccessMode.Read:
				// The false argument is passed through to both stream types. Any mode other than
				// Read or Write returns null, which callers must handle.
				return new FilterReadStream(baseStream, false);

			case FileAccessMode.Write:
				return new FilterWriteStream(baseStream, false);

			default:
				return null;
		}
	}

	private protected Exception NotSupportedFor(FileAccessMode worker)
	{
		// Read selects one message label and every other mode selects the other; the stored name
		// is included in the message.
		return new NotSupportedException(MessageFormatter.FormatNotSupported(worker == FileAccessMode.Read ? StringTable.GetLabel(-535438714) : StringTable.GetLabel(-535602175), kindValue));
	}

	private protected PdfDictionary2 GetDecodedData(ref PdfDictionary2 result)
	{
		// The result is fetched only while the caller's field is null. After that the cached
		// dictionary is returned without calling VerifyReference again.
		return result ?? (result = GetDecodedData());
	}

	private protected void VerifyReference()
	{
		// If the owner's filter at this index has been replaced by one with another name, every
		// checked accessor throws InvalidOperationException from here.
		if (!kindValue.Equals(owner.GetFilterName(index)))
			throw new InvalidOperationException(MessageFormatter.FormatFilterChanged(index, FilterType));
	}


	// Private methods (1) 

	private bool IsSameAs(StreamFilter other)
	{
		if (other == null)
			return false;

		// The casts to object force a plain reference comparison of the owners.
		return (object)owner == (object)other.owner && index == other.index;
	}


	// Nested types (4) 

	private protected sealed class BufferedWriteStream : PassThroughWriteBase
	{

		#region Instance Variables (2)

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly IStreamEncoder encoder;

		/// <summary>
		/// Holds every written byte until disposal; it is set to null afterwards so that a second
		/// Dispose does not encode again.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private MemoryStream memoryStream = new MemoryStream();

		#endregion Instance Variables


		#region Constructors (1)

		public BufferedWriteStream(Stream dependent, IStreamEncoder encoder)
			: base(dependent, false)
		{
			this.encoder = encoder;
		}

		#endregion Constructors


		#region Methods (2)

		// Public methods (1) 

		public override void Write(byte[] buffer, int offset, int count)
		{
			// Writes go only to memory; nothing reaches the inner stream until Dispose.
			memoryStream.Write(buffer, offset, count);
		}

		// Protected methods (1) 

		protected override void Dispose(bool disposing)
		{
			// Encoding happens only on an explicit dispose, not from a finalizer, and it runs
			// before base.Dispose is called.
			if (disposing && memoryStream != null)
			{
				// Rewinding first lets the encoder read the buffered data from its start.
				memoryStream.Position = 0L;
				encoder.Encode(memoryStream, GetInnerStream());
				memoryStream.Dispose();
				memoryStream = null;
			}
			base.Dispose(disposing);
		}

		#endregion Methods
	}

	private protected sealed class LazyDecodeStream : PassThroughReadBase
	{

		#region Instance Variables (2)

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private MemoryStream memoryStream;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly IStreamDecoder decoder;

		#endregion Instance Variables


		#region Constructors (1)

		public LazyDecodeStream(Stream dependent, IStreamDecoder decoder)
			: base(dependent, false)
		{
			this.decoder = decoder;
		}

		#endregion Constructors


		#region Methods (1)

		// Public methods (1) 

		public override int Read(byte[] buffer, int offset, int count)
		{
			// The first Read decodes the whole inner stream into memory, even when count is 0;
			// every later read is served from that buffer.
			if (memoryStream == null)
			{
				decoder.Decode(GetInnerStream(), memoryStream = new MemoryStream());
				memoryStream.Position = 0L;
			}
			return memoryStream.Read(buffer, offset, count);
		}

		#endregion Methods
	}

	/// <summary>
	/// Implementations read all of source and write the encoded result to destination.
	/// </summary>
	private protected interface IStreamEncoder
	{
		void Encode(Stream source, Stream destination);
	}

	private protected interface IStreamDecoder
	{
		void Decode(Stream source, Stream destination);
	}

	#endregion Methods
}
