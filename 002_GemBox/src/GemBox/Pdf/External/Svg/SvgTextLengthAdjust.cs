/*
 * Text length adjustment modes with a text converter; Spacing is the zero default.
 */
using System.ComponentModel;

namespace GemBox.Pdf.External.Svg
{
	[TypeConverter(typeof(SvgTextLengthAdjustConverter))]
	internal enum SvgTextLengthAdjust
	{
        Spacing,
        SpacingAndGlyphs
	}
}
