/// <summary>
/// Specifies options for text output, with the same values as <see cref="RecordOptions"/>.
/// </summary>
internal enum TextOutFlags {

	/// <summary>
	/// Same bit values as RecordOptions, but int-based and without three of its members.
	/// </summary>
	ETO_OPAQUE = 2,

	ETO_CLIPPED = 4,

	ETO_GLYPH_INDEX = 16,

	ETO_RTLREADING = 128,

	ETO_NUMERICSLOCAL = 1024,

	ETO_NUMERICSLATIN = 2048,

	ETO_IGNORELANGUAGE = 4096,

	ETO_PDY = 8192
}
