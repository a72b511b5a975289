/*
 * Carries the base container, the container to add at position X, Y, and the array pool for
 * TryMerge.
 */
#pragma warning disable 7035
#pragma warning disable 660

namespace GemBox.Drawing.Imaging.Options;

using System.Buffers;
using GemBox.Drawing.Imaging.NativeBitmapFrames;

#region MergeImageOptions

/// @exclude
internal class MergeImageOptions : ImageOptionsBase
{
	#region Properties

	public IBitmapFrameContainer BitmapFrameContainer { get; set; }

	public IBitmapFrameContainer BitmapFrameContainerToAdd { get; set; }

	public int X { get; set; }

	public int Y { get; set; }

	public ArrayPool<byte> ArrayPool { get; set; }

	#endregion
}

#endregion
