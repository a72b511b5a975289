/*
 * Names the fourteen standard PDF fonts plus Unknown; each member from 1 to 14 carries a
 * CMapResource pointing at its own .afm entry inside one embedded zip resource, and most also
 * carry a HashAttribute whose string matches that .afm name without its extension. Members 1 to 12
 * run in three blocks of four, ordered regular, bold, italic or oblique, bold italic or oblique,
 * and 13 and 14 stand alone.
 */
#nullable disable

enum StandardFont : int
{
	/// <summary>
	/// Unknown, the zero default, carries a null name and no CMapResource, so it points to no
	/// metrics file.
	/// </summary>
	[HashAttribute(null, false)]
	Unknown = 0,

	[HashAttribute("Times-Roman", false)]
	[CMapResource("GemBox.Pdf.Resources.Core14_AFMs.zip", "Times-Roman.afm")]
	TimesRoman = 1,

	[HashAttribute("Times-Bold", false)]
	[CMapResource("GemBox.Pdf.Resources.Core14_AFMs.zip", "Times-Bold.afm")]
	TimesBold = 2,

	[HashAttribute("Times-Italic", false)]
	[CMapResource("GemBox.Pdf.Resources.Core14_AFMs.zip", "Times-Italic.afm")]
	TimesItalic = 3,

	[HashAttribute("Times-BoldItalic", false)]
	[CMapResource("GemBox.Pdf.Resources.Core14_AFMs.zip", "Times-BoldItalic.afm")]
	TimesBoldItalic = 4,

	[CMapResource("GemBox.Pdf.Resources.Core14_AFMs.zip", "Helvetica.afm")]
	Helvetica = 5,

	[HashAttribute("Helvetica-Bold", false)]
	[CMapResource("GemBox.Pdf.Resources.Core14_AFMs.zip", "Helvetica-Bold.afm")]
	HelveticaBold = 6,

	[HashAttribute("Helvetica-Oblique", false)]
	[CMapResource("GemBox.Pdf.Resources.Core14_AFMs.zip", "Helvetica-Oblique.afm")]
	HelveticaOblique = 7,

	[HashAttribute("Helvetica-BoldOblique", false)]
	[CMapResource("GemBox.Pdf.Resources.Core14_AFMs.zip", "Helvetica-BoldOblique.afm")]
	HelveticaBoldOblique = 8,

	[CMapResource("GemBox.Pdf.Resources.Core14_AFMs.zip", "Courier.afm")]
	Courier = 9,

	[HashAttribute("Courier-Bold", false)]
	[CMapResource("GemBox.Pdf.Resources.Core14_AFMs.zip", "Courier-Bold.afm")]
	CourierBold = 10,

	[HashAttribute("Courier-Oblique", false)]
	[CMapResource("GemBox.Pdf.Resources.Core14_AFMs.zip", "Courier-Oblique.afm")]
	CourierOblique = 11,

	[HashAttribute("Courier-BoldOblique", false)]
	[CMapResource("GemBox.Pdf.Resources.Core14_AFMs.zip", "Courier-BoldOblique.afm")]
	CourierBoldOblique = 12,

	[CMapResource("GemBox.Pdf.Resources.Core14_AFMs.zip", "Symbol.afm")]
	Symbol = 13,

	[CMapResource("GemBox.Pdf.Resources.Core14_AFMs.zip", "ZapfDingbats.afm")]
	ZapfDingbats = 14,
}
