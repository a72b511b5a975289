/*
 * Carries the input stream, its encoding format and the requested pixel format for TryDecode.
 */
#pragma warning disable 660
namespace GemBox.Drawing.Imaging.Options;

using System.IO;

#region DecodeImageOptions

/// @exclude
internal class DecodeImageOptions : ImageOptionsBase
{
	#region Properties

	public BitmapPixelFormat BitmapPixelFormat { get; set; }

	public BitmapEncodingFormat BitmapEncodingFormat { get; set; }

	public Stream InputStream { get; set; }

	#endregion
}

#endregion
