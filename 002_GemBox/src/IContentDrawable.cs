/*
 * Reports the size of PDF content, updates a caller's matrix by reference and draws a group under
 * a transform passed read-only by reference.
 */
using GemBox.Pdf.Content;

internal interface IContentDrawable
{
    PdfSize GetSize();
    void ApplyMatrix(ref PdfMatrix matrix);
    void DrawGroup(PdfContentGroup group, in PdfMatrix transform);
}
