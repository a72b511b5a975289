/*
 * Converts between HSL colors and the float RGB type RenderModePresets. Hue is in degrees, and
 * saturation and lightness are fractions. ToRgb spreads the hue over three channels through
 * HueToChannel, and ToHsl finds the hue sector from whichever channel holds the maximum.
 */
using System;
using System.Runtime.CompilerServices;

internal sealed class ColorConverter2
{
#region Methods

	/// <summary>
	/// Converts HSL color to RGB.
	/// </summary>
	/// <param name="hsl">HSL color.</param>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public RenderModePresets ToRgb(in HslColor hsl)
	{
		var h = hsl.H / 360f; // Hue.
		var s = hsl.S; // Saturation.
		var l = hsl.L; // Lightness.

		var r1 = 0f;
		var g1 = 0f;
		var b1 = 0f;

		// Lightness within ColorTolerance.Epsilon of zero yields black, and near-zero saturation
		// yields a gray with every channel equal to l.
		if (MathF.Abs(l) > ColorTolerance.Epsilon) {

			if (MathF.Abs(s) < ColorTolerance.Epsilon)
				r1 = g1 = b1 = l;
			else {
				var q = l < 0.5f ? l * (1f + s) : l + s - l * s;
				var p = 2f * l - q;
				// Example: H 0, S 1, L 0.5 gives q 1 and p 0. Red uses 1/3 and gets q, green uses
				// 0 and gets 0, and blue's -1/3 wraps to 2/3 and gets p, so the result is pure
				// red.
				r1 = HueToChannel(p, q, h + 0.3333333f);
				g1 = HueToChannel(p, q, h);
				b1 = HueToChannel(p, q, h - 0.3333333f);
			}
		}

		return new RenderModePresets(r1, g1, b1);
	}

	/// <summary>
	/// Converts RGB color to HSL.
	/// </summary>
	/// <param name="rgb">RGB color.</param>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public HslColor ToHsl(in RenderModePresets rgb)
	{
		float h, s, l;

		var r = rgb.R;
		var g = rgb.G;
		var b = rgb.B;

		// l holds the maximum channel here, while the lightness is l1, the midpoint of maximum and
		// minimum.
		l = MathF.Max(r, MathF.Max(g, b));
		var min = MathF.Min(r, MathF.Min(g, b));
		var delta = l - min;

		h = 0;
		s = 0;

		var l1 = (l + min) / 2;

		if (MathF.Abs(delta) < ColorTolerance.Epsilon)
			return new HslColor(0, s, l1);

		// The first channel matching the maximum wins, checked in red, green, blue order. For
		// example, (0, 0, 1) gives 4 * 60 = 240 degrees.
		if (MathF.Abs(r - l) < ColorTolerance.Epsilon)
			h = (g - b) / delta;
		else if (MathF.Abs(g - l) < ColorTolerance.Epsilon)
			h = 2.0f + (b - r) / delta;
		else if (MathF.Abs(b - l) < ColorTolerance.Epsilon)
			h = 4.0f + (r - g) / delta;

		h *= 60f;
		if (h < 0f)
			h += 360f;

		if (l1 <= 0.5f)
			s = delta / (l + min);
		else
			s = delta / (2 - l - min);

		return new HslColor(h, s, l1);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static float HueToChannel(float min, float max, float delta)
	{
		delta = WrapHue(delta);

		if (delta < 1 / 6f)
			return min + (max - min) * 6 * delta;
		else if (delta < 0.5)
			return max;
		else if (delta < 2 / 3f)
			return min + (max - min) * (2 / 3f - delta) * 6;

		return min;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static float WrapHue(float val)
	{
		if (val < 0.0)
			val++;
		else if (val > 1.0)
			val--;

		return val;
	}

#endregion
}
