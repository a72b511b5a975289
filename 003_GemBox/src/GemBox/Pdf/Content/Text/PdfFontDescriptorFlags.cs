using System;

namespace GemBox.Pdf.Content.Text
{
	/// <summary>
	/// Bit positions match the PDF font descriptor Flags entry; bits 4 and 7-15 are not used.
	/// </summary>
	[Flags]
	internal enum PdfFontDescriptorFlags
	{
		// ALL

		None = 0x0,
		/// <summary>
		/// All glyphs, that are used, have the same width.
		/// </summary>
		FixedPitch = 1 << 0,
		/// <summary>
		/// Glyphs have serif caps.
		/// </summary>
		Serif = 1 << 1,
		/// <summary>
		/// Font contains glyphs outside standard latin set
		/// or has selected their own encoding schema (that meaning flag nonsymbolic not set).
		/// </summary>
		Symbolic = 1 << 2,
		/// <summary>
		/// Glyph shapes approximate the shapes in cursive handwriting
		/// and have slanted, flourishing, extra joining strokes.
		/// </summary>
		Script = 1 << 3,
		/// <summary>
		/// Font contains glyphs in standard latin set.
		/// </summary>
		Nonsymbolic = 1 << 5,
		/// <summary>
		/// Glyphs that are used in italic.
		/// </summary>
		Italic = 1 << 6,
		/// <summary>
		/// Letters with no lowercase forms.
		/// </summary>
		AllCap = 1 << 16,

		// TYPE1 AND CFF

		/// <summary>
		/// Letters with lowercase forms rendered as uppercase.
		/// </summary>
		SmallCap = 1 << 17,
		/// <summary>
		/// Bold glyphs are painted with extra thickness at small text sizes.
		/// </summary>
		ForceBold = 1 << 18
	}
}
