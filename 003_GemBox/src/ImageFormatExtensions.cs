/*
 * Maps a file name's extension, ignoring case, to one of four image formats, and reports success
 * only when one of them matched.
 */
using System;
using System.IO;

static class ImageFormatExtensions
{
	#region Static members

	#region Extension methods

	public static bool TryGetImageFormat(this string fileName, out ImageFormat format)
	{
		format = ImageFormat.Unknown;

		string extension = Path.GetExtension(fileName);

		// A name with no extension, such as "report", or a null name leaves the format Unknown and
		// returns false.
		if (string.IsNullOrEmpty(extension))
			return false;

		// Upper-casing with the invariant culture makes the comparison case-insensitive whatever
		// the current culture is.
		string upperExtension = extension.ToUpperInvariant();

		if (upperExtension == StringTable.GetLabel(-535757977))
			format = ImageFormat.Png;
		else if (upperExtension == StringTable.GetLabel(-535758190) || upperExtension == StringTable.GetLabel(-535758195))
			format = ImageFormat.Jpeg;
		else if (upperExtension == StringTable.GetLabel(-535758151))
			format = ImageFormat.Gif;
		else if (upperExtension == StringTable.GetLabel(-535758156) || upperExtension == StringTable.GetLabel(-535758161))
			format = ImageFormat.Tiff;

		return format != ImageFormat.Unknown;
	}
	#endregion

	#endregion
}
