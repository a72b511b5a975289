/*
 * Text transformation flags; Inherit is zero and None has its own bit, and for example Uppercase |
 * Lowercase is 12.
 */
using System;
using System.ComponentModel;

namespace GemBox.Pdf.External.Svg
{
    [Flags]
	[TypeConverter(typeof(SvgTextTransformationConverter))]

	internal enum SvgTextTransformation
	{
        Inherit = 0,
		None = 1,
		Capitalize = 1 << 1,
        Uppercase = 1 << 2,
        Lowercase = 1 << 3
	}
}
