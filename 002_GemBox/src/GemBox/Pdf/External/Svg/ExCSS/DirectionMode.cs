/*
 * Two direction values with fixed numeric codes, zero being left-to-right.
 */
namespace GemBox.Pdf.External.Svg.ExCSS
{
	internal enum DirectionMode
    {
        LeftToRight = 0,
        RightToLeft = 1,
    }
}
