/*
 * Defines an operation that transforms paired x and y value sequences in place and reports failure
 * as an exception. The base type only checks its inputs and throws that exception. Derived types
 * supply CalculateInPlace.
 */
using System;
using System.Diagnostics.CodeAnalysis;

internal abstract class VectorOperation
{
	/// <summary>
	/// A true result means failure, with error set to the exception to throw. False means the
	/// values were updated without error.
	/// </summary>
	internal abstract bool CalculateInPlace(Span<double> xw_values, Span<double> yw_values, [NotNullWhen(true)] out Exception? error);

	protected VectorOperation() { }

	internal void Apply(double[] xw_values, double[] yw_values)
	{
		if (xw_values is null)
			throw new ArgumentNullException(StringTable.bvwc(-1061110669));

		if (yw_values is null)
			throw new ArgumentNullException(StringTable.bvwc(-1061110714));

		// The arrays convert implicitly to spans, so the derived calculation writes straight into
		// the caller's arrays.
		if (this.CalculateInPlace(xw_values, yw_values, out var error))
			throw error;
	}

	public void ApplySpan(Span<double> xw_values, Span<double> yw_values)
	{
		if (this.CalculateInPlace(xw_values, yw_values, out var exception))
		{
			throw exception;
		}
	}
}
