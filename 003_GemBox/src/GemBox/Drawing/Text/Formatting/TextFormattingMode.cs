/*
 * Lists the text formatting modes; Default comes first, so it is the zero value.
 */
namespace GemBox.Drawing.Text.Formatting
{
	internal enum TextFormattingMode
	{
		Default,
		WPF,
		WPFDisplay,
		HarfBuzz,
		ImageSharp
	}
}
