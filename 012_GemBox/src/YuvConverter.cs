/*
 * Accumulate trims a pixel row and a float span to equal length, scales the floats when the mode's
 * scale isn't 1, and passes both to the kernel conversion, which writes into that row; disposal
 * frees the scratch and blend resources once.
 */
using System;

internal sealed class YuvConverter : ComputeKernelBase
{
	private sealed class YuvConverterTResource<T> : CodecBase<T>
		where T : unmanaged, IPixel<T>
	{

		public override void Accumulate(Span<float> yTop, int channelOffset, int row)
		{
			var argb = Buffer.Pixels.GetRow(row).Slice(channelOffset);

			// Both spans end at the shorter length, e.g. a 10-pixel slice and 8 floats both become
			// 8.
			if (argb.Length > yTop.Length)
				argb = argb.Slice(0, yTop.Length);
			else
				yTop = yTop.Slice(0, argb.Length);

			var config = GetConfig();

			if (GetMode().GetScale() == 1f)
			{
				Kernel.ConvertWithAlphaChannel(config, argb, argb, BlendColorResource.Memory.Span, yTop);
				return;
			}

			// Scaled values go into scratch memory, leaving the caller's yTop unchanged.
			var multipliedYTops = ArrayMemory.AsSpan().Slice(0, yTop.Length);

			for (int index = 0; index < yTop.Length; ++index)
				multipliedYTops[index] = yTop[index] * GetMode().GetScale();

			Kernel.ConvertWithAlphaChannel(config, argb, argb, BlendColorResource.Memory.Span, multipliedYTops);
		}

		protected override void Dispose3(bool disposeManagedResources)
		{
			// This guard makes repeated Dispose calls do nothing.
			if (IsDisposed)
				return;

			if (disposeManagedResources)
			{
				BlendColorResource.Dispose();
				ArrayMemory.Dispose();
			}

			IsDisposed = true;
		}

	}
}
