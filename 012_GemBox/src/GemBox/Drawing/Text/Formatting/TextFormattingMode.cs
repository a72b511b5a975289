/*
 * Text formatting engine choices, with Default as the zero value.
 */
namespace GemBox.Drawing.Text.Formatting;

internal enum TextFormattingMode
{
    Default = 0,
    WPF = 1,
    WPFDisplay = 2,
    HarfBuzz = 3,
    ImageSharp = 4,
}
