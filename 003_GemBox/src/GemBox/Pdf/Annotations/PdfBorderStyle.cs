/*
 * Annotation border styles, each tied to its one-letter PDF name; Unknown is tied to null.
 */
namespace GemBox.Pdf.Annotations;

internal enum PdfBorderStyle
{
    [PdfEnumName(null)]
    Unknown,

    [PdfEnumName("S")]
    Solid,

    [PdfEnumName("D")]
    Dashed,

    [PdfEnumName("B")]
    Beveled,

    [PdfEnumName("I")]
    Inset,

    [PdfEnumName("U")]
    Underlined
}
