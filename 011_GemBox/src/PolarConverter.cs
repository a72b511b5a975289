/// <summary>
/// Turns a coordinate set's x and y into a radius and an angle normalized to [0, 360), passing the
/// other two components through unchanged.
/// </summary>
internal sealed class PolarConverter {
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public PolarCoordinate ToPolar(in CoordinateSet coordinates)
	{
		float first = coordinates.arfr;
		float x = coordinates.arfs;
		float y = coordinates.arft;
		float radius = System.MathF.Sqrt(x * x + y * y);
		float angle = AngleConverter.biad(System.MathF.Atan2(y, x));
		// The C# remainder keeps the sign, so -90 stays -90 here and the loop then adds 360 to
		// give 270.
		angle %= 360f;
		while (angle < 0f)
		{
			angle += 360f;
		}
		return new PolarCoordinate(first, radius, angle, coordinates.arfu);
	}
}
