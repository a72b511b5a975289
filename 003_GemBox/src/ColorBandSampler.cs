/*
 * Spreads a palette over a number of items: each index picks a base color by cycling through the
 * palette, and how many times the palette has wrapped sets a shade between darker and lighter. The
 * constructor fixes the number of shade steps per color and the largest shade from the item count.
 * GetColor then derives the shade from the index and passes color and shade to ApplyShade, which
 * scales the RGB components.
 */
using System;

internal sealed class ColorBandSampler
{
	/// <summary>
	/// Base palette, cycled by index modulo its length; it must not be empty, because the
	/// constructor divides by its length.
	/// </summary>
	private readonly Brush3[] colors;

	/// <summary>
	/// Number of times the palette repeats within the item count. For example, count 12 with 3
	/// colors gives 4; a count below the palette length gives 0.
	/// </summary>
	private readonly int stepsPerColor;

	/// <summary>
	/// Largest shade magnitude, fixed once in the constructor from stepsPerColor.
	/// </summary>
	private readonly double maxShade;

	public ColorBandSampler(Brush3[] colors, int count)
	{
		this.colors = colors;
		stepsPerColor = count / colors.Length;
		maxShade = ComputeMaxShade(stepsPerColor);
	}

	public Brush3 GetColor(int index)
	{
		// The index modulo the palette length picks the color, and the index divided by the
		// palette length picks the shade step. With 3 colors, index 7 uses color 1 at step 2.
		return ApplyShade(colors[index % colors.Length], GetShade(index));
	}

	private double GetShade(int index)
	{
		// When there are fewer items than colors, no shading is applied.
		if (stepsPerColor == 0)
		{
			return 0.0;
		}
		// Maps the step linearly from -maxShade upward in equal increments of
		// 2*maxShade/stepsPerColor. With 4 steps and maxShade m, steps 0 to 3 give -m, -m/2, 0 and
		// m/2, so index 7 with 3 colors comes out unshaded.
		return -maxShade + 2.0 * maxShade * (index / colors.Length) / stepsPerColor;
	}

	private static double ComputeMaxShade(int steps)
	{
		// Grows with the step count and levels off as it rises, and is 0 for 0 steps. For 1 step
		// it is about 0.2546*atan(0.7), roughly 0.156.
		return 0.25464790894703254 * Math.Atan(0.7 * (double)steps);
	}

	private static Brush3 ApplyShade(Brush3 color, double shade)
	{
		// A negative shade darkens by scaling each component toward 0 by 1+shade, and a positive
		// shade lightens toward 1 by 1-shade. Both cases first convert the color with bors and
		// keep the result of borl() as the first constructor argument. A zero shade returns the
		// color unchanged and unconverted.
		if (shade < 0.0)
		{
			color = color.bors(BoundsState.szj, null);
			double factor = 1.0 + shade;
			return new Brush3(color.borl(), Darken(color[0], factor), Darken(color[1], factor), Darken(color[2], factor));
		}
		if (shade > 0.0)
		{
			color = color.bors(BoundsState.szj, null);
			double factor2 = 1.0 - shade;
			return new Brush3(color.borl(), Lighten(color[0], factor2), Lighten(color[1], factor2), Lighten(color[2], factor2));
		}
		return color;
	}

	private static double Darken(double component, double factor)
	{
		return component * factor;
	}

	private static double Lighten(double component, double factor)
	{
		// Moves the component toward 1. For example, component 0.6 with factor 0.75 gives
		// 1-(0.4*0.75) = 0.7.
		return 1.0 - (1.0 - component) * factor;
	}
}
