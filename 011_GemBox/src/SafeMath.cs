using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

internal sealed class SafeMath
{
	internal static double SafeLogarithm(double value, double newBase)
	{
		// Negative inputs are clamped to zero before taking the logarithm.
		if (value < 0.0)
			value = 0.0;

		double result = Math.Log(value, newBase);

		// Math.Log yields infinity or NaN for a zero input, for bases such as 1 or non-positive
		// ones, and for NaN input. In those cases the clamped input is returned instead, so Log(0,
		// 10) gives 0 and a negative value also gives 0.
		if (double.IsInfinity(result) || double.IsNaN(result))
			return value;

		return result;
	}

	/// <summary>
	/// The parameters are in reverse order to Math.Pow: the second argument is the base.
	/// Exponentiate(2, 3) returns 9.
	/// </summary>
	public static double Exponentiate(double exponent, double value)
	{
		return Math.Pow(value, exponent);
	}
}
