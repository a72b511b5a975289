/*
 * Maps the Times New Roman, Arial and Courier New families onto the standard fonts by giving each
 * member the value of the matching PdfStandardFontName member. Casting a value to
 * PdfStandardFontName yields its standard equivalent; for example, ArialBold becomes
 * HelveticaBold, value 6. No member maps to Symbol or ZapfDingbats.
 */
namespace GemBox.Pdf.Text
{
	/// <remarks>
	/// Values must be in the same order as in enumeration
	/// <see cref="PdfStandardFontName"/>.
	/// </remarks>
	internal enum PdfStandardFontNameAlternative
	{
		/// <summary>
		/// The plain family members carry no PostScriptName; the styled ones use a comma form such
		/// as Arial,Bold.
		/// </summary>
		TimesNewRoman = PdfStandardFontName.TimesRoman,
		[PostScriptName("TimesNewRoman,Bold")]
		TimesNewRomanBold = PdfStandardFontName.TimesBold,
		[PostScriptName("TimesNewRoman,Italic")]
		TimesNewRomanItalic = PdfStandardFontName.TimesItalic,
		[PostScriptName("TimesNewRoman,BoldItalic")]
		TimesNewRomanBoldItalic = PdfStandardFontName.TimesBoldItalic,
		Arial = PdfStandardFontName.Helvetica,
		[PostScriptName("Arial,Bold")]
		ArialBold = PdfStandardFontName.HelveticaBold,
		[PostScriptName("Arial,Italic")]
		ArialItalic = PdfStandardFontName.HelveticaOblique,
		[PostScriptName("Arial,BoldItalic")]
		ArialBoldItalic = PdfStandardFontName.HelveticaBoldOblique,
		CourierNew = PdfStandardFontName.Courier,
		[PostScriptName("CourierNew,Bold")]
		CourierNewBold = PdfStandardFontName.CourierBold,
		[PostScriptName("CourierNew,Italic")]
		CourierNewItalic = PdfStandardFontName.CourierOblique,
		[PostScriptName("CourierNew,BoldItalic")]
		CourierNewBoldItalic = PdfStandardFontName.CourierBoldOblique
	}
}
