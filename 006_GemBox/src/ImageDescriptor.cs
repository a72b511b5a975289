/*
 * Turns a picture's stream into an image format and a byte array, loading both once on first
 * request. Load keeps GIF, PNG and SVG data as is, normalizes JPEG orientation, and converts WMF,
 * EMF and other formats to PNG. A failure leaves the data null and the format Unknown. Because
 * Unknown differs from the -1 sentinel, a failed load is not retried. TryConvertSvgToPng later
 * rasterizes loaded SVG data in place.
 */
using System;
using System.IO;
using External.Svg;
using GemBox.Document;

internal sealed partial class ImageDescriptor
{
	private readonly string baseName;

	private ImageFormat2 format;

	private byte[] data;

	public ImageDescriptor(Picture picture, string baseName)
	{
		// -1 marks a descriptor that has not loaded yet; GetFormat and GetData both load when they
		// see it.
		format = (ImageFormat2)(-1);
		this.picture = picture;
		this.baseName = baseName;
	}

	public ImageFormat2 GetFormat()
	{
		if (format == (ImageFormat2)(-1))
		{
			format = Load(picture.PictureStream, out data);
		}
		return format;
	}

	public byte[] GetData()
	{
		if (format == (ImageFormat2)(-1))
		{
			format = Load(picture.PictureStream, out data);
		}
		return data;
	}

	public string GetFileName()
	{
		return baseName + FormatHelper.GetExtension(GetFormat());
	}

	private static ImageFormat2 Load(Stream stream, out byte[] bytes)
	{
		bool ownsStream = false;
		ImageFormat2 detected;
		try
		{
			detected = ImageReaderBase.DetectFormat(stream, out var _);
			switch (detected)
			{
			case ImageFormat2.Jpeg:
			{
				// A null or false result keeps the original stream; otherwise the rotated stream
				// replaces it and this method owns it.
				ownsStream = ImageReaderBase.TryNormalizeOrientation(stream, out var rotated, Orientation3.RotateNoneFlipNone, false).GetValueOrDefault();
				if (ownsStream)
				{
					stream = rotated;
				}
				break;
			}
			case ImageFormat2.Wmf:
			{
				MemoryStream converted = new MemoryStream();
				// A failed conversion still replaces the stream with the new, possibly empty
				// MemoryStream, and the format becomes Unknown.
				detected = (WmfValidator.TryConvert(stream, ref converted, 6, 6, 72f) ? ImageFormat2.Png : ImageFormat2.Unknown);
				stream = converted;
				ownsStream = true;
				break;
			}
			case ImageFormat2.Emf:
			{
				MemoryStream converted = new MemoryStream();
				detected = (EmfValidator.TryConvert(stream, ref converted, 6, 6, 72f) ? ImageFormat2.Png : ImageFormat2.Unknown);
				stream = converted;
				ownsStream = true;
				break;
			}
			case ImageFormat2.Gif:
			case ImageFormat2.Png:
			case ImageFormat2.Svg:
				break;
			default:
				try
				{
					stream = ImageEncoder2.Instance.Convert(stream, ImageFormat2.Png);
					detected = ImageFormat2.Png;
					ownsStream = true;
				}
				catch when (detected == ImageFormat2.Unknown)
				{
					stream = null;
				}
				break;
			}
			if (stream != null)
			{
				// The memory buffer is reused only when its segment spans the whole array;
				// otherwise the bytes are copied.
				if (StreamExtensions3.TryGetBufferSegment(stream, out var segment) && segment.Offset == 0 && segment.Count == segment.Array.Length)
				{
					bytes = segment.Array;
				}
				else
				{
					bytes = StreamExtensions3.ToByteArray(stream);
				}
			}
			else
			{
				bytes = null;
			}
		}
		catch
		{
			bytes = null;
			detected = ImageFormat2.Unknown;
		}
		finally
		{
			// Only streams created here are disposed; the picture's own stream is left open.
			if (ownsStream)
			{
				stream?.Dispose();
			}
		}
		return detected;
	}

	/// <summary>
	/// Works on the data field directly, so GetData or GetFormat must have loaded it first. On
	/// failure, format and data stay unchanged.
	/// </summary>
	public bool TryConvertSvgToPng()
	{
		using (MemoryStream memoryStream = new MemoryStream())
		{
			BigEndianReader2.WriteAll(memoryStream, data);
			memoryStream.Position = 0L;
			Stream output = memoryStream;
			if (SvgRenderer.TryRasterize(SvgVersion.Svg11, memoryStream, ref output, 3, 6, 72f))
			{
				format = ImageFormat2.Png;
				MemoryStream png = (MemoryStream)output;
				// Trimming capacity to length makes GetBuffer return exactly the PNG bytes:
				// capacity 1024 with length 1000 becomes a 1000-byte array.
				if (png.Capacity != png.Length)
				{
					png.Capacity = Convert.ToInt32(png.Length);
				}
				data = png.GetBuffer();
				return true;
			}
			return false;
		}
	}
}
