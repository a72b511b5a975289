/*
 * Renders each page of a document model into a PDF through SkiaSharp, sizing every page from the
 * model and letting the model draw onto the page canvas.
 */
using System.IO;
using SkiaSharp;

internal sealed class PdfWriter3 : ImageWriterBase
{
	public PdfWriter3(DrawingSurface component)
		: base(component)
	{
	}

	public override void Write(IDocumentModel model, string name, Stream stream)
	{
		var pdfMetadata = new SKDocumentPdfMetadata(96f, 100);
		using var document = SKDocument.CreatePdf(stream, pdfMetadata);
		for (int i = 0, pageCount = model.PageCount; i < pageCount; i++)
		{
			var size = (SKSize)model.GetPage(i);
			var rectI = new SKRect(0, 0, size.Width, size.Height);
			// The canvas is disposed before EndPage closes the page.
			using (var canvas = document.BeginPage(size.Width, size.Height, rectI))
			{
				model.SetPageProperty(i, canvas, options);
			}
			document.EndPage();
		}
	}
}
