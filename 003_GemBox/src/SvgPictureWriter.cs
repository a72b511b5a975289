/*
 * Records the document into a picture and computes the output pixel size from the image options.
 * It then draws the picture onto an SVG canvas written to the output stream, scaled from page
 * units to pixels.
 */
using SkiaSharp;
using System;
using System.Diagnostics;
using System.IO;

internal sealed class SvgPictureWriter(IImageOptions options, RenderOptions3 renderOptions) : DocumentWriterBase(renderOptions)
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IImageOptions options = options ?? throw new ArgumentNullException(StringTable.GetLabel(-535458553));

	public override void Write(DocumentContext document, string outputPath, Stream outputStream)
	{
		using var picture = PictureRecorder.Record(document, 0, options, RenderSettings, out var pageSize);

		PageMetrics.GetPixelSize((ImageSize)pageSize, options.GetWidth(), options.GetHeight(), PageMetrics.GetDpiX(options), PageMetrics.GetDpiY(options), 72d, 0,
			out int width, out int height, out _, out _);

		using var canvas = SKSvgCanvas.Create(new SKRect(0f, 0f, width, height), outputStream);
		// Scales x by width over page width and y by height over page height, so the page fills
		// the canvas; a page 612 wide drawn into 1224 pixels is scaled by 2.
		var matrix = new SKMatrix(width / pageSize.Width, 0f, 0f, 0f, height / pageSize.Height, 0f, 0f, 0f, 1f);
		canvas.DrawPicture(picture, ref matrix, null);
	}
}
