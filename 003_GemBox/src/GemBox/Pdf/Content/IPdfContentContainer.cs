/*
 * A holder of content: its transform, area, clip for each output device, annotations and
 * resources, and a way to build its content with fallback resources.
 */
using GemBox.Pdf.Annotations;

namespace GemBox.Pdf.Content;

internal interface IPdfContentContainer
{
    #region Properties

    PdfMatrix Transform { get; }

    PdfRectangle Area { get; }

    PdfRectangle GetClip(PdfOutputDeviceType outputDevice);

    #endregion

    #region Methods

    PdfContent GetContent(PdfContentFormatData formatData, PdfContentResources fallbackResources);

    #endregion

    #region Evaluation

    PdfAnnotationCollection Annotations { get; }

    PdfContentResources Resources { get; }

    #endregion
}
