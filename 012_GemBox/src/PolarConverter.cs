/*
 * Converts a polar colour to rectangular form: the angle goes through AngleConverter.pmb, then
 * radius·cos and radius·sin become the middle components, with the first and last passed through.
 */
using System;
using System.Runtime.CompilerServices;

#region PolarConverter

internal sealed class PolarConverter
{
	#region Methods

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public ColorPresets ConvertPolarToPoint(in PolarCoordinates polar)
	{
		float first = polar.ajuf;
		float radius = polar.ajug;
		float angle = AngleConverter.pmb(polar.ajuh);
		float x = radius * MathF.Cos(angle);
		float y = radius * MathF.Sin(angle);
		return new ColorPresets(first, x, y, polar.ajui);
	}

	#endregion
}

#endregion
