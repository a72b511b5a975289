/*
 * Returns the cosine of its input by passing the value, in radians, straight to Math.Cos.
 */
using System;

internal sealed class CosineOperator : MathFunctionBase
{
	public override double Compute(double value)
	{
		return Math.Cos(value);
	}
}
