using System;

/// <summary>
/// Specifies options for text drawing.
/// </summary>
[Flags]
internal enum RecordOptions : uint {

	/// <summary>
	/// The rectangle is filled by using the background color of the text.
	/// </summary>
	ETO_OPAQUE = 2u,

	/// <summary>
	/// The text is clipped to the specified rectangle.
	/// </summary>
	ETO_CLIPPED = 4u,

	/// <summary>
	/// Indicates lpString points to an array of 16-bit glyph indices.
	/// </summary>
	ETO_GLYPH_INDEX = 16u,

	/// <summary>
	/// This value is used only for the Hebrew and Arabic scripts. If this value is set,
	/// the text is laid out in a right-to-left reading order, as opposed to the default
	/// left-to-right order.
	/// </summary>
	ETO_RTLREADING = 128u,

	/// <summary>
	/// Do not use the <c>lprect</c> clipping/opaquing rectangle.
	/// </summary>
	ETO_NO_RECT = 256u,

	/// <summary>
	/// Each member is one bit, so combinations OR together; ETO_OPAQUE | ETO_CLIPPED is 6, and bits
	/// 1, 8, 32 and 64 have no member.
	/// </summary>
	ETO_SMALL_CHARS = 512u,

	ETO_NUMERICSLOCAL = 1024u,

	ETO_NUMERICSLATIN = 2048u,

	ETO_IGNORELANGUAGE = 4096u,

	/// <summary>
	/// Indicates that the <c>lpDx</c> array contains pairs of values. The first value of each
	/// pair is the distance between origins of adjacent character cells, and the second value
	/// is the displacement along the vertical direction of the font.
	/// </summary>
	ETO_PDY = 8192u,

	/// <summary>
	/// 65536 lies above 16 bits, which the uint base type holds without overflow.
	/// </summary>
	ETO_REVERSE_INDEX_MAP = 65536u
}
