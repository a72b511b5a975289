/*
 * Encodes an image in the Netpbm PNM format. Encode validates its arguments, then ReadOptions
 * settles encoding, colour type and bit depth. Explicit options win; otherwise values come from a
 * catalog entry for the image's colour profile. ReadOptions must run first because GetMagicNumber,
 * WriteHeader and WritePixels all read those fields. The ASCII header is written next, then pixels
 * through either the plain or the binary writer.
 */
using System;
using System.IO;
using System.Threading;

internal sealed class PnmEncoder : ImageEncoderBase
{
	private ExecutionSettings metadata;

	private readonly ISettingsProvider options;

	private irc encoding;

	private ColorType colorType;

	private BitDepth bitDepth;

	public PnmEncoder(ExecutionSettings parentMetadata, ISettingsProvider options)
	{
		metadata = parentMetadata;
		this.options = options;
	}

	public void Encode<TPixel>(Image<TPixel> image, Stream stream, CancellationToken cancellationToken) where TPixel : unmanaged, IPixel<TPixel>
	{
		Guard.NotNull<Image<TPixel>>(image, ResourceStrings.GetString(-1865274991));
		Guard.NotNull<Stream>(stream, ResourceStrings.GetString(-1865257817));
		ReadOptions(image);
		byte magicNumber = GetMagicNumber();
		WriteHeader(stream, magicNumber, kf.ocw(image));
		WritePixels(stream, in image.cydk.cysu);
		stream.Flush();
	}

	private void ReadOptions<TPixel>(Image<TPixel> image) where TPixel : unmanaged, IPixel<TPixel>
	{
		metadata = DocumentExtensions.afwe(image);
		dh profile = image.__ndc5c831213cfbeb4980a78f4();
		CatalogItem catalogItem = ColorProfileReader.celb(profile);
		encoding = options.GetStyle() ?? catalogItem.aeas();
		colorType = options.GetLineStyle() ?? catalogItem.aeau();
		// Black and white always uses one bit per pixel, ignoring any requested depth.
		if (colorType != ColorType.BlackAndWhite)
		{
			bitDepth = options.GetFillStyle() ?? catalogItem.aeaw();
			return;
		}
		bitDepth = BitDepth.Bit;
	}

	/// <summary>
	/// Returns ASCII '1'–'6'. Plain encoding gives P1, P2 or P3 (bitmap, graymap, pixmap); any
	/// other encoding gives P4, P5 or P6.
	/// </summary>
	private byte GetMagicNumber()
	{
		if (colorType == ColorType.BlackAndWhite)
		{
			if (encoding == irc.Plain)
			{
				return 49;
			}
			return 52;
		}
		if (colorType == ColorType.Grayscale)
		{
			if (encoding == irc.Plain)
			{
				return 50;
			}
			return 53;
		}
		if (encoding == irc.Plain)
		{
			return 51;
		}
		return 54;
	}

	private void WriteHeader(Stream stream, byte magicNumber, Size2 size)
	{
		// Header bytes are 'P', the digit and a newline, then the two dimensions separated by a
		// space and a newline, then the maximum sample value (65535 for Short, else 255). The
		// maximum is left out for black and white. For 640 by 480 8-bit grayscale binary this is
		// "P5\n640 480\n255\n".
		Span<byte> span = stackalloc byte[128];
		int writtenBytes = 3;
		span[0] = 80;
		span[1] = magicNumber;
		span[2] = 10;
		System.Buffers.Text.Utf8Formatter.TryFormat(size.bvsf(), span.Slice(writtenBytes), out var bytesWritten, default(System.Buffers.StandardFormat));
		writtenBytes += bytesWritten;
		span[writtenBytes++] = 32;
		System.Buffers.Text.Utf8Formatter.TryFormat(size.bvsh(), span.Slice(writtenBytes), out bytesWritten, default(System.Buffers.StandardFormat));
		writtenBytes += bytesWritten;
		span[writtenBytes++] = 10;
		if (colorType != ColorType.BlackAndWhite)
		{
			System.Buffers.Text.Utf8Formatter.TryFormat((bitDepth == BitDepth.Short) ? 65535 : 255, span.Slice(writtenBytes), out bytesWritten, default(System.Buffers.StandardFormat));
			writtenBytes += bytesWritten;
			span[writtenBytes++] = 10;
		}
		StreamExtensions2.afvy(stream, span, 0, writtenBytes);
	}

	private void WritePixels<TPixel>(Stream outputStream, in Chunk<TPixel> pixels) where TPixel : unmanaged, IPixel<TPixel>
	{
		// Any encoding other than Plain uses the binary pixel writer.
		if (encoding == irc.Plain)
		{
			gfp.bibn(metadata, outputStream, in pixels, colorType, bitDepth);
			return;
		}
		beh.abcm(metadata, outputStream, in pixels, colorType, bitDepth);
	}
}
