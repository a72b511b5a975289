/*
 * Converts angles between degrees and radians in single precision by scaling with pi/180, so 180
 * degrees gives pi.
 */
using System;
using System.Runtime.CompilerServices;

internal static class AngleConverter
{
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static float DegreesToRadians(float degAngle)
	{
		return degAngle * ((float)Math.PI / 180f);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static float RadiansToDegrees(float radAngle)
	{
		return radAngle / ((float)Math.PI / 180f);
	}
}
