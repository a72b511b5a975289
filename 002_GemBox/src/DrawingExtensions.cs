/*
 * Draws embedded PDF content through DrawingContext3, either as a placed image element or as a
 * whole stream, and also renders such content to a stream. Parsing always goes through
 * Document3.acvo, and the result is played by running each operator from acvf against a
 * DrawingContext2. The image path caches drawn content by the image's DataKey so repeated draws
 * can reuse it. The rendering path scales the page size by dpi/72 and passes a draw callback to
 * Converter2.prw.
 */
using System;
using System.IO;
using System.Diagnostics.CodeAnalysis;
using System.Numerics;

/// <summary>Provides utility methods for <see langword="PdfContent"/>.</summary>
internal static class DrawingExtensions
{

	/// <summary>
	/// Draws the specified image element into the specified rectangle.
	/// </summary>
	public static void DrawImageElement(DrawingContext3 context, BitmapImageSource image, PreciseRect rectangle, LayoutBudget localComplianceBoundary)
	{
		// This copy is taken before TryShrink runs on rectangle, so when a crop exists the clip
		// uses the rectangle as passed in.
		PreciseRect clipRect = rectangle;

		EdgeThickness crop = image.Crop;
		bool flag = crop != default(EdgeThickness);
		// Without a crop nothing is shrunk or clipped. With a crop, a failed TryShrink skips the
		// whole draw, including Push.
		if (!flag || rectangle.TryShrink(crop))
		{
			context.Push();
			if (flag)
			{
				context.IntersectClip(clipRect);
			}

			var key = image.DataKey;
			// A cached source for this key skips parsing and drawing and goes straight to
			// DrawImage.
			ImageSource3 imageSource = context.GetImageSource(key);
			if (imageSource == null)
			{
				Stream stream = StreamExtensions3.MakeSeekable(image.__nd987eeb0bbc55f679523cde9());
				// The position is saved and restored around parsing, so the seekable stream is
				// left where it was found.
				long position = stream.Position;
				Document3 pdfContent = new Document3();
				pdfContent.acvo(stream);
				stream.Position = position;

				DoubleSize size = pdfContent.acvh().agzx();
				// Content with a zero or negative dimension is not drawn. imageSource stays null,
				// so DrawImage is skipped as well.
				if (size.GetWidth() > 0.0 && size.GetHeight() > 0.0)
				{
					// When axns returns a context, the content is recorded into it and imageSource
					// is filled for later DrawImage. Otherwise the content is drawn directly on
					// context.
					DrawingContext3 a2 = context.axns(key, size, out imageSource);
					try
					{
						DrawingContext3 target;
						if (a2 != null)
						{
							target = a2;
						}
						else
						{
							target = context;
							Matrix3x2 matrix = Matrix3x2.Identity;
							MatrixExtensions.PrependTranslate(ref matrix, rectangle.GetX(), rectangle.GetY());
							// Maps content space onto the rectangle. For example, 100x50 content
							// placed at (10,20) with size 200x100 gives a translation of (10,20)
							// and a scale of 2 by 2.
							MatrixExtensions.PrependScale(ref matrix, rectangle.GetWidth() / size.GetWidth(), rectangle.GetHeight() / size.GetHeight());

							// An identity matrix arises when the rectangle sits at the origin with
							// exactly the content's size, so no transform is pushed.
							if (!matrix.IsIdentity)
							{
								target.PrependTransform(matrix);
							}
						}

						using DrawingContext2 drawingContext = new(target, pdfContent, localComplianceBoundary);
						foreach (IBinarySerializable pdfOperator in pdfContent.acvf())
						{
							pdfOperator.__nea8dcac322bcebc51ac1b747(drawingContext);
						}
					}
					finally
					{
						// Only a context returned by axns is disposed here; the caller's context
						// is left alone.
						if (a2 != null)
						{
							((IDisposable)a2).Dispose();
						}
					}
				}
			}

			if (imageSource != null)
			{
				context.DrawImage(imageSource, rectangle);
			}

			context.Pop();
		}
	}

	/// <summary>
	/// Draws PDF content from specified PDF form stream.
	/// </summary>
	public static void DrawStream(DrawingContext3 context, Stream stream, LayoutBudget c)
	{
		// The content is always read from offset 0, whatever the current position, and the
		// caller's position is restored afterwards.
		long position = stream.Position;

		stream.Position = 0L;

		Document3 pdfContent = new Document3();
		pdfContent.acvo(stream);

		stream.Position = position;

		DrawDocument(context, pdfContent, c);
	}

	/// <summary>
	/// Draws the specified PDF content.
	/// </summary>
	internal static void DrawDocument(DrawingContext3 context, Document3 pdfContent, LayoutBudget c)
	{
		using DrawingContext2 drawingContext = new(context, pdfContent, c);
		foreach (IBinarySerializable pdfOperator in pdfContent.acvf())
		{
			pdfOperator.__nea8dcac322bcebc51ac1b747(drawingContext);
		}
	}

	/// <summary>
	/// Renders PDF content to an image.
	/// </summary>
	public static bool TryRenderToMemory(Stream source, [NotNullWhen(true)] ref MemoryStream output, int firstPage, int setting, float dpi)
	{
		Stream stream = output;
		if (!TryRenderToStream(source, ref stream, firstPage, setting, dpi))
		{
			return false;
		}

		// The cast throws InvalidCastException if the stream returned in output is not a
		// MemoryStream.
		output = (MemoryStream)stream;
		return true;
	}

	/// <summary>
	/// Renders PDF content to an image.
	/// </summary>
	public static bool TryRenderToStream(Stream source, [NotNullWhen(true)] ref Stream output, int firstPage, int setting, float dpi)
	{
		try
		{
			Document3 pdfContent = new Document3();
			pdfContent.acvo(source);
			DoubleSize size = pdfContent.acvh().agzx();
			// Page size is in units of 1/72 inch. For example, 612x792 at 144 dpi becomes
			// 1224x1584.
			DoubleSize size2 = new DoubleSize(size.GetWidth() * (double)dpi / 72.0, size.GetHeight() * (double)dpi / 72.0);

			RenderJob job = new RenderJob(size2, delegate (DrawingContext3 a)
			{
				DrawDocument(a, pdfContent, null);
			});

			// By this point output may already be replaced. If a later step throws, false is
			// returned, but output keeps that replacement.
			output = StreamExtensions3.ClearForWrite(output);
			Stream target = output;
			ImageRenderOptions pdfImageProperties = new ImageRenderOptions();
			pdfImageProperties.SetFirstPage(firstPage);
			pdfImageProperties.amzw(dpi);
			pdfImageProperties.amzx(dpi);
			pdfImageProperties.amzy(setting);
			pdfImageProperties.amzu(size2.GetWidth());
			pdfImageProperties.amzv(size2.GetHeight());
			Converter2.prw(job, target, pdfImageProperties, RenderBackend.Internal);

			// Rewinds the rendered output so callers can read it from the start.
			output.Position = 0;

			return true;
		}
		catch
		{
			return false;
		}
	}

	/// <summary>
	/// Renders PDF content to an image.
	/// </summary>
	public static bool TryRenderDefaultToMemory(Stream source, [NotNullWhen(true)] ref MemoryStream output)
	{
		Stream stream = output;
		if (!TryRenderDefaultToStream(source, ref stream))
		{
			return false;
		}

		output = (MemoryStream)stream;
		return true;
	}

	/// <summary>
	/// Renders PDF content to an image.
	/// </summary>
	public static bool TryRenderDefaultToStream(Stream source, [NotNullWhen(true)] ref Stream output)
	{
		// At 72 dpi the scale factor dpi/72 is 1, so the output size equals the content size.
		return TryRenderToStream(source, ref output, 3, 6, 72.0f);
	}
}
