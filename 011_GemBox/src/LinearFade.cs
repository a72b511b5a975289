/*
 * Brush with a constant strength of 1 whose weight falls off linearly with distance.
 */
using System.Runtime.CompilerServices;

internal readonly struct LinearFade : Brush2 {
	[SpecialName]
	public float Strength() => 1;
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public float ComputeWeight(float distance) {
		distance = distance < 0 ? -distance : distance;
		return distance < 1 ? 1 - distance : 0;
	}
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void ApplyTo<TPixel>(ImageFrame<TPixel> frame) where TPixel : unmanaged, IPixel<TPixel> => frame.ApplyTransform(this);
}
