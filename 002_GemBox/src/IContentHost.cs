internal interface IContentHost {
    GemBox.Pdf.Content.PdfMatrix Transform { get; }
    GemBox.Pdf.PdfRectangle GetBounds();
    GemBox.Pdf.PdfRectangle GetBoundsFor(BoxKind type);
    GemBox.Pdf.Content.PdfContent Render(TextAppearance appearance, PdfCatalog parent);
    PdfCatalog GetGraphicsState();
}
