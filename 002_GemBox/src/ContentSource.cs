internal interface ContentSource : IPageContentProvider {
    GemBox.Pdf.Objects.PdfBasicContainer GetContainer();
    void SetContainer(GemBox.Pdf.Objects.PdfBasicContainer container);
    bool IsEnabled();
    bool IsHidden();
    bool IsLocked();
    bool IsReadOnly();
    GemBox.Pdf.PdfDocument GetDocument();
    ContentFlags GetResources();
    GemBox.Pdf.Content.PdfFormContent GetFormContent();
    PdfObjectWrapper GetDictionary();
    void Accept(PdfCatalog catalog);
}
