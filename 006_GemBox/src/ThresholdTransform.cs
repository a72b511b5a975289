/*
 * Stateless brush mapping inputs in (-0.5, 0.5] to 1 and all others to 0, so -0.5 gives 0 and 0.5
 * gives 1; ApplyTo hands itself to ApplyTransform.
 */
using System.Runtime.CompilerServices;

internal readonly struct ThresholdTransform : IBrush
{
	public float GetLineSpacing()
	{
		return 0.5f;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public float ScaleValue(float input)
	{
		if (input > -0.5f && input <= 0.5f)
		{
			return 1f;
		}
		return 0f;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void ApplyTo<TPixel>(ImageFrame<TPixel> source) where TPixel : unmanaged, IPixel<TPixel>
	{
		source.ApplyTransform(in this);
	}
}
