/*
 * Reads and writes the fill-overprint graphics-state entry. The handler converts between a PDF
 * boolean and the object format's overprint flag, writes the flag into content streams, and
 * compares and hashes values by their boolean.
 */
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

internal sealed class BooleanValueHandler : ContentFormatHandler {
	public PdfEntryDescriptor PdfKey {
		get {
			return GraphicsStateResource.OverprintFillKey;
		}
	}

	public void WriteValue(ContentStream contentStream, GraphicsStateResource graphicsState) {
		// A missing overprint value is written as false through GetValueOrDefault.
		GraphicsStateExtensions.SetOverprintFill(contentStream, graphicsState.OverprintFill().GetValueOrDefault(), true);
	}

	public PdfBasicObject ToPdfBoolean(PdfContentFormat fileFormat) {
		return fileFormat.GetObjectFormat().GetOverprintFill() ? PdfBoolean.True : PdfBoolean.False;
	}

	public void SetFromPdfBoolean(PdfContentFormat fileFormat, PdfBasicObject pdfObject) {
		// A pdfObject that is not a PdfBoolean throws InvalidCastException here, and Equals and
		// GetValueHash make the same cast.
		fileFormat.GetObjectFormat().SetOverprintFill(((PdfBoolean)pdfObject).Value);
	}

	public bool Equals(PdfBasicObject obj1, PdfBasicObject obj2) {
		return ((PdfBoolean)obj1).Value == ((PdfBoolean)obj2).Value;
	}

	public int GetValueHash(PdfBasicObject obj) {
		return ((PdfBoolean)obj).GetHashCode();
	}
}
