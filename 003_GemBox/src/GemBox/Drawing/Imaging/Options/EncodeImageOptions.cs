/*
 * Carries the frame containers to write, the encoding format, the pixel format and the output
 * stream for TryEncode.
 */
#pragma warning disable 660
namespace GemBox.Drawing.Imaging.Options;

using System.Collections.Generic;
using System.IO;
using GemBox.Drawing.Imaging.NativeBitmapFrames;

#region EncodeImageOptions

/// @exclude
internal class EncodeImageOptions : ImageOptionsBase
{
	#region Properties

	public BitmapPixelFormat BitmapPixelFormat { get; set; }

	public BitmapEncodingFormat BitmapEncodingFormat { get; set; }

	public ICollection<IBitmapFrameContainer> BitmapFrameContainers { get; set; }

	public Stream OutputStream { get; set; }

	#endregion
}

#endregion
