/*
 * Carries the frame container, the RotateFlipType and the expected target width and height for
 * TryRotateFlip.
 */
#pragma warning disable 7035
#pragma warning disable 660

namespace GemBox.Drawing.Imaging.Options;

using GemBox.Drawing.Imaging.NativeBitmapFrames;

#region RotateFlipImageOptions

/// @exclude
internal class RotateFlipImageOptions : ImageOptionsBase
{
	#region Properties

	public IBitmapFrameContainer BitmapFrameContainer { get; set; }

	public RotateFlipType RotateFlipType { get; set; }

	public int TargetWidth { get; set; }

	public int TargetHeight { get; set; }

	#endregion
}

#endregion
