namespace GemBox.Pdf {

internal interface ContentFormatHandler {
    PdfEntryDescriptor GetDescriptor();
    void ApplyValue(ContentStream stream, GraphicsStateResource resource);
    GemBox.Pdf.Objects.PdfBasicObject CreateObject(GemBox.Pdf.Content.PdfContentFormat format);
    void SetValue(GemBox.Pdf.Content.PdfContentFormat format, GemBox.Pdf.Objects.PdfBasicObject value);
    bool AreEqual(GemBox.Pdf.Objects.PdfBasicObject first, GemBox.Pdf.Objects.PdfBasicObject second);
    int GetHash(GemBox.Pdf.Objects.PdfBasicObject value);
}

} // root.GemBox.Pdf
