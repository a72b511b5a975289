/*
 * Text anchor positions; Inherit is zero, with Start, Middle and End as 1 to 3.
 */
using System.ComponentModel;

namespace GemBox.Pdf.External.Svg
{
	[TypeConverter(typeof(SvgTextAnchorConverter))]
	internal enum SvgTextAnchor
	{
		Inherit = 0,
		Start = 1,
		Middle = 2,
		End = 3
	}
}
