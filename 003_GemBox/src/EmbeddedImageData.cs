using System.IO;

/// <summary>
/// Immutable image description. The stream itself serves as the cache key, so two values that share
/// a stream share a key.
/// </summary>
internal readonly struct EmbeddedImageData : ImageSource
{
	private readonly double frame;
	private readonly Stream imageStream;
	private readonly ImageCodec imageInfo;
	private readonly double width;
	private readonly double height;

	/// <summary>
	/// The frame defaults to zero when it is not given.
	/// </summary>
	public EmbeddedImageData(Stream destination, ImageCodec format, double imageWidth, double imageHeight, double pdf_frame = 0)
	{
		imageStream = destination;
		imageInfo = format;
		width = imageWidth;
		height = imageHeight;
		frame = pdf_frame;
	}

	/// <summary>Gets the destination.</summary>
	public Stream GetImageStream()
	{
		return imageStream;
	}

	/// <summary>Gets the format.</summary>
	public ImageCodec GetImageInfo()
	{
		return imageInfo;
	}

	/// <summary>Gets the width of the destinated image.</summary>
	public double GetWidth()
	{
		return width;
	}

	/// <summary>Gets the height of the destinated image.</summary>
	public double GetHeight()
	{
		return height;
	}

	object ImageSource.DataKey
	{
		get
		{
			return GetImageStream();
		}
	}

	double ImageSource.GetFrame()
	{
		return frame;
	}
}
