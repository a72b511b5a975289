/*
 * Highlight modes, each tied to a one-letter PDF name; Unknown has null.
 */
namespace GemBox.Pdf.Annotations;

internal enum PdfHighlightMode
{
    [PdfEnumName(null)]
    Unknown,

    [PdfEnumName("N")]
    None,

    [PdfEnumName("I")]
    Invert,

    [PdfEnumName("O")]
    Outline,

    [PdfEnumName("P")]
    Push,

    [PdfEnumName("T")]
    Toggle
}
