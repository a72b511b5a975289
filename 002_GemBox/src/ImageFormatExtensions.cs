/*
 * Maps a path's extension to an image format by upper-casing it with the invariant culture and
 * comparing it against resource strings, so the match ignores case. An extension that is missing
 * or matches none of them yields Unknown and false.
 */
using System;
using System.IO;

internal static class ImageFormatExtensions
{
	public static bool TryGetImageFormat(this string path, out ImageFormat3 format)
	{
		format = ImageFormat3.Unknown;
		string extension = Path.GetExtension(path);
		if (string.IsNullOrEmpty(extension))
		{
			return false;
		}
		string key = extension.ToUpperInvariant();
		ImageFormat3 result;
		if (key == ResourceStrings.ResolveString(1898285365))
		{
			result = ImageFormat3.Png;
		}
		else if (key == ResourceStrings.ResolveString(1898285352) || key == ResourceStrings.ResolveString(1898285347))
		{
			result = ImageFormat3.Jpeg;
		}
		else if (key == ResourceStrings.ResolveString(1898285399))
		{
			result = ImageFormat3.Gif;
		}
		else if (key == ResourceStrings.ResolveString(1898285386) || key == ResourceStrings.ResolveString(1898285437))
		{
			result = ImageFormat3.Tiff;
		}
		else
		{
			result = ImageFormat3.Unknown;
		}
		format = result;
		return format != ImageFormat3.Unknown;
	}
}
