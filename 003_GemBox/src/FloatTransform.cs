/// <summary>
/// Converts between lightness and luminance in each direction.
/// </summary>
internal sealed class FloatTransform : CacheKey {

	public FloatTransform(Point3D point, TriangleVertices vertices) : base(point, vertices) {}


	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public override float ConvertFromPixels(float value) {

		return LightnessConversion.LuminanceToLightness(value);
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public override float ConvertToPixels(float value) {

		return LightnessConversion.LightnessToLuminance(value);
	}
}
