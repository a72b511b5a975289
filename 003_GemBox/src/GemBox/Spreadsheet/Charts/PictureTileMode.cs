/*
 * Lists three picture tile modes, and XEnum pairs each one with an XML name.
 */
using GemBox.Xml;

namespace GemBox.Spreadsheet.Charts
{
	public enum PictureTileMode
	{
		[XEnum("stretch")]
		Default = 0,
		[XEnum("stack")]
		Stack = 1,
		[XEnum("stackScale")]
		StackAndScale = 2,
	}
}
