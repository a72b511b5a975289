/*
 * Writes every page of the document context into an XPS document with SkiaSharp at 96 dpi. Each
 * page gets a canvas the size of that page, and the context draws into it.
 */
using SkiaSharp;

internal sealed class XpsDocumentWriter : DocumentWriterBase {
    public XpsDocumentWriter(RenderOptions3 options) : base(options) {
    }

    public override void Write(DocumentContext context, string name, System.IO.Stream stream) {
        int position;
        SKDocument document = SKDocument.CreateXps(stream, 96f);
        try {
            for (position = 0; position < context.__n460d5e03e495ffab4aa5d9bd(); position++) {
                SKSize pageSize = (SKSize)context.__nc81d44e050e9e4126dad38e8(position);
                SKRect rect = new SKRect(0f, 0f, pageSize.Width, pageSize.Height);
                SKCanvas canvas = document.BeginPage(pageSize.Width, pageSize.Height, rect);
                try {
                    context.__n0d8120ebd59635fb02c87470(position, canvas, bkil);
                }
                finally {
                    // The canvas is disposed before EndPage runs, and it is disposed even when
                    // drawing throws.
                    canvas?.Dispose();
                }

                document.EndPage();
            }
        }
        finally {
            // Disposing in finally releases the native document even when a page fails partway
            // through.
            document?.Dispose();
        }
    }
}
