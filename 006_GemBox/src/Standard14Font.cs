/// <summary>
/// Lists the PDF standard 14 fonts plus Unknown. Members carry ResourceMapping attributes naming an
/// .afm metrics entry inside one embedded zip resource, and most also carry a FieldName with the
/// PostScript font name.
/// </summary>
internal enum Standard14Font
{
	/// <summary>
	/// Unknown is the zero default; it has a null name and no metrics resource, so no .afm entry
	/// exists for it.
	/// </summary>
	[FieldName(null, false)]
	Unknown,
	/// <summary>
	/// Each .afm entry name matches the PostScript font name, and every mapping reads from the same
	/// zip resource.
	/// </summary>
	[FieldName("Times-Roman", false)]
	[ResourceMapping("GemBox.Pdf.Resources.Core14_AFMs.zip", "Times-Roman.afm")]
	TimesRoman,
	[FieldName("Times-Bold", false)]
	[ResourceMapping("GemBox.Pdf.Resources.Core14_AFMs.zip", "Times-Bold.afm")]
	TimesBold,
	[FieldName("Times-Italic", false)]
	[ResourceMapping("GemBox.Pdf.Resources.Core14_AFMs.zip", "Times-Italic.afm")]
	TimesItalic,
	[FieldName("Times-BoldItalic", false)]
	[ResourceMapping("GemBox.Pdf.Resources.Core14_AFMs.zip", "Times-BoldItalic.afm")]
	TimesBoldItalic,
	[ResourceMapping("GemBox.Pdf.Resources.Core14_AFMs.zip", "Helvetica.afm")]
	Helvetica,
	[FieldName("Helvetica-Bold", false)]
	[ResourceMapping("GemBox.Pdf.Resources.Core14_AFMs.zip", "Helvetica-Bold.afm")]
	HelveticaBold,
	[FieldName("Helvetica-Oblique", false)]
	[ResourceMapping("GemBox.Pdf.Resources.Core14_AFMs.zip", "Helvetica-Oblique.afm")]
	HelveticaOblique,
	[FieldName("Helvetica-BoldOblique", false)]
	[ResourceMapping("GemBox.Pdf.Resources.Core14_AFMs.zip", "Helvetica-BoldOblique.afm")]
	HelveticaBoldOblique,
	[ResourceMapping("GemBox.Pdf.Resources.Core14_AFMs.zip", "Courier.afm")]
	Courier,
	[FieldName("Courier-Bold", false)]
	[ResourceMapping("GemBox.Pdf.Resources.Core14_AFMs.zip", "Courier-Bold.afm")]
	CourierBold,
	[FieldName("Courier-Oblique", false)]
	[ResourceMapping("GemBox.Pdf.Resources.Core14_AFMs.zip", "Courier-Oblique.afm")]
	CourierOblique,
	[FieldName("Courier-BoldOblique", false)]
	[ResourceMapping("GemBox.Pdf.Resources.Core14_AFMs.zip", "Courier-BoldOblique.afm")]
	CourierBoldOblique,
	[ResourceMapping("GemBox.Pdf.Resources.Core14_AFMs.zip", "Symbol.afm")]
	Symbol,
	[ResourceMapping("GemBox.Pdf.Resources.Core14_AFMs.zip", "ZapfDingbats.afm")]
	ZapfDingbats
}
