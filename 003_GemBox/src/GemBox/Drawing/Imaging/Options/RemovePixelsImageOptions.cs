/*
 * Carries the frame container and the list of points to remove for TryRemovePixels.
 */
#pragma warning disable 7035
#pragma warning disable 660

namespace GemBox.Drawing.Imaging.Options;

using System.Collections.Generic;
using GemBox.Drawing.Imaging.NativeBitmapFrames;

#region RemovePixelsImageOptions

/// @exclude
internal class RemovePixelsImageOptions : ImageOptionsBase
{
	#region Properties

	public IBitmapFrameContainer BitmapFrameContainer { get; set; }

	public IList<Point> Points { get; set; }

	#endregion
}

#endregion
