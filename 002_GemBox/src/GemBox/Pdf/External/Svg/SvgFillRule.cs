/*
 * Fill rule values with fixed codes 0 to 2, converted from text by SvgFillRuleConverter.
 */
using System.ComponentModel;

namespace GemBox.Pdf.External.Svg
{
	[TypeConverter(typeof(SvgFillRuleConverter))]
	internal enum SvgFillRule
	{
		NonZero = 0,
		EvenOdd = 1,
		Inherit = 2
	}
}
