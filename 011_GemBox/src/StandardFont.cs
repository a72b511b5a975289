#nullable disable

/// <summary>
/// These are the 14 standard base fonts. Each named member points at an .afm metrics file inside
/// the Core14_AFMs.zip resource, and HashAttribute carries the font name string. Unknown (0) has a
/// null name and no metrics file, so handle it before any metrics lookup.
/// </summary>
enum StandardFont : int
{
	[HashAttribute(null, false)]
	Unknown = 0,

	[HashAttribute("Times-Roman", false)]
	[hto("GemBox.Pdf.Resources.Core14_AFMs.zip", "Times-Roman.afm")]
	TimesRoman = 1,

	[HashAttribute("Times-Bold", false)]
	[hto("GemBox.Pdf.Resources.Core14_AFMs.zip", "Times-Bold.afm")]
	TimesBold = 2,

	[HashAttribute("Times-Italic", false)]
	[hto("GemBox.Pdf.Resources.Core14_AFMs.zip", "Times-Italic.afm")]
	TimesItalic = 3,

	[HashAttribute("Times-BoldItalic", false)]
	[hto("GemBox.Pdf.Resources.Core14_AFMs.zip", "Times-BoldItalic.afm")]
	TimesBoldItalic = 4,

	[hto("GemBox.Pdf.Resources.Core14_AFMs.zip", "Helvetica.afm")]
	Helvetica = 5,

	[HashAttribute("Helvetica-Bold", false)]
	[hto("GemBox.Pdf.Resources.Core14_AFMs.zip", "Helvetica-Bold.afm")]
	HelveticaBold = 6,

	[HashAttribute("Helvetica-Oblique", false)]
	[hto("GemBox.Pdf.Resources.Core14_AFMs.zip", "Helvetica-Oblique.afm")]
	HelveticaOblique = 7,

	[HashAttribute("Helvetica-BoldOblique", false)]
	[hto("GemBox.Pdf.Resources.Core14_AFMs.zip", "Helvetica-BoldOblique.afm")]
	HelveticaBoldOblique = 8,

	[hto("GemBox.Pdf.Resources.Core14_AFMs.zip", "Courier.afm")]
	Courier = 9,

	[HashAttribute("Courier-Bold", false)]
	[hto("GemBox.Pdf.Resources.Core14_AFMs.zip", "Courier-Bold.afm")]
	CourierBold = 10,

	[HashAttribute("Courier-Oblique", false)]
	[hto("GemBox.Pdf.Resources.Core14_AFMs.zip", "Courier-Oblique.afm")]
	CourierOblique = 11,

	[HashAttribute("Courier-BoldOblique", false)]
	[hto("GemBox.Pdf.Resources.Core14_AFMs.zip", "Courier-BoldOblique.afm")]
	CourierBoldOblique = 12,

	[hto("GemBox.Pdf.Resources.Core14_AFMs.zip", "Symbol.afm")]
	Symbol = 13,

	[hto("GemBox.Pdf.Resources.Core14_AFMs.zip", "ZapfDingbats.afm")]
	ZapfDingbats = 14,
}
