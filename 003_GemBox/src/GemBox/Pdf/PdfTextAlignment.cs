/*
 * Horizontal text alignment: left, right, centered or justified.
 */
namespace GemBox.Pdf;

internal enum PdfTextAlignment
{
    Left,
    Right,
    Center,
    Justify
}
