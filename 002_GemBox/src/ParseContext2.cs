/// <summary>
/// Specifies lookup table options.
/// </summary>
internal enum ParseContext2 : ushort {

	/// <summary>
	/// If set, the lookup table is processed in reversed/right-to-left order.
	/// </summary>
	RightToLeft = 1,

	/// <summary>
	/// If set, skip over base glyphs when performing first/single lookup subtable.
	/// </summary>
	IgnoreBaseGlyphs = 2,

	/// <summary>
	/// If set, skip over ligatures when performing first/single lookup subtable.
	/// </summary>
	IgnoreLigatures = 4,

	/// <summary>
	/// If set, skip over combining marks when performing first/single lookup subtable.
	/// </summary>
	IgnoreMarks = 8,

	/// <summary>
	/// If set, indicates that the lookup table structure is followed by a MarkFilteringSet
	/// field. The layout engine skips over all mark glyphs not in the mark
	/// filtering set indicated.
	/// </summary>
	UseMarkFilteringSet = 16,

	// Reserved for future use - Set to Zero
	Reserved = 224,

	// If not zero, skip over all marks of attachment type
	// different from specified.
	MarkAttachmentTypeMask = 65280
}
