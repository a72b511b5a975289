/*
 * Plays the records of a loaded Document onto drawing contexts and rasterizes such documents to
 * streams. DrawElement, DrawStream and TryRasterize each load a Document and then go through
 * DrawDocument, or the same record loop, where every record is applied in order to a
 * GraphicsContext that is always disposed. DrawElement also caches the drawn result per image data
 * key, so later draws of the same key skip loading. The rasterize overloads report failure as
 * false instead of throwing.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Numerics;

internal static class PageRenderer2
{
	public static void DrawElement(DrawingContext2 context, IImageSource2 image, DoubleRect bounds, PagedLayoutRenderer renderer)
	{
		var clip = bounds;
		ImageCropRegion crop = image.Crop;
		// A default crop means no crop, so only a real crop region can skip drawing or clip.
		var hasCrop = crop != default;
		if (hasCrop && bounds.Intersects(crop) == false)
			return;
		// Every path after this Push reaches the Pop at the end, including the case where nothing
		// gets drawn.
		context.Push();
		if (hasCrop)
			context.IntersectClip(clip);
		var key = image.DataKey;
		// On a cache hit the whole load-and-play block is skipped and the cached source is drawn
		// at once.
		var cached = context.GetImageSource(key);
		Document document;
		if (cached == null)
		{
			var dataStream = StreamHelper2.ToSeekableStream(image.OpenStream());
			var position = dataStream.Position;
			document = new Document();
			document.Load(dataStream);
			// The stream position is put back after Load, so the stream is left where it started.
			dataStream.Position = position;
			var size = document.GetHeader().GetSize();
			// A zero or negative width or height draws nothing and leaves the cache empty.
			if (size.GetWidth() > 0 && size.GetHeight() > 0)
			{
				var imageContext = context.CreateImageSource(key, size, out cached);
				try
				{
					DrawingContext2 target;
					// With an image context the records draw at the document's own size; otherwise
					// they draw straight into the page context through a transform that fits them
					// to the bounds.
					if (imageContext != null) target = imageContext;
					else
					{
						target = context;
						var transform = System.Numerics.Matrix3x2.Identity;
						MatrixHelper.Translate(ref transform, bounds.GetX(), bounds.GetY());
						// For example, a 200 by 100 document drawn into bounds 400 by 50 is scaled
						// by 2 and 0.5.
						MatrixHelper.Scale(ref transform, (double)bounds.GetWidth() / size.GetWidth(),
							(double)bounds.GetHeight() / size.GetHeight());
						if (transform.IsIdentity == false)
							target.PrependTransform(transform);
					}
					var graphics = new GraphicsContext(target, document, renderer);
					try
					{
						foreach (var record in document.GetRecords())
							record.Apply(graphics);
					}
					finally
					{
						((IDisposable)graphics).Dispose();
					}
				}
				finally
				{
					// The image context is disposed even if record playback throws.
					if (imageContext != null)
						((IDisposable)imageContext).Dispose();
				}
			}
		}
		if (cached != null) context.DrawImage(cached, bounds);
		context.Pop();
	}

	public static void DrawStream(DrawingContext2 context, System.IO.Stream stream, PagedLayoutRenderer renderer)
	{
		// Loading starts at position 0 whatever the caller's position was, and that position is
		// restored afterwards.
		var position = stream.Position;
		stream.Position = 0;
		var document = new Document();
		document.Load(stream);
		stream.Position = position;
		DrawDocument(context, document, renderer);
	}

	internal static void DrawDocument(DrawingContext2 context, Document document, PagedLayoutRenderer renderer)
	{
		var graphics = new GraphicsContext(context, document, renderer);
		try
		{
			foreach (var record in document.GetRecords())
				record.Apply(graphics);
		}
		finally
		{
			((IDisposable)graphics).Dispose();
		}
	}

	/// <inheritdoc cref="TryRasterize(Stream, ref Stream, int, int, float)"/>
	public static bool TryRasterize(System.IO.Stream input, [NotNullWhen(true)] ref System.IO.MemoryStream output,
			int format, int mode, float dpi)
	{
		// Converts the MemoryStream ref to a Stream ref and back, so the cast succeeds only when
		// the stream left in output is a MemoryStream.
		var stream = (System.IO.Stream)output;
		if (TryRasterize(input, ref stream, format, mode, dpi) == false) return false;
		output = (System.IO.MemoryStream)stream;
		return true;
	}

	public static bool TryRasterize(System.IO.Stream input, [NotNullWhen(true)] ref System.IO.Stream output,
			int format, int mode, float dpi)
	{
		try
		{
			var document = new Document();
			document.Load(input);
			var sourceSize = document.GetHeader().GetSize();
			// Document size is taken as points (72 per inch), so 612 by 792 at 144 dpi gives 1224
			// by 1584 pixels.
			var size = new DoubleSize(sourceSize.GetWidth() * dpi / 72, sourceSize.GetHeight() * dpi / 72);
			var scene = new Scene(size, context => PageRenderer2.DrawDocument(context, document, default));
			// Output is set here, before writing, so a failure later in the write still leaves it
			// replaced.
			output = StreamHelper2.EnsureStream(output);
			var target = output;
			var options = new ConversionOptions();
			options.SetFormat(format);
			options.SetHorizontalDpi(dpi);
			options.SetVerticalDpi(dpi);
			options.SetMode(mode);
			options.SetWidth(size.GetWidth());
			options.SetHeight(size.GetHeight());
			StreamWriterExtensions.WriteToStream(scene, target, options, RenderBackend.Internal);
			// Rewinds the output so the caller can read the image from its start.
			output.Position = 0;
			return true;
		}
		catch
		{
			// Any exception from loading, drawing or writing turns into false.
			return false;
		}
	}

	/// <inheritdoc cref="TryRasterizeDefault(Stream, ref Stream)"/>
	public static bool TryRasterizeDefault(System.IO.Stream input, [NotNullWhen(true)] ref System.IO.MemoryStream output)
	{
		var stream = (System.IO.Stream)output;
		if (TryRasterizeDefault(input, ref stream) == false) return false;
		output = (System.IO.MemoryStream)stream;
		return true;
	}

	public static bool TryRasterizeDefault(System.IO.Stream input, [NotNullWhen(true)] ref System.IO.Stream output)
	{
		// Fixed format and mode codes at 72 dpi, so the output size equals the document size in
		// points.
		const int format = 3;
		const int mode = 6;
		const float dpi = 72;
		return TryRasterize(input, ref output, format, mode, dpi);
	}
}
