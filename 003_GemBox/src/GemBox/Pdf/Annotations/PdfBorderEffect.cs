using GemBox.Pdf.Objects;
using System;

namespace GemBox.Pdf.Annotations
{
	internal sealed class PdfBorderEffect : PdfObject
	{
		private static readonly PdfDictionaryEntryInfo SEntryInfo = new PdfDictionaryEntryInfo("S", PdfValueTypes.Name, 395, PdfVersion.PDF_1_0, PdfValueOptions.Optional);
		private static readonly PdfDictionaryEntryInfo IEntryInfo = new PdfDictionaryEntryInfo("I", PdfValueTypes.Number, 395, PdfVersion.PDF_1_0, PdfValueOptions.Optional);
		private static readonly PdfName SName = PdfName.Intern("S");
		private static readonly PdfName CName = PdfName.Intern("C");

		private readonly PdfDictionary dictionary;

		internal static PdfBorderEffect Create()
		{
			return new PdfBorderEffect(PdfDictionary.Create());
		}

		static PdfBorderEffect()
		{
			PdfBasicCollection.RegisterAttachedObjectFactory(PdfObjectFactory.FromDictionary(dictionary => new PdfBorderEffect(dictionary)));
		}

		private PdfBorderEffect(PdfDictionary dictionary)
		{
			this.dictionary = dictionary;
			this.dictionary.AttachedObject = this;
		}

		internal override PdfBasicCollection Source => this.dictionary;
		internal override PdfDictionary Dictionary => this.dictionary;

		public bool IsCloudy
		{
			// A missing S entry counts as the name S, so only an explicit C makes the effect
			// cloudy; setting false stores null rather than the S name.
			get => CName.Equals(this.dictionary.GetValue<PdfName>(SEntryInfo) ?? SName);
			set => this.dictionary[SEntryInfo] = value ? CName : null;
		}

		public double Intensity
		{
			get => this.dictionary.GetValue<PdfNumber>(IEntryInfo)?.Value ?? 0;
			// Zero, the getter's fallback, is stored as null, so a zero intensity leaves no stored
			// number.
			set => this.dictionary[IEntryInfo] = value != 0 ? PdfNumber.Create(value) : null;
		}

		public bool IsDefault => !this.IsCloudy && this.Intensity == 0;
	}
}
