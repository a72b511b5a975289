/*
 * Converts between CMYK and RGB with the subtractive formula rgb = (1 - cmy) * (1 - k), computing
 * the three channels at once with Vector3 math.
 */
using System;
using System.Numerics;
using System.Runtime.CompilerServices;

internal sealed class CmykConverter
{
	public CmykConverter()
	{
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public RenderModePresets CmykToRgb(in dvb cmykColor)
	{
		return new RenderModePresets(
			(Vector3.One -
			 new Vector3(cmykColor.amyw, cmykColor.amyx, cmykColor.amyy)) *
			(Vector3.One - new Vector3(cmykColor.amyz)));
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public dvb RgbToCmyk(in RenderModePresets rgbColor)
	{
		Vector3 cmyColor = Vector3.One - rgbColor.vji();
		var k = new Vector3(Math.Min(cmyColor.X, Math.Min(cmyColor.Y, cmyColor.Z)));

		// Near black makes 1 - k close to zero, so black returns (0,0,0,1) instead of dividing.
		// Otherwise rgb (0.2,0.4,0.6) gives k 0.4 and cmy (0.4,0.2,0)/0.6.
		if (Math.Abs(k.X - 1) < ColorTolerance.baax)
			return new dvb(0, 0, 0, 1);

		cmyColor = (cmyColor - k) / (Vector3.One - k);
		return new dvb(cmyColor.X, cmyColor.Y, cmyColor.Z, k.X);
	}
}
