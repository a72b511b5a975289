/*
 * Represents a Crypt filter, exposing the Type and Name entries of its DecodeParms as properties,
 * where an absent Name means Identity. Open accepts the filter only at index 0 of its collection.
 * It passes the base stream to CreateIdentityStream instead of building a decoder.
 */
using System;
using System.Diagnostics;
using System.IO;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Filters
{
	sealed class PdfCryptFilter : PdfFilter
	{
		public override PdfFilterType FilterType
		{
			get { return PdfFilterType.Crypt; }
		}

		internal PdfCryptFilter(PdfFilterCollection parent, int index) : base(parent, index)
		{
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfObjectType Type
		{
			get { return DecodeParms.GetTypeValue(false, true, PdfObjectType.CryptFilterDecodeParms).Value; }
			set { this.GetEditableDecodeParms().SetTypeValue(value, false, PdfObjectType.CryptFilterDecodeParms); }
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfName NameValue
		{
			// A missing Name entry reads as the Identity name.
			get { return DecodeParms.GetValue<PdfName>(NameEntryInfo) ?? PdfEnum.GetName(PdfCryptFilterName.Identity); }
			private set { this.GetEditableDecodeParms()[NameEntryInfo] = value; }
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly PdfDictionaryEntryInfo NameEntryInfo
			= new PdfDictionaryEntryInfo("Name", PdfValueTypes.Name, 46, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

		public string Name
		{
			get { return this.NameValue?.ToString(); }
			// Both null and "Identity" clear the entry, because the getter already yields Identity
			// when the entry is absent.
			set { this.NameValue = value == null || value == "Identity" ? null : PdfName.Create(value); }
		}

		public PdfCryptFilterName CryptFilterName
		{
			get
			{
				PdfName name = DecodeParms.GetValue<PdfName>(NameEntryInfo);
				// A name that PdfEnum cannot map falls through GetValueOrDefault to the enum's
				// default value rather than throwing.
				return name == null ? PdfCryptFilterName.Identity : PdfEnum.GetEnum<PdfCryptFilterName>(name).GetValueOrDefault();
			}
			set { this.GetEditableDecodeParms()[NameEntryInfo] = value == PdfCryptFilterName.Identity ? null : PdfEnum.GetName(value); }
		}

		internal override bool OptimizeDecodeParms()
		{
			PdfDictionary origDecodeParms = DecodeParms;
			if (origDecodeParms == null || origDecodeParms.Count == 0)
				return true;

			PdfDictionary decodeParms = null;

			// Drops the Type entry when it only repeats CryptFilterDecodeParms, and the Name entry
			// when it is Identity. This matches the defaults the getters supply.
			if (PdfEnum.GetName(PdfObjectType.CryptFilterDecodeParms).Equals(DecodeParms.TypeValue))
			{
				this.GetEditableDecodeParms(ref decodeParms).TypeValue = null;
			}
			if (PdfEnum.GetName(PdfCryptFilterName.Identity).Equals(origDecodeParms.GetValue<PdfName>(NameEntryInfo)))
			{
				this.GetEditableDecodeParms(ref decodeParms)[NameEntryInfo] = null;
			}

			return base.OptimizeDecodeParms();
		}

		internal override Stream Open(PdfStreamDataMode mode, Stream baseStream, PdfStream parentStream)
		{
			// Both Open and CanOpen enforce the filter's position in the chain; index 0 is the
			// only one accepted.
			if (this.Index != 0)
				throw new InvalidOperationException("Crypt filter must be the first filter.");

			return CreateIdentityStream(mode, baseStream);
		}

		internal override bool CanOpen(PdfStreamDataMode mode)
		{
			return this.Index == 0;
		}
	}
}
