/*
 * Conditions for scaling content, each tied to a one-letter PDF name.
 */
namespace GemBox.Pdf.Annotations;

internal enum PdfScaleCondition
{
    [PdfEnumName("A")]
    Always,

    [PdfEnumName("B")]
    ContentTooBig,

    [PdfEnumName("S")]
    ContentTooSmall,

    [PdfEnumName("N")]
    Never
}
