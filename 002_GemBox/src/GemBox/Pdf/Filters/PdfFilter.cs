/*
 * Provides the base type for stream filters. Each instance is a view onto one slot of a
 * PdfFilterCollection, identified by index, and remembers the name that slot held when the view
 * was built. Accessors call EnsureValid, which throws once the slot's current name differs, so a
 * view goes stale when the collection changes under it. Create maps a filter type to its subclass,
 * and GetFilterType maps a subclass back to its type. The nested EncodingStream and DecodingStream
 * adapt whole-buffer IEncoder and IDecoder implementations to streams: encoding runs once on
 * dispose, and decoding runs once on the first read.
 */
namespace GemBox.Pdf.Filters
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.IO;
	using GemBox.Pdf.Objects;
	
	/// <summary>
	/// Represents the base class for all filters.
	/// </summary>
	[DebuggerDisplay("{ToString(),nq}", Type = "{FilterType,nq}")]
	public abstract class PdfFilter
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfFilterCollection filters;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly int index;
		/// <summary>
		/// Snapshot of the slot's name at construction. EnsureValid compares it with the
		/// collection's current name.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfName name;
		/// <summary>
		/// Reverse of Create. Lookup is by exact runtime type, and any unlisted type yields
		/// Unknown.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly Dictionary<Type, PdfFilterType> FilterTypeByTypeTable = new Dictionary<Type, PdfFilterType>
		{
			{ typeof(AsciiHexDecodeFilter), PdfFilterType.ASCIIHexDecode },
			{ typeof(Ascii85Filter), PdfFilterType.ASCII85Decode },
			{ typeof(PdfLZWDecodeFilter), PdfFilterType.LZWDecode },
			{ typeof(PdfFlateDecodeFilter), PdfFilterType.FlateDecode },
			{ typeof(RunLengthDecodeFilter), PdfFilterType.RunLengthDecode },
			{ typeof(PdfCCITTFaxDecodeFilter), PdfFilterType.CCITTFaxDecode },
			{ typeof(PdfJBIG2DecodeFilter), PdfFilterType.JBIG2Decode },
			{ typeof(PdfDCTDecodeFilter), PdfFilterType.DCTDecode },
			{ typeof(JpxDecodeFilter), PdfFilterType.JPXDecode },
			{ typeof(PdfCryptFilter), PdfFilterType.Crypt },
		};
		
		/// <summary>
		/// Gets the value indicating what type of the filter it is.
		/// </summary>
		/// <inheritdoc cref="DocInfo.filter_decode" />
		/// <value>
		/// The value that indicates type of the filter.
		/// </value>
		public abstract PdfFilterType FilterType { get; }
		
		internal static PdfFilterType GetFilterType(Type type)
		{
			return FilterTypeByTypeTable.TryGetValue(type, out var filterType)
			       ? filterType
			       : PdfFilterType.Unknown;
		}
		
		/// <summary>
		/// Every listed type gets its own class. Unknown and any unlisted value fall to
		/// PdfUnknownFilter.
		/// </summary>
		internal static PdfFilter Create(PdfFilterType type, PdfFilterCollection filters, int index)
		{
			switch (type)
			{
				case PdfFilterType.ASCIIHexDecode:
					return new AsciiHexDecodeFilter(filters, index);
				case PdfFilterType.ASCII85Decode:
					return new Ascii85Filter(filters, index);
				case PdfFilterType.LZWDecode:
					return new PdfLZWDecodeFilter(filters, index);
				case PdfFilterType.FlateDecode:
					return new PdfFlateDecodeFilter(filters, index);
				case PdfFilterType.RunLengthDecode:
					return new RunLengthDecodeFilter(filters, index);
				case PdfFilterType.CCITTFaxDecode:
					return new PdfCCITTFaxDecodeFilter(filters, index);
				case PdfFilterType.JBIG2Decode:
					return new PdfJBIG2DecodeFilter(filters, index);
				case PdfFilterType.DCTDecode:
					return new PdfDCTDecodeFilter(filters, index);
				case PdfFilterType.JPXDecode:
					return new JpxDecodeFilter(filters, index);
				case PdfFilterType.Crypt:
					return new PdfCryptFilter(filters, index);
				default:
					return new PdfUnknownFilter(filters, index);
			}
		}
		
		/// <summary>
		/// The name is read immediately, so index must already address a slot in filters.
		/// </summary>
		private protected PdfFilter(PdfFilterCollection filters, int index)
		{
			this.filters = filters;
			this.index = index;
			this.name = filters.GetName(index);
		}
		
		internal PdfFilterCollection GetCollection()
		{
			EnsureValid();
			return filters;
		}
		
		internal int GetIndex()
		{
			EnsureValid();
			return index;
		}
		
		internal PdfName GetName()
		{
			EnsureValid();
			return name;
		}
		
		/// <summary>
		/// May return null when the slot has no parameters dictionary; IsEmpty handles that case.
		/// Use LoadDictionary when a dictionary must exist.
		/// </summary>
		internal PdfDictionary GetDictionary()
		{
			EnsureValid();
			return filters.GetDecodeParms(index);
		}
		
		private protected PdfDictionary LoadDictionary()
		{
			EnsureValid();
			return filters.GetOrCreateDecodeParms(index);
		}
		
		internal abstract bool SupportsDataMode(PdfStreamDataMode dataMode);
		
		internal abstract Stream CreateStream(PdfStreamDataMode dataMode, Stream inputStream, PdfStream outputStream);
		
		/// <summary>
		/// True when the parameters dictionary is missing or has no entries.
		/// </summary>
		internal virtual bool IsEmpty()
		{
			var parameters = GetDictionary();
			return parameters == null || parameters.Count == 0;
		}
		
		/// <summary>
		/// Read mode selects one resource message and any other mode selects the other. The message
		/// is combined with the filter name.
		/// </summary>
		private protected Exception CreateModeException(PdfStreamDataMode dataMode)
		{
			var action = dataMode == PdfStreamDataMode.Read ? ResourceStrings.ResolveString(1898148254) : ResourceStrings.ResolveString(1898416744);
			var message = MessageFormatter.FormatMismatch(action, name);
			return new NotSupportedException(message);
		}
		
		/// <summary>
		/// Caches the loaded dictionary in the caller's field, so only the first call goes through
		/// LoadDictionary.
		/// </summary>
		private protected PdfDictionary EnsureDictionary(ref PdfDictionary decodeParams)
		{
			return decodeParams ?? (decodeParams = LoadDictionary());
		}
		
		/// <summary>
		/// A view built at index 1 while that slot held FlateDecode keeps working while slot 1
		/// still holds FlateDecode, and throws as soon as slot 1 holds another name.
		/// </summary>
		private protected void EnsureValid()
		{
			if (!name.Equals(filters.GetName(index)))
				throw new InvalidOperationException(MessageFormatter.FormatPair(index, FilterType));
		}
		
		/// <summary>
		/// Determines whether the specified object is equal to the current instance.
		/// </summary>
		/// <returns>
		/// <c>true</c> if the specified object is equal to the current instance; otherwise, <c>false</c>.
		/// </returns>
		/// <param name="obj">The object to compare with this instance.</param>
		public sealed override bool Equals(object obj)
		{
			return EqualsFilter(obj as PdfFilter);
		}
		
		/// <summary>
		/// Equality ignores the subclass and the name: two views are equal when they share the same
		/// collection instance and index.
		/// </summary>
		private bool EqualsFilter(PdfFilter other)
		{
			return other is not null
			       && ReferenceEquals(filters, other.filters)
			       && index == other.index;
		}
		
		/// <summary>
		/// Returns the hash code for the current instance.
		/// </summary>
		/// <returns>The hash code for the current instance.</returns>
		public sealed override int GetHashCode()
		{
			// Consistent with Equals, because equal filters always share an index.
			return index;
		}
		
		/// <summary>
		/// Returns a string that represents the current instance.
		/// </summary>
		/// <returns>The string that represents the current instance.</returns>
		public sealed override string ToString()
		{
			var filterType = FilterType;
			// Unknown filters show their raw name instead of the enum value.
			return filterType != PdfFilterType.Unknown ? filterType.ToString() : name.ToString();
		}
		
		#region Helpers nested classes
		
		/// <summary>
		/// Read and Write modes get their matching wrapper, and any other mode gets null.
		/// </summary>
		private protected static Stream WrapStream(PdfStreamDataMode dataMode, Stream inputStream)
		{
			switch (dataMode)
			{
				case PdfStreamDataMode.Read:
					return new FilterReadStream(inputStream, false);
				case PdfStreamDataMode.Write:
					return new FilterWriteStream(inputStream, false);
				default:
					return null;
			}
		}
		
		/// <summary>
		/// Collects everything written in memory and hands it to the encoder in a single Encode
		/// call when the stream is disposed.
		/// </summary>
		private protected sealed class EncodingStream : WriteOnlyStream
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private readonly PdfFilter.IEncoder writeHelper;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private MemoryStream memoryStream = new();
			
			public EncodingStream(Stream outputStream, PdfFilter.IEncoder writeHelper)
				: base(outputStream, false)
			{
				this.writeHelper = writeHelper;
			}
			public override void Write(byte[] buffer, int offset, int count)
			{
				memoryStream.Write(buffer, offset, count);
			}
			
			protected override void Dispose(bool disposing)
			{
				// memoryStream is set to null after encoding, so a repeated Dispose does not
				// encode again.
				if (disposing && memoryStream != null)
				{
					// Rewinds so the encoder reads the collected bytes from the start.
					memoryStream.Position = 0L;
					
					writeHelper.Encode(memoryStream, GetBaseStream());
					
					memoryStream.Dispose();
					memoryStream = null;
				}
				
				// Encoding finishes before base disposal runs, so GetBaseStream is still used
				// while the base class is live.
				base.Dispose(disposing);
			}
		}
		
		/// <summary>
		/// Decodes the entire input into memory on the first Read, and serves that and every later
		/// Read from the buffer.
		/// </summary>
		private protected sealed class DecodingStream : ReadOnlyStream
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private MemoryStream memoryStream;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private readonly PdfFilter.IDecoder readHelper;
			
			public DecodingStream(Stream inputStream, PdfFilter.IDecoder readHelper)
				: base(inputStream, false)
			{
				this.readHelper = readHelper;
			}
			public override int Read(byte[] buffer, int offset, int count)
			{
				if (memoryStream == null)
				{
					readHelper.Decode(GetBaseStream(), memoryStream = new MemoryStream());
					// Rewinds because the decoder leaves the buffer positioned at its end.
					memoryStream.Position = 0L;
				}
				
				return memoryStream.Read(buffer, offset, count);
			}
		}
		
		/// <summary>
		/// Implementations consume all of inputStream and write the complete result to outputStream
		/// in one call.
		/// </summary>
		private protected interface IDecoder
		{
			void Decode(Stream inputStream, Stream outputStream);
		}
		
		private protected interface IEncoder
		{
			void Encode(Stream inputStream, Stream outputStream);
		}
		
		#endregion
	}
}
