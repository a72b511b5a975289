/*
 * Extension helpers and small types for PDF values. PdfStringHelper converts between PDF strings
 * and dates, GUIDs and text, and turns long text into a compressed stream. PdfVersionHelper treats
 * a version's integer value as major times ten plus minor. The exception types carry the offending
 * value and take their help link and allowed types from the item or entry info.
 * PdfAssociatedFileCollection keeps an AF array of file specifications and fills in the
 * embedded-file fields its VerifyItem requires before adding.
 */
using GemBox.Binary;
using GemBox.Pdf.Filters;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Text;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;

namespace GemBox.Pdf
{
	#region PdfStringHelper

	static class PdfStringHelper
	{
		private const string dateTimePrefix = "D:";
		private const string dateTimeSuffix = "'";

		// PDF 32000-1:2008:
		// 1) ISO 32000-1:2008, 7.9.4 Dates, Figure 3:
		//		D: YYYYMMDDHHmmSSOHH'mm'
		// 2) ISO 32000-2:2017, 7.9.4 Dates, Table 27:
		//		D: YYYYMMDDHHmmSSZ
		private static readonly string[] dateTimeFormats = new[]
		{
			"yyyyMMddHHmmssK",
			"yyyyMMddHHmmK",
			"yyyyMMddHHK",
			"yyyyMMddK",
			"yyyyMMK",
			"yyyyK",
		};

		/// <summary>
		/// Only the trailing apostrophe of an offset such as +01'00' is trimmed; the inner one is
		/// later replaced by the colon that K expects.
		/// </summary>
		private static readonly char[] trimEndChars = new[] { '\'' };

		public static DateTimeOffset? ToDate(this PdfString value)
		{
			return TryToDate(value, out DateTimeOffset result) ? result : (DateTimeOffset?) null;
		}

		/// <summary>
		/// Parses the ASCII text after the D: prefix. A suffix +01'00' becomes +01:00 after
		/// trimming and replacing. A Z00'00' suffix becomes Z00:00, and then Z once its last five
		/// characters are cut. The formats run from most to least precise. A value of two bytes or
		/// fewer is rejected before decoding.
		/// </summary>
		public static bool TryToDate(this PdfString value, out DateTimeOffset date)
		{
			if (value == null || value.Length <= 2)
			{
				date = default(DateTimeOffset);
				return false;
			}

			string text = value.ToString(PdfEncoding.ASCII);
			if (!text.StartsWith(dateTimePrefix, StringComparison.Ordinal))
			{
				date = default(DateTimeOffset);
				return false;
			}

			text = text.Substring(2).TrimEnd(trimEndChars).Replace('\'', ':');
			if (text.EndsWith("Z00:00", StringComparison.Ordinal))
				text = text.Substring(0, text.Length - 5);
			return DateTimeOffset.TryParseExact(text, dateTimeFormats, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out date);
		}

		public static PdfString ToPdfString(this DateTimeOffset? value)
		{
			return value == null ? null : (value ?? default(DateTimeOffset)).ToPdfString();
		}

		/// <summary>
		/// Always writes the full seconds format. K emits the offset with a colon, which is
		/// replaced and closed, so +01:00 becomes +01'00'.
		/// </summary>
		public static PdfString ToPdfString(this DateTimeOffset value)
		{
			return PdfString.Create(
				dateTimePrefix + value.ToString(dateTimeFormats[0], CultureInfo.InvariantCulture).Replace(':', '\'') + '\'',
				PdfEncoding.ASCII, PdfStringForm.Literal);
		}

		/// <summary>
		/// Only a 16-byte string yields a GUID; null or any other length gives Guid.Empty.
		/// </summary>
		public static Guid ToGuid(this PdfString value)
		{
			if (value == null)
				return Guid.Empty;

			ByteArraySegment data = value.Value;
			if (data.Count != 16)
				return Guid.Empty;

			return new Guid(data.ToArray());
		}

		public static PdfString ToPdfString(this Guid value)
		{
			return PdfString.Create(PdfStringForm.Hexadecimal, value.ToByteArray());
		}

		public static string ToIdString(this PdfString value)
		{
			return '{' + value.ToInnerIdString() + '}';
		}

		/// <summary>
		/// When ToGuid gives Guid.Empty, the raw bytes are shown as dash-separated hex, so bytes 0A
		/// 1B become 0A-1B. Otherwise the GUID uses the D format with hyphens and no braces, and
		/// ToIdString adds the braces.
		/// </summary>
		private static string ToInnerIdString(this PdfString value)
		{
			Guid guid = value.ToGuid();
			if (guid == Guid.Empty)
			{
				ByteArraySegment data = value.Value;
				return BitConverter.ToString(data.Array, data.Offset, data.Count);
			}

			return guid.ToString("D");
		}

		/// <summary>
		/// Only strings and streams carry text. Streams are decoded through their filters first,
		/// and every other object type yields null.
		/// </summary>
		public static string ToText(this PdfBasicObject value)
		{
			if (value == null)
				return null;

			switch (value.ObjectType)
			{
				case PdfBasicObjectType.String:
					return ((PdfString) value).Value.ToText();

				case PdfBasicObjectType.Stream:
					return ((PdfStream) value).Decode().ToText();

				default:
					return null;
			}
		}

		/// <summary>
		/// A leading UTF-16BE byte order mark selects UTF-16BE. Anything else, including data
		/// shorter than two bytes, is read as PDFDocEncoding.
		/// </summary>
		private static string ToText(this ByteArraySegment value)
		{
			byte[] byteOrderMark = UTF16BEEncoding.ByteOrderMark;

			PdfEncoding encoding;
			if (value.Count >= 2 && value[0] == byteOrderMark[0] && value[1] == byteOrderMark[1])
				encoding = PdfEncoding.UTF16BE;
			else
				encoding = PdfEncoding.PDFDoc;
			
			return encoding.GetString(value);
		}

		/// <summary>
		/// With no encoding given, PDFDocEncoding is used when it can represent the text, else
		/// UTF-16BE. Data under minCompressionSize bytes (256 by default) stays a literal string.
		/// Longer data goes into a new indirect stream with FlateDecode, written in decoded form so
		/// that the filter compresses it.
		/// </summary>
		public static PdfBasicObject ToTextStringOrStream(this string value, PdfEncoding encoding = null, int minCompressionSize = 256)
		{
			encoding ??= PdfEncoding.CanPdfDocEncode(value) ? PdfEncoding.PDFDoc : PdfEncoding.UTF16BE;
			byte[] data = encoding.GetBytes(value);

			if (data.Length < minCompressionSize)
				return PdfString.Create(PdfStringForm.Literal, data);

			var stream = PdfStream.CreateIndirect();
			
			stream.Filters.AddFilter(PdfFilterType.FlateDecode);

			using (Stream streamData = stream.Open(PdfStreamDataMode.Write, PdfStreamDataState.Decoded))
				streamData.Write(data, 0, data.Length);
			
			stream.DecodedLength = null;

			return stream;
		}
	}

	#endregion

	#region PdfVersionHelper

	static class PdfVersionHelper
	{
		/// <summary>
		/// For an underlying value of 17 this gives major 1 and minor 7, and FromMajorMinor
		/// reverses the split.
		/// </summary>
		public static void ToMajorMinor(this PdfVersion value, out int major, out int minor)
		{
			int version = (int) value;
			major = version / 10;
			minor = version % 10;
		}

		public static PdfVersion FromMajorMinor(int major, int minor)
		{
			return (PdfVersion)(major * 10 + minor);
		}

		public static int CompareTo(this PdfVersion @this, PdfVersion other)
		{
			return (int) @this - (int) other;
		}

		/// <summary>
		/// A null version counts as 0, so it compares below any version with a positive value, and
		/// two nulls compare equal.
		/// </summary>
		public static int CompareTo(this PdfVersion? @this, PdfVersion? other)
		{
			return (int) @this.GetValueOrDefault() - (int) other.GetValueOrDefault();
		}

		/// <summary>
		/// On a tie the first argument is returned.
		/// </summary>
		public static PdfVersion? ToHigher(this PdfVersion? @this, PdfVersion? other)
		{
			return CompareTo(@this, other) >= 0 ? @this : other;
		}

		public static PdfVersion ToHigher(this PdfVersion @this, PdfVersion other)
		{
			return @this.CompareTo(other) >= 0 ? @this : other;
		}
	}

	#endregion

	#region PdfResources

	static class PdfResources
	{
		/// <summary>
		/// Loaded once from an embedded manifest resource when the type is first used. If loading
		/// fails, the type initializer fails and every later access throws
		/// TypeInitializationException.
		/// </summary>
		public static readonly PdfDocument Document = PdfDocument.Load(typeof(PdfResources).Assembly.GetManifestResourceStream("GemBox.Pdf.Resources.PdfResources.pdf"));
	}

	#endregion

	#region InvalidPdfValueException

	sealed class InvalidPdfArrayItemException : InvalidPdfValueException
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfArrayItemInfo ItemInfo { get; }

		public PdfArray Array { get; }

		public int Index { get; }

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private protected override PdfValueInfo ValueInfo => this.ItemInfo;

		internal InvalidPdfArrayItemException(string message, PdfArrayItemInfo itemInfo, PdfArray array, int index, PdfBasicObject value)
			: base(message, value)
		{
			this.ItemInfo = itemInfo;
			this.Array = array;
			this.Index = index;
		}
	}

	sealed class InvalidPdfDictionaryEntryException : InvalidPdfValueException
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfDictionaryEntryInfo EntryInfo { get; }

		public PdfDictionary Dictionary { get; }

		public PdfName Key => this.EntryInfo.Key;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private protected override PdfValueInfo ValueInfo => this.EntryInfo;

		internal InvalidPdfDictionaryEntryException(string message, PdfDictionaryEntryInfo entryInfo, PdfDictionary dictionary, PdfBasicObject value)
			: base(message, value)
		{
			this.Dictionary = dictionary;
			this.EntryInfo = entryInfo;
		}
	}

	abstract class InvalidPdfValueException : PdfException
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private protected abstract PdfValueInfo ValueInfo { get; }

		public PdfBasicObject Value { get; }

		private protected InvalidPdfValueException(string message, PdfBasicObject value) : base(message, null)
		{
			this.Value = value;
		}

		/// <summary>
		/// The help link comes from the value info and cannot be set; assigning it throws
		/// NotSupportedException.
		/// </summary>
		public sealed override string HelpLink
		{
			get => this.ValueInfo.Link;
			set => throw new NotSupportedException();
		}

		/// <summary>
		/// Builds a new list from the value info's type on each read.
		/// </summary>
		public IEnumerable<PdfBasicObjectType> ValueAppropriateTypes => this.ValueInfo.Type.GetObjectTypes().ToList();
	}

	#endregion

	#region PdfAssociatedFileCollection

	sealed class PdfAssociatedFileCollection : PdfOptionalCollection<PdfFileSpecification>
	{
		/// <summary>
		/// The AF entry is an array and has PDF 2.0 as its minimum version.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfDictionaryEntryInfo AFEntryInfo = new PdfDictionaryEntryInfo(
			"AF", PdfValueTypes.Array, minVersion: PdfVersion.PDF_2_0);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfArrayItemInfo ItemInfo = new PdfArrayItemInfo(
			PdfValueTypes.Dictionary);

		internal PdfAssociatedFileCollection(PdfObject source) : base(PdfArrayProvider.Create(source, AFEntryInfo), ItemInfo)
		{
		}

		internal PdfAssociatedFileCollection(IPdfArrayProvider arrayProvider) : base(arrayProvider, ItemInfo)
		{
		}

		/// <summary>
		/// Adds a specification without an embedded file, so of VerifyItem's checks only the
		/// relationship type applies, and it is set before Add.
		/// </summary>
		internal PdfFileSpecification AddLinked(
			PdfAssociatedFileRelationshipType associatedRelationshipType,
			string fileSpecificationName)
		{
			PdfFileSpecification item = PdfFileSpecification.Create(fileSpecificationName);
			item.SetAssociatedRelationshipType(associatedRelationshipType);
			Add(item);
			return item;
		}

		/// <summary>
		/// Creates a new embedded file stamped with the current time and given the supplied media
		/// type, or application/octet-stream, which fills the fields VerifyItem demands. When a
		/// name tree is given, the name is replaced by a unique key from it, and the specification
		/// is registered under that key.
		/// </summary>
		public PdfFileSpecification AddEmpty(
			PdfAssociatedFileRelationshipType associatedRelationshipType,
			string fileSpecificationName, string mediaType = null,
			PdfEmbeddedFileSpecificationTree embeddedFiles = null)
		{
			PdfFileSpecification item = PdfFileSpecification.Create(fileSpecificationName);

			// From ISO 32000-2:2020	
			//		• If the associated file is an EmbeddedFile stream, the library shall detect the existence of
			//		  required parameter dictionaries (MacOS, Mac, ModificationDate) based upon the Subtype
			//		  of the EmbeddedFile stream.
			PdfEmbeddedFile embeddedFile = item.SetEmbeddedFile();
			embeddedFile.ModificationDate = DateTimeOffset.Now;
			embeddedFile.MediaType = mediaType ?? "application/octet-stream";

			if (embeddedFiles != null)
			{
				item.Name = embeddedFiles.CreateUniqueKey(fileSpecificationName, false, 0, out PdfString efKey);
				embeddedFiles.Add(efKey, item);
			}

			item.SetAssociatedRelationshipType(associatedRelationshipType);

			Add(item);

			return item;
		}

		/// <summary>
		/// Embeds the file at filePath. The modification date and media type are filled in only
		/// when the embedded file has none. The specification is registered in the name tree under
		/// the key that CreateEmbedded returned.
		/// </summary>
		public PdfFileSpecification Add(
			PdfAssociatedFileRelationshipType associatedRelationshipType,
			string filePath, string mediaType = null,
			PdfEmbeddedFileSpecificationTree embeddedFiles = null)
		{
			PdfFileSpecification item = PdfFileSpecification.CreateEmbedded(filePath, embeddedFiles, true, 0, out PdfString efKey);

			PdfEmbeddedFile embeddedFile = item.EmbeddedFile;

			// From ISO 32000-2:2020	
			//		• If the associated file is an EmbeddedFile stream, the library shall detect the existence of
			//		  required parameter dictionaries (MacOS, Mac, ModificationDate) based upon the Subtype
			//		  of the EmbeddedFile stream.
			if (embeddedFile.ModificationDate == null)
				embeddedFile.ModificationDate = DateTimeOffset.Now;
			if (embeddedFile.MediaType == null)
				embeddedFile.MediaType = mediaType ?? "application/octet-stream";

			if (embeddedFiles != null)
				embeddedFiles.Add(efKey, item);

			item.SetAssociatedRelationshipType(associatedRelationshipType);

			Add(item);

			return item;
		}

		/// <summary>
		/// Elements are dictionaries, and the wrapper comes from the dictionary's attached object;
		/// ConvertBackItem hands back that same dictionary.
		/// </summary>
		private protected override PdfFileSpecification ConvertItem(PdfBasicObject value)
		{
			return ((PdfDictionary) value).GetOrCreateAttachedObject<PdfFileSpecification>();
		}

		private protected override PdfBasicObject ConvertBackItem(PdfFileSpecification item)
		{
			return item.Dictionary;
		}

		/// <summary>
		/// Rejects null items, items without a relationship type, and embedded files lacking a
		/// modification date or a non-empty media type. Linked files without an embedded file only
		/// need the relationship type.
		/// </summary>
		private protected override void VerifyItem(int index, PdfFileSpecification item, bool replace)
		{
			if (item == null)
				throw new ArgumentNullException(nameof(item));

			if (!item.HasAssociatedRelationship)
				throw new ArgumentException("PdfFileSpecification.AssociatedRelationshipType property of the associated file is not set.", nameof(item));

			PdfEmbeddedFile embeddedFile = item.EmbeddedFile;
			if (embeddedFile != null)
			{
				if (embeddedFile.ModificationDate == null)
					throw new ArgumentException("PdfFileSpecification.EmbeddedFile.ModificationDate property of the associated file is not set.", nameof(item));

				if (string.IsNullOrEmpty(embeddedFile.MediaType))
					throw new ArgumentException("PdfFileSpecification.EmbeddedFile.MediaType property is not set.", nameof(item));
			}
		}
	}

	#endregion
}
