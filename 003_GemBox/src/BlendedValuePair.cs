/*
 * Builds a pattern brush from two colors and a boolean kernel. Each true cell gets color a and
 * each false cell gets color b. The result is two kernels with the chooser's dimensions: one holds
 * the ColorValue3 values and one holds their Vector4 forms. The copy constructor takes both
 * kernels from another pair, and Equals needs both kernels to match.
 */
using System;

internal sealed partial class BlendedValuePair : Brush
{
	internal BlendedValuePair(ColorValue3 a, ColorValue3 b, in ConvolutionKernel<bool> chooser)
	{
		System.Numerics.Vector4 vectorA = (System.Numerics.Vector4)a;
		System.Numerics.Vector4 vectorB = (System.Numerics.Vector4)b;
		this.values = new ConvolutionKernel<ColorValue3>(chooser.abjp, chooser.abjq);
		this.vectors = new ConvolutionKernel<System.Numerics.Vector4>(chooser.abjp, chooser.abjq);
		for (int i = 0; i < chooser.abjo.Length; i++)
		{
			if (chooser.abjo[i])
			{
				this.values.abjo[i] = a;
				this.vectors.abjo[i] = vectorA;
			}
			else
			{
				this.values.abjo[i] = b;
				this.vectors.abjo[i] = vectorB;
			}
		}
	}

	internal BlendedValuePair(BlendedValuePair onePattern)
	{
		this.values = onePattern.values;
		this.vectors = onePattern.vectors;
	}

	public override bool Equals(Brush other)
	{
		BlendedValuePair pair = other as BlendedValuePair;
		if (pair == null)
		{
			return false;
		}
		if (pair.values.Equals(this.values))
		{
			return pair.vectors.Equals(this.vectors);
		}
		return false;
	}
}
