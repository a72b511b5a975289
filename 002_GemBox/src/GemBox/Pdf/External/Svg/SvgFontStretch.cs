/*
 * Font stretch keywords with fixed codes 0 to 11: the relative Wider and Narrower, nine absolute
 * widths, then Inherit.
 */
using System.ComponentModel;

namespace GemBox.Pdf.External.Svg
{
	[TypeConverter(typeof(SvgFontStretchConverter))]
	internal enum SvgFontStretch
	{
		Normal = 0,
		Wider = 1,
		Narrower = 2,
		UltraCondensed = 3,
		ExtraCondensed = 4,
		Condensed = 5,
		SemiCondensed = 6,
		SemiExpanded = 7,
		Expanded = 8,
		ExtraExpanded = 9,
		UltraExpanded = 10,
		Inherit = 11
	}
}
