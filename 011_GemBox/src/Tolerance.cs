using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

internal readonly struct Tolerance
{
	public Tolerance(double a)
	{
		this.positiveTolerance = a;
		this.negativeTolerance = -a;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public bool IsZero(double a)
	{
		// Both bounds are strict, so a value exactly at plus or minus the tolerance does not count
		// as zero; with 1E-08, 5E-09 is zero but 1E-08 is positive.
		return a > this.negativeTolerance && a < this.positiveTolerance;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public bool IsPositive(double a)
	{
		return a > this.positiveTolerance;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public bool IsNegative(double a)
	{
		return a < this.negativeTolerance;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public bool AreEqual(double a, double b)
	{
		return this.IsZero(a - b);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public bool IsGreater(double a, double b)
	{
		// The strict comparison means a must exceed b by more than the tolerance; differences
		// inside the tolerance count as equal.
		return a > b + this.positiveTolerance;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public bool IsLess(double a, double b)
	{
		return a < b - this.positiveTolerance;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public bool IsGreaterOrEqual(double a, double b)
	{
		return a >= b - this.positiveTolerance;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public bool IsLessOrEqual(double a, double b)
	{
		return b >= a - this.positiveTolerance;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public double CeilingWithTolerance(double a)
	{
		// IEEERemainder returns the signed distance to the nearest integer, so a value within
		// tolerance of a whole number is rounded to it instead of being pushed up; with the
		// default 1E-08, 2.000000001 gives 2, not 3, while 2.3 gives 3.
		double num = Math.IEEERemainder(a, 1.0);
		if (this.IsZero(num))
		{
			return Math.Round(a);
		}
		return Math.Ceiling(a);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public double FloorWithTolerance(double a)
	{
		// Same snapping as CeilingWithTolerance: with the default 1E-08, 2.999999999 gives 3
		// rather than 2.
		double num = Math.IEEERemainder(a, 1.0);
		if (this.IsZero(num))
		{
			return Math.Round(a);
		}
		return Math.Floor(a);
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly double positiveTolerance;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly double negativeTolerance;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static readonly Tolerance Default = new Tolerance(1E-08);
}
