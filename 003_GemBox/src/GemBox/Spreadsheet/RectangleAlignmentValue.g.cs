namespace GemBox.Spreadsheet;

#region Using Directives

using GemBox.Xml;

#endregion


internal enum RectangleAlignmentValue
{
	[XEnum("ctr")]
	Center,
	[XEnum("t")]
	Top,
	[XEnum("b")]
	Bottom,
	[XEnum("l")]
	Left,
	[XEnum("r")]
	Right,
	[XEnum("tl")]
	TopLeft,
	[XEnum("tr")]
	TopRight,
	[XEnum("bl")]
	BottomLeft,
	[XEnum("br")]
	BottomRight,
}
