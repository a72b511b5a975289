/*
 * PNG codec that opens and validates decoders, creates writers, rescales an image into a new PNG
 * stream, and resamples a held bitmap to a smaller size. Open checks the format with
 * ImageDecoder3.DetectFormat, and TryOpen uses the request's reported format. Both require a valid
 * PNG header before returning a decoder.
 */
using System;
using System.Buffers;
using System.IO;
using System.Runtime.CompilerServices;

internal sealed class PngImageCodec : ImageCodecBase
{
	public PngImageCodec()
	{
	}
	[System.Runtime.CompilerServices.SpecialName]
	public override String __nfb008d21d8277253dadf6006()
	{
		return ResourceStrings.ResolveString(1898296449);
	}
	[System.Runtime.CompilerServices.SpecialName]
	public override String FileExtension()
	{
		return ResourceStrings.ResolveString(1898296502);
	}
	
	/// <summary>
	/// Throws NotSupportedException both when the detected format is not PNG and when the header
	/// check fails.
	/// </summary>
	public override ImageDecoder3 Open(Stream stream)
	{
		if (ImageDecoder3.DetectFormat(stream, out var _) == ImageFormat3.Png)
		{
			PngDecoder decoder = new PngDecoder(stream);
			if (decoder.IsHeaderValid())
			{
				return decoder;
			}
		}
		throw new NotSupportedException();
	}
	
	public override Boolean IsSupported(ImageFormat3 encoding)
	{
		if (encoding == ImageFormat3.Png)
		{
			return true;
		}
		return false;
	}
	
	public override StreamSourceBase CreateDecoder(EncodeJob image)
	{
		if (image.aqco() == ImageFormat3.Png)
		{
			return new PngImageWriter(image.aqcm());
		}
		throw new NotSupportedException();
	}
	
	/// <summary>
	/// Decodes the first frame as Bgra32. When vkv reports a scale, the pixels are resampled into a
	/// pooled buffer of stride times scaled height; otherwise the decoded block is wrapped without
	/// a pool. The result is written as a new in-memory PNG with three channels, carrying the
	/// source's raw data only for RGB sources.
	/// </summary>
	public override Stream ScaleImage(Stream stream, Double dpiX, Double dpiY, Double dpi)
	{
		using (ImageDecoder3 decoder = this.Open(stream))
		{
			RasterImageFrame frame = decoder.GetFrames().aqjx(0);
			Int32 width = frame.__nc4b9d14dbab6598351e501c1();
			Int32 height = frame.GetPixelHeight();
			ArrayPool<Byte> pool = ArrayPool<Byte>.Shared;
			// Starts as the input stream, so if the callback never runs, the input itself is
			// returned.
			Stream output = stream;
			frame.ReadPixels(block =>
			{
				PixelBuffer<Byte> buffer = null;
				try
				{
					Int32 scaledWidth;
					Int32 scaledHeight;
					Double scale;
					if (ImageCodecBase.vkv(width, height, dpiX, dpiY, dpi, out scaledWidth, out scaledHeight, out scale))
					{
						buffer = BufferFactory<Byte>.affh(PixelFormatExtensions.ComputeStride(PixelFormat3.Bgra32, scaledWidth) * scaledHeight, pool, false);
						PixelConverter3.ojj(4, block.Array, block.Offset, width, height, buffer.bqvr.Array, 0, scaledWidth, scaledHeight);
					}
					else
					{
						buffer = BufferFactory<Byte>.affh(block, (ArrayPool<Byte>)null, false);
					}
					// Capacity assumes four bytes per pixel at the scaled size.
					output = new MemoryStream(scaledWidth * scaledHeight * 4);
					PngImageWriter writer = new PngImageWriter(output);
					writer.SetChannelCount(3);
					using (writer)
					{
						writer.Process(RasterImageFrame.Create(scaledWidth, scaledHeight, PixelFormat3.Bgra32, buffer, null, PixelFormatExtensions.GetColorSpace(frame.GetPixelFormat()) == ColorSpaceKind2.Rgb ? frame.GetRawData() : null, dpi, dpi, null), null, PixelFormat3.Default, null, null);
					}
				}
				finally
				{
					if (buffer != null)
					{
						buffer.Dispose();
					}
				}
			}, PixelFormat3.Bgra32, null, default(DecodeOptions), pool);
			// Both streams are rewound so the caller reads the result from the start.
			stream.Position = 0L;
			output.Position = 0L;
			return output;
		}
	}
	
	/// <summary>
	/// Fails, leaving b null, when bfdr() is zero, when the reported format is not PNG, or when the
	/// header is invalid.
	/// </summary>
	public override Boolean TryOpen(DecodeRequest image, out ImageDecoder3 b)
	{
		b = null;
		if (image.bfdr() == 0)
		{
			return false;
		}
		if (image.aarw() != ImageFormat3.Png)
		{
			return false;
		}
		PngDecoder decoder = new PngDecoder(image.aary());
		if (!decoder.IsHeaderValid())
		{
			return false;
		}
		b = decoder;
		return true;
	}
	
	/// <summary>
	/// Same first two checks as TryOpen; after them vkw does the work and the result is true.
	/// </summary>
	public override Boolean TryReadFrame(EncodeJob colorSpace)
	{
		if (colorSpace.bfdr() == 0)
		{
			return false;
		}
		if (colorSpace.aqco() != ImageFormat3.Png)
		{
			return false;
		}
		vkw(colorSpace);
		return true;
	}
	
	/// <summary>
	/// Returns false when bfdr() is zero, when either target dimension exceeds the source's, or
	/// when the frame cannot be turned into a BitmapFrameWriter. Example: a 100x80 source accepts
	/// 50x40 but rejects 120x40.
	/// </summary>
	public override Boolean TryFillBitmap(CellReference maskFormat)
	{
		if (maskFormat.bfdr() == 0)
		{
			return false;
		}
		RasterImageFrame source = maskFormat.GetSource().Frame();
		Int32 num = source.__nc4b9d14dbab6598351e501c1();
		Int32 num2 = source.GetPixelHeight();
		if (maskFormat.GetColumn() > num || maskFormat.GetRow() > num2)
		{
			return false;
		}
		BitmapFrameWriter frame = default(BitmapFrameWriter);
		if (!maskFormat.GetSource().TryGetFrame<BitmapFrameWriter>(out frame))
		{
			return false;
		}
		// Pixels are resampled into the new buffer before the old array goes back to the frame's
		// pool, because the converter reads from that array. The frame's width, height and buffer
		// are replaced afterwards.
		MemoryBuffer<Byte> buffer = BufferFactory<Byte>.affh(PixelFormatExtensions.ComputeStride(frame.aipn().aipz(), maskFormat.GetColumn()) * maskFormat.GetRow(), frame.GetBufferPool(), false);
		ArraySegment<Byte> arraySegment = frame.aipn().aipx();
		PixelConverter3.ojj(PixelFormatExtensions.GetBitsPerPixel(frame.aipn().aipz()) / 8, arraySegment.Array, arraySegment.Offset, num, num2, buffer.bqvr.Array, 0, maskFormat.GetColumn(), maskFormat.GetRow());
		frame.GetBufferPool().Return(frame.aipn().aipx().Array, false);
		frame.aipn().aipu(maskFormat.GetColumn());
		frame.aipn().aipw(maskFormat.GetRow());
		frame.aipn().aipy(buffer.bqvr);
		return true;
	}
}
