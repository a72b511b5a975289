/// <summary>
/// Specifies flags to describe the characteristics of a font.
/// </summary>
internal enum FontDescriptorFlags {

	/// <summary>
	/// No flags.
	/// </summary>
	None = 0,

	/// <summary>
	/// All glyphs have the same width
	/// </summary>
	FixedPitch = 1,

	/// <summary>
	/// Glyphs have serifs, which are short strokes drawn at an angle on the top and bottom
	/// of glyph stems.
	/// </summary>
	Serif = 2,

	/// <summary>
	/// Font contains glyphs outside the Standard Latin character set.
	/// </summary>
	Symbolic = 4,

	/// <summary>
	/// Glyphs resemble cursive handwriting.
	/// </summary>
	Script = 8,

	/// <summary>
	/// Font uses the Standard Latin character set.
	/// </summary>
	Nonsymbolic = 32,

	/// <summary>
	/// Glyphs have dominant vertical strokes that are slanted.
	/// </summary>
	Italic = 64,

	/// <summary>
	/// Font contains no lowercase letters; typically used for display purposes, such
	/// as for titles or headlines.
	/// </summary>
	AllCap = 65536,

	/// <summary>
	/// Font contains both uppercase and lowercase letters.
	/// </summary>
	SmallCap = 131072,

	/// <summary>
	/// Bold glyphs should be painted with extra pixels even at very small text sizes.
	/// </summary>
	ForceBold = 262144
}
