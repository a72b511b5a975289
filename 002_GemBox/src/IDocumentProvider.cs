/// <summary>
/// Exposes a PDF document through a single getter method.
/// </summary>
internal interface IDocumentProvider {
	GemBox.Pdf.PdfDocument GetDocument();
}
