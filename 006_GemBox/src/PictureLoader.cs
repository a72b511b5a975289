/*
 * Turns picture data from a stream or a path into Content plus a size. It picks a format and
 * substitutes built-in images when the source can't be read or identified. CreateContentWithSize
 * runs three stages in order: it obtains the bytes, detects the format, then reads the size. With
 * a known file extension most failures become exceptions; with an unknown one they become
 * placeholder images.
 */
using GemBox.Document;
using System;
using System.IO;
using System.Text.RegularExpressions;

/// <summary>
/// Utility class.
/// </summary>
internal static class PictureLoader
{
	internal static readonly MemoryStream ErrorImage = new MemoryStream(ResourceReader.ReadAllBytes(typeof(PictureLoader).Assembly, ResourceStrings.GetString(-1865333937)));
	internal static readonly MemoryStream FallbackImage = new MemoryStream(ResourceReader.ReadAllBytes(typeof(PictureLoader).Assembly, ResourceStrings.GetString(-1865333858)));
	/// <summary>
	/// Used when an anchored picture's real size can't be read.
	/// </summary>
	private static readonly Size UnknownPictureDefaultSize = new Size(216.03016662597656, 216.03016662597656);
	private static readonly Regex ValidPathRegex = new Regex(string.Concat(ResourceStrings.GetString(-1865222408), Regex.Escape(new string(Path.GetInvalidPathChars())), ResourceStrings.GetString(-1865222878)));

	public static Content CreateContent(Stream content, PictureFormat format)
	{
		return new Content(ContentTypeMapper.GetContentType(format), content);
	}

	public static Content CreateContent(string path, PictureFormat format)
	{
		if (String.IsNullOrEmpty(path))
			throw new ArgumentException(ResourceStrings.GetString(-1865333779), ResourceStrings.GetString(-1865333814));

		return new Content(ContentTypeMapper.GetContentType(format), path);
	}

	public static Tuple<Content, Size> CreateContentWithSize(Stream content, string source, bool mayUsePlaceholder, string basePath, bool anchored, bool hasKnownExtension, PictureFormat? pictureFormat)
	{
		MemoryStream stream;
		var format = PictureFormat.Jpeg;
		var size = new Size();
		var isFormatKnown = false;
		var isSizeKnown = false;

		if (content != null)
		{
			stream = DocumentPartCopier.ToMemoryStream(content);
		}
		else if (hasKnownExtension)
		{
			// With a known extension, a failed open propagates to the caller.
			stream = DocumentPartCopier.ToMemoryStream(ContentTypeMapper.OpenRead(source, basePath));
		}
		else
		{
			try
			{
				stream = DocumentPartCopier.ToMemoryStream(ContentTypeMapper.OpenRead(source, basePath));
			}
			catch
			{
				// The source could not be opened, so the shared error image is used as PNG.
				// Anchored pictures also get the default size, so size reading is skipped.
				stream = ErrorImage;
				format = PictureFormat.Png;
				isFormatKnown = true;

				if (anchored)
				{
					size = UnknownPictureDefaultSize;
					isSizeKnown = true;
				}
			}
		}

		// Format detection runs only when the caller gave none. If sniffing fails the bytes are
		// re-encoded to PNG, and a failed re-encode leaves the format unknown.
		if (!pictureFormat.HasValue && !isFormatKnown)
		{
			if (ContentTypeMapper.TryGetPictureFormat(stream, out format))
			{
				isFormatKnown = true;
			}
			else
			{
				try
				{
					stream = (MemoryStream)ImageEncoder2.Instance.Reencode(stream, ImageFormat2.Png);
					format = PictureFormat.Png;
					isFormatKnown = true;
				}
				catch
				{ }
			}
		}

		if (anchored && !isSizeKnown)
		{
			if (hasKnownExtension)
			{
				size = ContentTypeMapper.ReadSize(stream);
			}
			else
			{
				try
				{
					size = ContentTypeMapper.ReadSize(stream);
				}
				catch
				{
					// The size could not be read and the extension is unknown, so the fallback
					// image replaces the data as PNG.
					size = UnknownPictureDefaultSize;
					isFormatKnown = true;

					format = PictureFormat.Png;
					stream = FallbackImage;
				}
			}
		}

		// The format is still unknown: a known extension is an error, otherwise the fallback image
		// is used.
		if (!pictureFormat.HasValue && !isFormatKnown)
		{
			if (hasKnownExtension)
			{
				throw new NotSupportedException(ResourceStrings.GetString(-1865334209));
			}

			format = PictureFormat.Png;
			stream = FallbackImage;
		}

		// An explicit pictureFormat wins over the detected one. The size stays default(Size) when
		// the picture is not anchored.
		var contentFormat = ContentTypeMapper.GetContentType(pictureFormat.GetValueOrDefault(format));
		// With mayUsePlaceholder the source string is also stored on the Content.
		var ret = (!mayUsePlaceholder) ? new Content(contentFormat, stream) : new Content(contentFormat, stream, source);

		return Tuple.Create(ret, size);
	}
}
