/*
 * Carries the frame container and the target position and size for a backend's TryCrop; TryCount
 * comes from the base.
 */
#pragma warning disable 7035
#pragma warning disable 660

namespace GemBox.Drawing.Imaging.Options;

using GemBox.Drawing.Imaging.NativeBitmapFrames;

#region CropImageOptions

/// @exclude
internal class CropImageOptions : ImageOptionsBase
{
	#region Properties

	public IBitmapFrameContainer BitmapFrameContainer { get; set; }

	public int TargetX { get; set; }

	public int TargetY { get; set; }

	public int TargetWidth { get; set; }

	public int TargetHeight { get; set; }

	#endregion
}

#endregion
