/*
 * Destination views, each tied to its PDF name. XYZ keeps the left, top and zoom values, the Fit
 * names fit the page, and the FitB names fit the content bounds.
 */
namespace GemBox.Pdf;

internal enum PdfDestinationViewType
{
    [PdfEnumName("XYZ")]
    LeftTopZoom,

    [PdfEnumName("Fit")]
    FitPage,

    [PdfEnumName("FitH")]
    FitPageHorizontal,

    [PdfEnumName("FitV")]
    FitPageVertical,

    [PdfEnumName("FitR")]
    FitRectangle,

    [PdfEnumName("FitB")]
    FitContent,

    [PdfEnumName("FitBH")]
    FitContentHorizontal,

    [PdfEnumName("FitBV")]
    FitContentVertical
}
