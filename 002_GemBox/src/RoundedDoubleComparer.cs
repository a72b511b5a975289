/*
 * Treats doubles as equal when rounding them to the given number of digits gives the same value;
 * with 2 digits, 1.004 and 0.996 both become 1.00. GetHashCode hashes the rounded value, so it
 * stays consistent with Equals.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

internal class RoundedDoubleComparer : IEqualityComparer<double>
{
	public RoundedDoubleComparer(int digits)
	{
		this.digits = digits;
	}

	internal double Round(double value)
	{
		return Math.Round(value, this.digits);
	}

	public bool Equals(double x, double y)
	{
		return this.Round(x) == this.Round(y);
	}

	public int GetHashCode(double value)
	{
		return this.Round(value).GetHashCode();
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int digits;
}
