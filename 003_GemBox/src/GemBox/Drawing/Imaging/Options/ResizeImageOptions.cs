/*
 * Carries the frame container and the target width and height for TryResize.
 */
#pragma warning disable 7035
#pragma warning disable 660

namespace GemBox.Drawing.Imaging.Options;

using GemBox.Drawing.Imaging.NativeBitmapFrames;

#region ResizeImageOptions

/// @exclude
internal class ResizeImageOptions : ImageOptionsBase
{
	#region Properties

	public IBitmapFrameContainer BitmapFrameContainer { get; set; }

	public int TargetHeight { get; set; }

	public int TargetWidth { get; set; }

	#endregion
}

#endregion
