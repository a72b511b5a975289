/*
 * Names the standard 14 PDF fonts, pointing each at its AFM metrics file inside the Core14_AFMs
 * zip resource. Members have no explicit values, so Unknown is 0 and the fonts run from TimesRoman
 * at 1 to ZapfDingbats at 14. PdfStandardFontNameAlternative takes its values from these members.
 */
namespace GemBox.Pdf.Text
{
	internal enum PdfStandardFontName
	{
		/// <summary>
		/// Unknown has a null PostScriptName and no AFM file.
		/// </summary>
		[PostScriptName(null)]
		Unknown,
		/// <summary>
		/// Reordering or inserting members renumbers every member after the change, since all
		/// values are implicit.
		/// </summary>
		[PostScriptName("Times-Roman")]
		[ResourceLocation("GemBox.Pdf.Resources.Core14_AFMs.zip", "Times-Roman.afm")]
		TimesRoman,
		[PostScriptName("Times-Bold")]
		[ResourceLocation("GemBox.Pdf.Resources.Core14_AFMs.zip", "Times-Bold.afm")]
		TimesBold,
		[PostScriptName("Times-Italic")]
		[ResourceLocation("GemBox.Pdf.Resources.Core14_AFMs.zip", "Times-Italic.afm")]
		TimesItalic,
		[PostScriptName("Times-BoldItalic")]
		[ResourceLocation("GemBox.Pdf.Resources.Core14_AFMs.zip", "Times-BoldItalic.afm")]
		TimesBoldItalic,
		/// <summary>
		/// Helvetica, Courier, Symbol and ZapfDingbats carry no PostScriptName attribute, unlike
		/// the Times faces and the styled Helvetica and Courier variants.
		/// </summary>
		[ResourceLocation("GemBox.Pdf.Resources.Core14_AFMs.zip", "Helvetica.afm")]
		Helvetica,
		[PostScriptName("Helvetica-Bold")]
		[ResourceLocation("GemBox.Pdf.Resources.Core14_AFMs.zip", "Helvetica-Bold.afm")]
		HelveticaBold,
		[PostScriptName("Helvetica-Oblique")]
		[ResourceLocation("GemBox.Pdf.Resources.Core14_AFMs.zip", "Helvetica-Oblique.afm")]
		HelveticaOblique,
		[PostScriptName("Helvetica-BoldOblique")]
		[ResourceLocation("GemBox.Pdf.Resources.Core14_AFMs.zip", "Helvetica-BoldOblique.afm")]
		HelveticaBoldOblique,
		[ResourceLocation("GemBox.Pdf.Resources.Core14_AFMs.zip", "Courier.afm")]
		Courier,
		[PostScriptName("Courier-Bold")]
		[ResourceLocation("GemBox.Pdf.Resources.Core14_AFMs.zip", "Courier-Bold.afm")]
		CourierBold,
		[PostScriptName("Courier-Oblique")]
		[ResourceLocation("GemBox.Pdf.Resources.Core14_AFMs.zip", "Courier-Oblique.afm")]
		CourierOblique,
		[PostScriptName("Courier-BoldOblique")]
		[ResourceLocation("GemBox.Pdf.Resources.Core14_AFMs.zip", "Courier-BoldOblique.afm")]
		CourierBoldOblique,
		[ResourceLocation("GemBox.Pdf.Resources.Core14_AFMs.zip", "Symbol.afm")]
		Symbol,
		[ResourceLocation("GemBox.Pdf.Resources.Core14_AFMs.zip", "ZapfDingbats.afm")]
		ZapfDingbats
	}
}
