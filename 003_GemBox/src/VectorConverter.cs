/*
 * Converts a vector's X and Y to a length and an angle in degrees normalized to [0, 360), passing
 * Azimuth and Mode through unchanged. For example, X 0 and Y -1 give length 1 and angle 270.
 */
using System;
using System.Runtime.CompilerServices;

internal sealed class VectorConverter
{
	public VectorConverter()
	{
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public PolarCoordinates ToPolar(in LineDefaults b)
	{
		float azim_deg = b.Azimuth;
		float num = b.X;
		float num2 = b.Y;
		float zoom = MathF.Sqrt(num * num + num2 * num2);
		float num3 = AngleConverter.ConvertRadianToDegree(MathF.Atan2(num2, num));
		num3 %= 360f;
		while (num3 < 0f)
		{
			num3 += 360f;
		}
		return new PolarCoordinates(azim_deg, zoom, num3, b.Mode);
	}
}
