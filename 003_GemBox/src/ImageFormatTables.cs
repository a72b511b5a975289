/*
 * Maps an ImageFormat to its file extension, codec and MIME type through three parallel arrays
 * indexed by the enum's integer value, so their entry order must follow the enum's numeric order
 * and a value past the end throws IndexOutOfRangeException. A fourth array maps a separate ordinal
 * to a format, and SupportsTransparency is a plain switch.
 */
using System;

internal static class ImageFormatTables
{
	private static readonly string[] Extensions = new string[]
	{
		String.Empty,						// Unknown
		StringTable.GetLabel(-535359546),	// Bmp
		StringTable.GetLabel(-535359503),	// Gif
		StringTable.GetLabel(-535359508),	// Icon
		StringTable.GetLabel(-535359513),	// Jpeg
		StringTable.GetLabel(-535359726),	// Png
		StringTable.GetLabel(-535359731),	// Tiff
		StringTable.GetLabel(-535359688),	// Wmp
		StringTable.GetLabel(-535359693),	// Jpeg2000
		StringTable.GetLabel(-535359698),	// Wmf
		StringTable.GetLabel(-535359655),	// Emf
		StringTable.GetLabel(-535792237),	// Svg
	};

	/// <summary>
	/// A null entry means no codec exists for that format, which TryGetPictureKind reports as
	/// false.
	/// </summary>
	private static readonly ImageCodec?[] Codecs = new ImageCodec?[]
	{
		null,					// Unknown
		ImageCodec.Bmp,			// Bmp
		ImageCodec.Gif,			// Gif
		ImageCodec.Ico,			// Ico
		ImageCodec.Jpeg,		// Jpeg
		ImageCodec.Png,			// Png
		ImageCodec.Tiff,		// Tiff
		null,					// Wmp
		null,					// Jpeg2000
		ImageCodec.Wmf,			// Wmf
		ImageCodec.Emf,			// Emf
		ImageCodec.Svg,			// Svg
	};

	private static readonly string[] MimeTypes = new string[]
	{
		StringTable.GetLabel(-535716383),	// Unknown
		StringTable.GetLabel(-535591608),	// Bmp
		StringTable.GetLabel(-535590709),	// Gif
		StringTable.GetLabel(-535359660),	// Icon
		StringTable.GetLabel(-535589410),	// Jpeg
		StringTable.GetLabel(-535588256),	// Png
		StringTable.GetLabel(-535585335),	// Tiff
		StringTable.GetLabel(-535359676),	// Wmp
		StringTable.GetLabel(-535359635),	// Jpeg2000
		StringTable.GetLabel(-535716390),	// Wmf
		StringTable.GetLabel(-535716404),	// Emf
		StringTable.GetLabel(-535793041),	// Svg
	};

	/// <summary>
	/// This order is unrelated to the enum: FromIndex(0) gives Bmp and FromIndex(7) gives Emf,
	/// while Unknown, Icon, Jpeg2000 and Wmf have no index.
	/// </summary>
	private static readonly ImageFormat[] IndexedFormats = new ImageFormat[]
	{
		ImageFormat.Bmp,
		ImageFormat.Gif,
		ImageFormat.Jpeg,
		ImageFormat.Png,
		ImageFormat.Tiff,
		ImageFormat.Wmp,
		ImageFormat.Svg,
		ImageFormat.Emf
	};

	public static string GetExtension(this ImageFormat format)
	{
		return Extensions[(int) format];
	}

	public static bool TryGetPictureKind(this ImageFormat format, out ImageCodec codec)
	{
		// A null entry becomes -1 so the check below returns false; Wmp and Jpeg2000 therefore
		// give false.
		codec = Codecs[(int) format] != null ? Codecs[(int) format].Value : (ImageCodec) (-1);
		return codec >= 0;
	}

	public static string GetMimeType(this ImageFormat format)
	{
		return MimeTypes[(int) format];
	}

	public static ImageFormat FromIndex(int index)
	{
		// Indexes outside 0..7 raise InvalidOperationException instead of an array index error.
		if (index >= IndexedFormats.Length || index < 0)
			throw new System.InvalidOperationException();
		return IndexedFormats[index];
	}

	public static bool SupportsTransparency(this ImageFormat format)
	{
		switch (format)
		{
			case ImageFormat.Bmp:
			case ImageFormat.Jpeg:
			case ImageFormat.Wmp:
			case ImageFormat.Jpeg2000:
				return false;
			case ImageFormat.Unknown:
			case ImageFormat.Gif:
			case ImageFormat.Icon:
			case ImageFormat.Png:
			case ImageFormat.Tiff:
			case ImageFormat.Wmf:
			case ImageFormat.Emf:
			case ImageFormat.Svg:
			// Unknown and any value not listed fall through to default and report true.
			default:
				return true;
		}
	}
}
