/// <summary>
/// Enumerates PDF annotation subtypes. Unknown is zero, so it is the default value. ThreeD carries
/// the text "3D" in its CMapInfo attribute, and Unknown carries null.
/// </summary>
internal enum AnnotationFlags
{
	[CMapInfo(null, false)]
	Unknown = 0,
	Text = 1,
	Link = 2,
	FreeText = 3,
	Line = 4,
	Square = 5,
	Circle = 6,
	Polygon = 7,
	PolyLine = 8,
	Highlight = 9,
	Underline = 10,
	Squiggly = 11,
	StrikeOut = 12,
	Caret = 13,
	Stamp = 14,
	Ink = 15,
	Popup = 16,
	FileAttachment = 17,
	Sound = 18,
	Movie = 19,
	Widget = 20,
	Screen = 21,
	PrinterMark = 22,
	TrapNet = 23,
	Watermark = 24,
	[CMapInfo("3D", false)]
	ThreeD = 25,
	Redact = 26,
	Projection = 27,
	RichMedia = 28,
}
