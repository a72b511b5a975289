/*
 * Converts a BrushPresets transform to a PolarPoint. ScaleX and Translation pass through, while
 * SkewY and SkewX give a magnitude and an angle in degrees.
 */
#nullable enable

#region Using Directives

using System;
using System.Runtime.CompilerServices;

#endregion

internal sealed class PolarConverter4
{
	public PolarConverter4()
	{}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public PolarPoint ToPolar(in BrushPresets value)
	{
		float sclaeX = value.ScaleX, skewY = value.SkewY, skewX = value.SkewX, rotationAngle;

		float scale = MathF.Sqrt(skewY * skewY + skewX * skewX);

		rotationAngle = AngleConverter.ToDegrees(MathF.Atan2(skewX, skewY));
		rotationAngle %= 360.0F;

		// Keeps the angle within [0, 360). SkewX -1 with SkewY 0 gives Atan2 of -90 degrees, which
		// becomes 270.
		while (rotationAngle < 0.0F)
		{
			rotationAngle += 360.0F;
		}

		return new PolarPoint(
			sclaeX,
			scale,
			rotationAngle,
			value.Translation);
	}
}
