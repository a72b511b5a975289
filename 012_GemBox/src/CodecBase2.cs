/*
 * Base for image codecs. Subclasses supply the extension, MIME type, decoding, writer creation and
 * thumbnail transform. The optional capability queries return false and in-process use returns
 * true unless overridden. ComputeScaledSize gives subclasses a shared rule for thumbnail size, and
 * WriteEntries sends every frame of an EncodeOptions through a writer from CreateWriter.
 */
using System;
using System.IO;

internal abstract class CodecBase2
{
	public abstract string GetExtension();

	public abstract string GetMimeType();

	public abstract ImageReader Decode(Stream stream);

	public abstract bool CanHandle(ImageFormat2 format);

	public abstract ImageEncoder2 CreateWriter(EncodeOptions options);

	public abstract Stream Transform(Stream inputStream, double maxWidth, double maxHeight, double dpi);

	protected CodecBase2()
	{
	}

	public virtual bool CanUseWithinProcess()
	{
		return true;
	}

	public virtual bool TryDecode(DecodeRequest request, out ImageReader reader)
	{
		reader = null;
		return false;
	}

	public virtual bool CanWrite(EncodeOptions options)
	{
		return false;
	}

	public virtual bool SupportsMetadata(CropOperation operation)
	{
		return false;
	}

	public virtual bool SupportsAnimation(ClipSource source)
	{
		return false;
	}

	public virtual bool SupportsTransparency(ShapeBuffer buffer)
	{
		return false;
	}

	public virtual bool SupportsColorProfile(ResizeOperation operation)
	{
		return false;
	}

	public virtual bool SupportsLayers(OrientationRequest request)
	{
		return false;
	}

	public virtual bool SupportsColorMatrix(ColorMatrixSource source)
	{
		return false;
	}

	/// <summary>
	/// Thumbnail sizes are in points (1/72 inch) and are converted to pixels at dpi. The larger of
	/// the two ratios is used, so the result covers the box. Example: a 1000x500 source with
	/// 144x144 at 96 dpi gives 192 px, zoom max(0.192, 0.384) = 0.384, size 384x192, and returns
	/// true. A zoom of 1 or more keeps the original size and returns false.
	/// </summary>
	private protected static bool ComputeScaledSize(int origWidth, int origHeight, double thumbnailWidth, double thumbnailHeight, double dpi, out int width, out int height, out double zoom)
	{
		zoom = Math.Max(thumbnailWidth / 72d * dpi / (double)origWidth, thumbnailHeight / 72d * dpi / (double)origHeight);
		if (zoom < 1)
		{
			width = (int)(zoom * origWidth + 0.5);
			height = (int)(zoom * origHeight + 0.5);
			return width > 0 && height > 0;
		}

		width = origWidth;
		height = origHeight;
		return false;
	}

	protected void WriteEntries(EncodeOptions options)
	{
		using (var writer = this.CreateWriter(options))
		{
			foreach (FrameHolder frame in options.Entries)
			{
				// Each frame is written with the default pixel format and with a null output,
				// converter and pool. The using block disposes the writer even if a write throws.
				writer.Write(frame.GetImage(), null, PixelFormat2.Default, null, null);
			}
		}
	}
}
