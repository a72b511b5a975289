/*
 * Text decoration flags that combine with the | operator; Inherit is zero, and None has its own
 * bit, distinct from having no flags.
 */
using System;
using System.ComponentModel;

namespace GemBox.Pdf.External.Svg
{
	[Flags]
	[TypeConverter(typeof(SvgTextDecorationConverter))]
	internal enum SvgTextDecoration
	{
		Inherit = 0,
		None = 1,
		Underline = 1 << 1,
		Overline = 1 << 2,
		LineThrough = 1 << 3,
		Blink = 1 << 4
	}
}
