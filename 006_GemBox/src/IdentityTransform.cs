/// <summary>
/// A no-op brush: Scale is 1 and Apply returns its input. ApplyTo passes this value by reference to
/// the frame's ApplyTransform.
/// </summary>
internal readonly struct IdentityTransform : IBrush
{
	public float Scale => 1.0f;

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public float Apply(float x) => x;

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public void ApplyTo<TPixel>(ImageFrame<TPixel> source)
		where TPixel : unmanaged, IPixel<TPixel> =>
		source.ApplyTransform(in this);
}
