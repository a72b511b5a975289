/*
 * A triangle filter kernel of radius 1: Evaluate(0.25) and Evaluate(-0.25) both give 0.75, and any
 * distance of 1 or more gives 0.
 */
using System;
using System.Runtime.CompilerServices;

internal readonly struct TriangleKernel: IBrush
{
	[SpecialName]
	public Single GetRadius()
	{
		return 1.0f;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public Single Evaluate(Single value)
	{
		if (value < 0f)
			value = -value;

		return value < 1f ? 1f - value : 0f;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void ApplyTo<TPixel>(ImageFrame<TPixel> frame) where TPixel : unmanaged, IPixel<TPixel>
	{
		frame.ApplyTransform(this);
	}
}
