/*
 * Returns e raised to the given power through Math.Pow.
 */
using System;

internal sealed class ExponentialFunction : MathFunctionBase
{
	public override double Evaluate(double value)
	{
		return Math.Pow(2.718281828459045, value);
	}
}
