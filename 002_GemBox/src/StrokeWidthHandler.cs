/// <summary>
/// Maps the stroke width of a PdfContentFormat to and from a PdfNumber and writes a graphics
/// state's line width into a content stream. Stored values are compared and hashed by their numeric
/// Value through Comparers.Comparer2.
/// </summary>
internal sealed class StrokeWidthHandler : ContentFormatHandler {
    public StrokeWidthHandler() {
    }
    [System.Runtime.CompilerServices.SpecialName]
    public PdfEntryDescriptor __n5b30801840457ccaa741f2e0() {
        return GraphicsStateResource.LineWidthKey;
    }
    public void ApplyLineSettings(ContentStream contentStream, GraphicsStateResource state) {
        // An unset line width is written as its type's default value.
        GraphicsStateExtensions.SetLineWidth(contentStream, state.LineWidth().GetValueOrDefault(), true);
    }
    public GemBox.Pdf.Objects.PdfBasicObject ToPdfObject(GemBox.Pdf.Content.PdfContentFormat format) {
        return GemBox.Pdf.Objects.PdfNumber.Create(format.Stroke.Width);
    }
    public void FromPdfObject(GemBox.Pdf.Content.PdfContentFormat format, GemBox.Pdf.Objects.PdfBasicObject dto) {
        // Any object other than a PdfNumber fails this cast with InvalidCastException, as it does
        // in the comparison and hash methods.
        format.Stroke.Width = ((GemBox.Pdf.Objects.PdfNumber)dto).Value;
    }
    public bool __n7095addb43119fdeef8bcc39(GemBox.Pdf.Objects.PdfBasicObject dto1, GemBox.Pdf.Objects.PdfBasicObject dto2) {
        return Comparers.Comparer2.Equals(((GemBox.Pdf.Objects.PdfNumber)dto1).Value, ((GemBox.Pdf.Objects.PdfNumber)dto2).Value);
    }
    public int GetValueHash(GemBox.Pdf.Objects.PdfBasicObject pdfBasicObject) {
        return Comparers.Comparer2.GetHashCode(((GemBox.Pdf.Objects.PdfNumber)pdfBasicObject).Value);
    }
}
