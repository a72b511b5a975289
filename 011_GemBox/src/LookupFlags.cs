/*
 * OpenType lookup flag bits; the high byte holds a mark attachment type, and 0x00E0 is reserved.
 */
#nullable disable

enum LookupFlags : ushort
{
	RightToLeft = 0x0001,
	IgnoreBaseGlyphs = 0x0002,
	IgnoreLigatures = 0x0004,
	IgnoreMarks = 0x0008,
	UseMarkFilteringSet = 0x0010,
	Reserved = 0x00e0,
	MarkAttachmentTypeMask = 0xff00,
}
