/*
 * Font style flags; Inherit is zero, meaning no bit is set, and All combines the other three.
 */
using System;
using System.ComponentModel;

namespace GemBox.Pdf.External.Svg
{
	[Flags]
	[TypeConverter(typeof(SvgFontStyleConverter))]
	internal enum SvgFontStyle
	{
		Inherit = 0,
		Normal = 1,
		Oblique = 1 << 1,
		Italic = 1 << 2,
		All = Normal | Oblique | Italic
	}
}
