/*
 * Line ending styles. Open and Closed map to OpenArrow and ClosedArrow, the reverse pair adds an R
 * prefix, and Round maps to Circle.
 */
namespace GemBox.Pdf.Annotations;

internal enum PdfLineEndStyle
{
    [PdfEnumName(null)]
    Unknown,

    None,

    [PdfEnumName("OpenArrow")]
    Open,

    [PdfEnumName("ClosedArrow")]
    Closed,

    [PdfEnumName("ROpenArrow")]
    OpenReverse,

    [PdfEnumName("RClosedArrow")]
    ClosedReverse,
    
    Butt,

    Diamond,

    [PdfEnumName("Circle")]
    Round,

    Square,

    Slash
}
