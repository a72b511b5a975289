/// <summary>
/// Writes one image frame in PNM form. Encode first resolves the data encoding, color type and
/// value width, preferring values set in the options and falling back to defaults from the image
/// metadata. From those it picks the magic digit, writes a text header of size and maximum value,
/// hands the pixels to the plain or binary writer, and flushes. The resolved settings live in
/// fields that each Encode overwrites, so ResolveOptions must run before the header and pixel steps
/// that read them.
/// </summary>
internal sealed class PnmEncoder : EncoderBase2 {
	private Configuration configuration;
	private readonly IGdiInfoProvider options;
	private DataEncoding encoding;
	private ImageColorType colorType;
	private ValueWidth valueWidth;

	public PnmEncoder(Configuration configuration, IGdiInfoProvider options) {
		this.configuration = configuration;
		this.options = options;
	}

	public void Encode<TPixel>(ImageFrame<TPixel> image, System.IO.Stream stream, System.Threading.CancellationToken cancellationToken) where TPixel : unmanaged, IPixel<TPixel> {
		Guard.NotNull<ImageFrame<TPixel>>(image, StringTable.GetLabel(-535590460));
		Guard.NotNull<System.IO.Stream>(stream, StringTable.GetLabel(-535606754));
		// Must come first: the magic digit, header and pixel writer all read the fields set here.
		ResolveOptions<TPixel>(image);
		byte magicNumber = GetMagicNumber();
		WriteHeader(stream, magicNumber, SizeExtensions.ToSize(image));
		WritePixels<TPixel>(stream, image.Content.Pixels);
		stream.Flush();
	}

	private void ResolveOptions<TPixel>(ImageFrame<TPixel> image) where TPixel : unmanaged, IPixel<TPixel> {
		// Replaces the configuration given to the constructor with the one taken from the image,
		// so that value is only used until the first Encode.
		configuration = CodecExtensions.GetContext((EncoderHost)image);
		ImageDefaults defaults = ColorDefaults.Get(image.GetMetadata());
		System.Nullable<DataEncoding> requestedEncoding = options.GetFontInfo();
		// A set option wins; an unset one falls back to the metadata default.
		encoding = requestedEncoding.HasValue ? requestedEncoding.GetValueOrDefault() : defaults.GetEncoding();
		System.Nullable<ImageColorType> requestedColorType = options.GetPenInfo();
		colorType = requestedColorType.HasValue ? requestedColorType.GetValueOrDefault() : defaults.GetColorType();
		// Black and white ignores any requested width and is forced to one bit per value below.
		if (colorType != ImageColorType.BlackAndWhite) {
			System.Nullable<ValueWidth> requestedWidth = options.GetBrushInfo();
			valueWidth = requestedWidth.HasValue ? requestedWidth.GetValueOrDefault() : defaults.GetValueWidth();
			return;
		}
		valueWidth = ValueWidth.Bit;
	}

	private byte GetMagicNumber() {
		byte magic;
		if (colorType == ImageColorType.BlackAndWhite) {
			if (encoding == DataEncoding.Plain) {
				// The magic bytes are ASCII digits: '1' to '3' for plain black-and-white,
				// grayscale and color, and '4' to '6' for the same three in binary.
				magic = 49;
			} else {
				magic = 52;
			}
		} else if (colorType == ImageColorType.Grayscale) {
			if (encoding == DataEncoding.Plain) {
				magic = 50;
			} else {
				magic = 53;
			}
		} else if (encoding == DataEncoding.Plain) {
			magic = 51;
		} else {
			magic = 54;
		}
		return magic;
	}

	private void WriteHeader(System.IO.Stream stream, byte magicNumber, Header size) {
		System.Span<byte> buffer = (System.Span<byte>)stackalloc byte[128];
		int length = 3;
		buffer[0] = 80;
		buffer[1] = magicNumber;
		// The header starts with 'P', the magic digit and a newline; width and height follow
		// separated by a space (32) and ended by a newline (10).
		buffer[2] = 10;
		int written;
		System.Buffers.Text.Utf8Formatter.TryFormat(size.GetX(), buffer.Slice(length), out written, default(System.Buffers.StandardFormat));
		length += written;
		buffer[length++] = 32;
		System.Buffers.Text.Utf8Formatter.TryFormat(size.GetY(), buffer.Slice(length), out written, default(System.Buffers.StandardFormat));
		length += written;
		buffer[length++] = 10;
		// Black-and-white images have no maximum-value line; for example a 640 by 480 binary
		// grayscale image with byte values gets "P5\n640 480\n255\n".
		if (colorType != ImageColorType.BlackAndWhite) {
			// Short width gives 65535 as the maximum sample value, any other width 255.
			System.Buffers.Text.Utf8Formatter.TryFormat(valueWidth == ValueWidth.Short ? 65535 : 255, buffer.Slice(length), out written, default(System.Buffers.StandardFormat));
			length += written;
			buffer[length++] = 10;
		}
		StreamHelper.Write(stream, buffer, 0, length);
	}

	private void WritePixels<TPixel>(System.IO.Stream stream, PixelImage<TPixel> pixels) where TPixel : unmanaged, IPixel<TPixel> {
		// Plain encoding goes to the text pixel writer, every other encoding to the binary writer,
		// with the same color type and width.
		if (encoding == DataEncoding.Plain) {
			ImageEncoder.Encode<TPixel>(configuration, stream, pixels, colorType, valueWidth);
			return;
		}
		BinaryPnmWriter.Write<TPixel>(configuration, stream, pixels, colorType, valueWidth);
	}
}
