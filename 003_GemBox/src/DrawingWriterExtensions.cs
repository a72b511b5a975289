/*
 * Renders a document context to a stream as an image, picking the writer from the format code that
 * options.Width() returns. Code 6 goes to the SVG writer, code 7 to the metafile recorder, and any
 * other code to the renderer mode resolved from the requested one. Each path builds a picture
 * cache and a render context that is disposed once PageMetrics.Render finishes, passing the
 * negation of HasBackground(options) as its first flag.
 */
using System;
using System.IO;

internal static class DrawingWriterExtensions
{
	public static void Write(this DocumentContext context, Stream stream, IImageOptionsExtended options, RendererMode mode)
	{
		int format = options.Width();
		if (format == 6)
		{
			WriteSvg(context, stream, options);
			return;
		}

		if (format == 7)
		{
			WriteMetafile(context, stream, options);
			return;
		}

		bool isFallback;
		switch (RendererModeExtensions.ResolveMode(mode, out isFallback))
		{
			case RendererMode.Skia:
				WriteWithSkia(context, stream, options);
				return;
			case RendererMode.Internal:
				WriteWithInternalRenderer(context, stream, options);
				return;
			case RendererMode.WPF:
				// The WPF mode returns without writing anything to the stream.
				return;
			default:
				// Any resolved mode other than Skia, Internal or WPF throws NotSupportedException.
				throw new NotSupportedException();
		}
	}

	private static void WriteWithSkia(DocumentContext context, Stream stream, IImageOptionsExtended options)
	{
		// Skia uses an Extended picture cache; the other paths use Standard.
		using (var renderOptions = new RenderOptions3(new PictureCache(null, ImageDimensions.Extended), !PageMetrics.HasBackground(options), false))
		{
			FontWriterBase writer;
			if (options.Width() == 6)
				writer = new SvgPictureWriter(options, renderOptions);
			else
				writer = new PictureRecorder(options, renderOptions);

			PageMetrics.Render(writer, context, stream);
		}
	}

	private static void WriteWithInternalRenderer(DocumentContext context, Stream stream, IImageOptionsExtended options)
	{
		using (var writerContext = new WriterContext(new PictureCache(null, ImageDimensions.Standard), !PageMetrics.HasBackground(options), false, false))
		{
			PageMetrics.Render(new ImageWriter(options, writerContext), context, stream);
		}
	}

	private static void WriteMetafile(DocumentContext context, Stream stream, IImageOptionsExtended options)
	{
		using (var recorder = new MetafileRecorder(new PictureCache(null, ImageDimensions.Standard), !PageMetrics.HasBackground(options), false, false))
		{
			PageMetrics.Render(new SheetImageWriter(options, recorder), context, stream);
		}
	}

	private static void WriteSvg(DocumentContext context, Stream stream, IImageOptionsExtended options)
	{
		using (var rendererContext = new External.Svg.SvgDrawingRendererContext(new PictureCache(null, ImageDimensions.Standard)))
		{
			PageMetrics.Render(new External.Svg.SvgWriter(options, rendererContext), context, stream);
		}
	}
}
