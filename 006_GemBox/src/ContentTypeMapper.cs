internal static partial class ContentTypeMapper
{
	/// <summary>
	/// Wraps the escaped invalid-path characters between two resource strings.
	/// TryGetContentTypeFromPath uses it to strip those characters before the extension is read.
	/// </summary>
	private static readonly System.Text.RegularExpressions.Regex invalidPathCharsRegex = new System.Text.RegularExpressions.Regex(ResourceStrings.GetString(-1865222408) + System.Text.RegularExpressions.Regex.Escape(new string(System.IO.Path.GetInvalidPathChars())) + ResourceStrings.GetString(-1865222878));

	/// <summary>
	/// Holds seven format pairs. Any format not listed maps to Unknown.
	/// </summary>
	private static readonly System.Collections.Generic.Dictionary<GemBox.Document.PictureFormat, GemBox.Document.PictureContentType> formatToContentType = new System.Collections.Generic.Dictionary<GemBox.Document.PictureFormat, GemBox.Document.PictureContentType>
	{
		{
			GemBox.Document.PictureFormat.Jpeg,
			GemBox.Document.PictureContentType.Jpeg
		},
		{
			GemBox.Document.PictureFormat.Png,
			GemBox.Document.PictureContentType.Png
		},
		{
			GemBox.Document.PictureFormat.Tiff,
			GemBox.Document.PictureContentType.Tiff
		},
		{
			GemBox.Document.PictureFormat.Gif,
			GemBox.Document.PictureContentType.Gif
		},
		{
			GemBox.Document.PictureFormat.Svg,
			GemBox.Document.PictureContentType.Svg
		},
		{
			GemBox.Document.PictureFormat.Emf,
			GemBox.Document.PictureContentType.Emf
		},
		{
			GemBox.Document.PictureFormat.Wmf,
			GemBox.Document.PictureContentType.Wmf
		}
	};

	/// <summary>
	/// The reverse table is built from the forward one. ToDictionary throws during type
	/// initialisation if two formats share a content type, so the forward values must stay
	/// distinct.
	/// </summary>
	private static readonly System.Collections.Generic.Dictionary<GemBox.Document.PictureContentType, GemBox.Document.PictureFormat> contentTypeToFormat = System.Linq.Enumerable.ToDictionary(formatToContentType, (System.Collections.Generic.KeyValuePair<GemBox.Document.PictureFormat, GemBox.Document.PictureContentType> pair) => pair.Value, (System.Collections.Generic.KeyValuePair<GemBox.Document.PictureFormat, GemBox.Document.PictureContentType> pair) => pair.Key);

	public static GemBox.Document.PictureContentType ToContentType(this GemBox.Document.PictureFormat format)
	{
		// An unmapped format returns Unknown instead of throwing.
		if (!formatToContentType.TryGetValue(format, out var value))
		{
			return GemBox.Document.PictureContentType.Unknown;
		}
		return value;
	}

	public static string ToMimeType(this GemBox.Document.PictureFormat format)
	{
		// Goes through the content type, so an unmapped format gets whatever string the
		// content-type overload returns for Unknown.
		return format.ToContentType().ToMimeType();
	}

	public static GemBox.Document.PictureFormat ToPictureFormat(this GemBox.Document.PictureContentType contentType)
	{
		// Unmapped content types, Unknown among them, fall back to Png. As a result, converting an
		// unmapped format to a content type and back yields Png.
		if (!contentTypeToFormat.TryGetValue(contentType, out var value))
		{
			return GemBox.Document.PictureFormat.Png;
		}
		return value;
	}

	public static bool IsDefined(this GemBox.Document.PictureContentType contentType)
	{
		return dyx.atrv(contentType);
	}

	public static string ToMimeType(this GemBox.Document.PictureContentType contentType)
	{
		return dyx.atru(contentType);
	}

	public static string ToDescription(this GemBox.Document.PictureContentType contentType)
	{
		return dyx.atrw(contentType);
	}

	public static GemBox.Document.Size GetImageSize(this GemBox.Document.Content content)
	{
		return content.cjqz().GetImageSize();
	}

	public static GemBox.Document.Size GetImageSize(this System.IO.MemoryStream stream)
	{
		double resolution;
		// The decoded resolution is discarded, and only the pixel size is returned.
		SizeD size = DecodeWriter.cgiq(stream, out resolution);
		return new GemBox.Document.Size(size.anzz(), size.aoab());
	}

	public static string ToAbsolutePath(this string path, string baseDirectory)
	{
		System.Uri result;
		System.Uri baseUri;
		// A path that already parses as an absolute URI skips all of this and is returned
		// unchanged.
		if (!System.Uri.TryCreate(path, System.UriKind.Absolute, out result))
		{
			// A null base directory falls back to the current directory.
			string directory = baseDirectory ?? System.IO.Directory.GetCurrentDirectory();
			baseDirectory = directory;
			if (!string.IsNullOrEmpty(directory))
			{
				string current = baseDirectory;
				char directorySeparatorChar = System.IO.Path.DirectorySeparatorChar;
				// A trailing separator is needed because relative URI resolution replaces the
				// base's last segment. For example, "/home/u/docs" with "img/a.png" resolves to
				// "/home/u/img/a.png", while "/home/u/docs/" gives "/home/u/docs/img/a.png".
				if (!current.EndsWith(directorySeparatorChar.ToString(), System.StringComparison.Ordinal))
				{
					string currentAlt = baseDirectory;
					directorySeparatorChar = System.IO.Path.AltDirectorySeparatorChar;
					if (!currentAlt.EndsWith(directorySeparatorChar.ToString(), System.StringComparison.Ordinal))
					{
						string withSeparator = baseDirectory;
						directorySeparatorChar = System.IO.Path.DirectorySeparatorChar;
						baseDirectory = withSeparator + directorySeparatorChar;
					}
				}
				if (System.Uri.TryCreate(baseDirectory, System.UriKind.Absolute, out baseUri) && System.Uri.TryCreate(baseUri, path, out result))
				{
					// A file URI yields a local path. Any other scheme, such as an http base,
					// yields the URI text.
					if (!result.IsFile)
					{
						return result.ToString();
					}
					return result.LocalPath;
				}
			}
		}
		// If the base or the combined URI cannot be built, the original path comes back as given.
		return path;
	}

	public static bool TryGetFormat(this System.IO.Stream stream, out GemBox.Document.PictureFormat format)
	{
		// The stream is rewound to 0 for detection and then put back at its old position, so the
		// stream must be seekable.
		long position = stream.Position;
		stream.Position = 0L;
		// The format starts as -1, outside the enum. If amlb fails, cmiz is never called and -1
		// remains.
		format = (GemBox.Document.PictureFormat)(-1);
		bool result = FormatHelper.amlb(ImageReaderBase.DetectFormat(stream, out var formatName), out var metadata) && GemBox.Document.Picture.cmiz(metadata, out format);
		stream.Position = position;
		return result;
	}

	public static bool TryGetContentTypeFromPath(this string path, out GemBox.Document.PictureContentType contentType)
	{
		if (path == null)
		{
			path = string.Empty;
		}
		// A query string is cut only when '?' is not the first character. For example,
		// "img/a.png?v=2" becomes "img/a.png".
		int queryIndex = path.IndexOf('?');
		if (queryIndex > 0)
		{
			path = path.Remove(queryIndex);
		}
		path = invalidPathCharsRegex.Replace(path, string.Empty);
		// Path.GetExtension returns the extension with its dot, such as ".png", or an empty string
		// when there is none.
		contentType = GetContentTypeFromExtension(System.IO.Path.GetExtension(path));
		return contentType != GemBox.Document.PictureContentType.Unknown;
	}
}
