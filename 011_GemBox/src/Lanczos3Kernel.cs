/*
 * Lanczos resampling kernel with radius 3. The weight is sinc(x)·sinc(x/3) inside the radius and 0
 * outside it, and ApplyTo passes the kernel itself to the frame's transform.
 */
using System.Runtime.CompilerServices;

internal readonly struct Lanczos3Kernel : Brush2 {

	public float Radius() => 3f;

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public float Weight(float x) {
		// The kernel is symmetric, so a negative distance uses its magnitude.
		if (x < 0f)
			x = -x;

		// The window factor sinc(x / 3) reaches 0 at the radius.
		if (x < 3f)
			return AlphaPremultiplier.Sinc(x) * AlphaPremultiplier.Sinc(x / 3f);

		return 0f;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void ApplyTo<TPixel>(ImageFrame<TPixel> frame) where TPixel : unmanaged, IPixel<TPixel> {
		frame.ApplyTransform<Lanczos3Kernel>(in this);
	}
}
