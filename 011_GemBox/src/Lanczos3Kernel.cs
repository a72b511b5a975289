using System.Runtime.CompilerServices;

internal readonly struct Lanczos3Kernel : Brush2 {

	public float Radius() => 3f;

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public float Weight(float x) {
		// The kernel is symmetric, so only the distance from the centre matters.
		if (x < 0f)
			x = -x;

		// The window factor reaches 0 at the radius; at x = 1.5 it is 1 - 2.25/9 = 0.75.
		if (x < 3f)
			return AlphaPremultiplier.Sinc(x) * (1f - x * x / 9f);

		return 0f;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void ApplyTo<TPixel>(ImageFrame<TPixel> frame) where TPixel : unmanaged, IPixel<TPixel> {
		frame.ApplyTransform<Lanczos3Kernel>(in this);
	}
}
