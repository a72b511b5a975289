/*
 * Copies channel data between source and target channel sets, using per-channel scale steps and an
 * in-place upsampler.
 */
using System;

internal sealed class ScaledPixelCopier<TPixel> : PixelCopierBase<TPixel>
	where TPixel : unmanaged, IPixel<TPixel>
{
	private ChannelBuffers channelBuffers;
	private ushort[] scaleSteps;

	public ScaledPixelCopier(ChannelData[] sourceChannels, ChannelData[] targetChannels, ushort[] scaleSteps)
	{
		this.channelBuffers = new ChannelBuffers(sourceChannels, targetChannels);
		this.scaleSteps = scaleSteps;
	}

	/// <summary>
	/// Expands two subsampled planes to full size in place. The walk runs from the last index back
	/// because each source index is at or before its target, so no source value is overwritten
	/// before it is read.
	/// </summary>
	private static void Upsample(int width, int height, int scaleX, int scaleY, Span<byte> first, Span<byte> second)
	{
		width += AlignmentMath.GetPadding(width, scaleX);
		height += AlignmentMath.GetPadding(height, scaleY);

		for (int y = height - 1; y >= 0; y--)
		{
			for (int x = width - 1; x >= 0; x--)
			{
				int target = y * width + x;
				int source = y / scaleY * (width / scaleX) + x / scaleX;
				first[target] = first[source];
				second[target] = second[source];
			}
		}
	}
}
