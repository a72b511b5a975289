/*
 * Gives typed access to the width, style and dash entries of a border style dictionary, storing
 * each value only when it differs from its default: width 1, no style, and a dash of [3] with
 * phase 0. Like the other wrappers, it registers a factory with PdfBasicCollection and attaches
 * itself to the dictionary it wraps.
 */
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Annotations
{
	internal sealed class PdfBorderStyleDictionary : PdfObject
	{
		private static readonly PdfDictionaryEntryInfo WEntryInfo = new PdfDictionaryEntryInfo("W", PdfValueTypes.Number, 394, PdfVersion.PDF_1_0, PdfValueOptions.Optional);
		private static readonly PdfDictionaryEntryInfo SEntryInfo = new PdfDictionaryEntryInfo("S", PdfValueTypes.Name, 395, PdfVersion.PDF_1_0, PdfValueOptions.Optional);
		private static readonly PdfDictionaryEntryInfo DEntryInfo = new PdfDictionaryEntryInfo("D", PdfValueTypes.Array, 395, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

		/// <summary>
		/// Returned when D is absent; the DashPattern setter and IsDefault both compare against
		/// this instance.
		/// </summary>
		private static readonly PdfLineDashPattern defaultDashPattern = new PdfLineDashPattern(0, new double[] { 3 });

		private readonly PdfDictionary dictionary;

		internal static PdfBorderStyleDictionary Create()
		{
			// New dictionaries get the Solid pattern written through the setter, so D is stored
			// unless Solid compares equal to the [3] default.
			return new PdfBorderStyleDictionary(PdfDictionary.Create())
			{
				DashPattern = PdfLineDashPatterns.Solid
			};
		}

		static PdfBorderStyleDictionary()
		{
			PdfBasicCollection.RegisterAttachedObjectFactory(PdfObjectFactory.FromDictionary(dictionary => new PdfBorderStyleDictionary(dictionary)));
		}

		private PdfBorderStyleDictionary(PdfDictionary dictionary)
		{
			this.dictionary = dictionary;
			this.dictionary.AttachedObject = this;
		}

		internal override PdfBasicCollection Source => this.dictionary;
		internal override PdfDictionary Dictionary => this.dictionary;

		public double Width
		{
			get => this.dictionary.GetValue<PdfNumber>(WEntryInfo)?.Value ?? 1;
			set => this.dictionary[WEntryInfo] = value != 1 ? PdfNumber.Create(value) : null;
		}

		public PdfBorderStyle? Style
		{
			get => this.dictionary.GetValue<PdfName>(SEntryInfo).GetEnum<PdfBorderStyle>();
			set => this.dictionary[SEntryInfo] = value.HasValue ? value.Value.GetName() : null;
		}

		public PdfLineDashPattern DashPattern
		{
			get => this.dictionary.GetValue<PdfArray>(DEntryInfo) is { } value ? PdfLineDashPattern.FromArray(value) : defaultDashPattern;
			// If the pattern converts to no array, an empty array is stored instead of leaving D
			// unset.
			set => this.dictionary[DEntryInfo] = value != defaultDashPattern ? value.ToArray() ?? PdfArray.Create() : null;
		}

		public bool IsDefault => this.Width == 1 && this.Style == null && this.DashPattern == defaultDashPattern;
	}
}
