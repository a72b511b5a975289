/*
 * Supplies a piecewise cubic resampling weight: ApplyScale weighs a distance, the 2 returned below
 * marks where weights reach zero, and the generic method hands the kernel to a frame.
 */
using System.Runtime.CompilerServices;

internal readonly struct BicubicKernel : IPixelOperation
{
	[SpecialName]
	public float __n8c389ebbe519cc30ec2186fe()
	{
		return 2f;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public float ApplyScale(float x)
	{
		if (x < 0f)
		{
			x = -x;
		}

		// Example: 0.5 gives 0.5625 and 1.5 gives -0.0625.
		if (x <= 1f)
		{
			return (1.5f * x - 2.5f) * x * x + 1f;
		}
		else if (x < 2f)
		{
			return (((-0.5f * x) + 2.5f) * x - 4f) * x + 2f;
		}
		else
		{
			return 0f;
		}
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void __nfce1f3d0f9c91080d5c2c428<TPixel>(ImageFrame3<TPixel> frame)
		where TPixel : unmanaged, IPixel<TPixel>
	{
		frame.ApplyTransform<BicubicKernel>(in this);
	}
}
