/*
 * Renders pages into a PDF on a stream with SkiaSharp. For each entry the page map supplies a
 * size, one page of that size is begun, the map draws into its canvas, and the page is closed
 * before the next one starts.
 */
using System.IO;
using SkiaSharp;

internal sealed class PdfDocumentWriter : DocumentEncoderBase {
  public PdfDocumentWriter(RenderScope scope)
    : base(scope)
  {}

  public override void Write(IObjectMap pages, string name, Stream stream)
  {
    // Rasterised content uses 96 dpi and encoding quality 100.
    SKDocumentPdfMetadata metadata = new SKDocumentPdfMetadata(96f, 100);
    using (SKDocument skDocument = SKDocument.CreatePdf(stream, metadata))
    {
      for (int index = 0, count = pages.__n832fece2ad84de15087b6267(); index < count; ++index)
      {
        SKSize skSize = (SKSize) pages.GetEntry(index);
        SKRect skRect = new SKRect(0.0f, 0.0f, skSize.Width, skSize.Height);
        using (SKCanvas canvas = skDocument.BeginPage(skSize.Width, skSize.Height, skRect))
          pages.Store(index, canvas, this.bogn);
        skDocument.EndPage();
      }
    }
  }
}
