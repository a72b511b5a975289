/*
 * Computes the internal rate of return for irregularly dated cash flows. Each flow is discounted
 * by 1+rate raised to minus its days after the earliest date divided by 365, and the solver looks
 * for the rate that makes the sum zero. Xirr checks the inputs, tries Newton's method, and on any
 * exception retries with bisection over a bracket widened around the guess. Solve turns an
 * infinite or NaN result into a Number calculation error, and both solvers give up after 100
 * iterations.
 */
using System;
using System.Collections.Generic;

using GemBox.Spreadsheet.CalculationEngine;

internal static class XirrCalculator {

	private static DateTime GetEarliestDate(IEnumerable<CashFlow> flows) {
		// An empty sequence returns DateTime.MaxValue. Xirr's count checks stop that from reaching
		// the solvers.
		var earliest = DateTime.MaxValue;

		foreach (var flow in flows) {
			if (flow.Date < earliest) {
				earliest = flow.Date;
			}
		}

		return earliest;
	}

	private static double Solve(IEnumerable<CashFlow> flows, Func<IEnumerable<CashFlow>, double, double> solver, double guess) {
		double d = solver(flows, guess);

		if (double.IsInfinity(d)) {
			throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, StringTable.GetLabel(-535533275));
		}
		if (double.IsNaN(d)) {
			throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, StringTable.GetLabel(-535533233));
		}

		return d;
	}

	/// <summary>
	/// Newton step: the new rate is rate minus NetPresentValue divided by DiscountedSum, its
	/// derivative. For example, rate 0.1 with NPV 5 and derivative -50 gives 0.1 - 5/(-50) = 0.2. A
	/// derivative that is effectively zero throws.
	/// </summary>
	private static double SolveNewton(IEnumerable<CashFlow> flows, double guess) {
		double rate = guess;
		var iterations = 0;
		DateTime start = GetEarliestDate(flows);

		do
		{
			var divisor = XirrCalculator.DiscountedSum(flows, rate, start);
			if (Math.Abs(divisor) < double.Epsilon) {
				throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, StringTable.GetLabel(-535533203));
			}

			var value = XirrCalculator.NetPresentValue(flows, rate, start);
			double newRate = rate - value / divisor;
			double change = Math.Abs(newRate - rate);
			rate = newRate;
			// Stops once a step moves the rate by at most 1e-6. A NaN change also stops the loop,
			// because the comparison is then false.
			if (!(change > 0.000001)) {
				break;
			}
			iterations++;
		} while (iterations < 100);
		// A break always happens before the counter is incremented, so it leaves the counter below
		// 100. A count of exactly 100 therefore means the method did not converge.
		if (iterations == 100) {
			throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, StringTable.GetLabel(-535534505));
		}

		return rate;
	}

	private static double SolveBisection(IEnumerable<CashFlow> flows, double guess) {
		DateTime start = XirrCalculator.GetEarliestDate(flows);
		var bracket = XirrCalculator.RootBracket.Find(flows, start, guess);
		// A zero-width bracket is how Find reports that it found no sign change.
		if (Math.Abs(bracket.Low - bracket.High) < double.Epsilon) {
			throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, StringTable.GetLabel(-535533426));
		}
		double low = bracket.Low;
		double high = bracket.High;
		var iterations = 0;

		double mid;
		do
		{
			var lowValue = XirrCalculator.NetPresentValue(flows, low, start);
			var highValue = XirrCalculator.NetPresentValue(flows, high, start);
			if (Math.Abs(lowValue) < double.Epsilon && Math.Abs(highValue) < double.Epsilon) {
				throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, StringTable.GetLabel(-535533203));
			}
			// When both ends have the same sign, no root is known to lie between them.
			if (lowValue * highValue > 0) {
				throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, StringTable.GetLabel(-535533345));
			}

			mid = (low + high) / 2;
			var midValue = XirrCalculator.NetPresentValue(flows, mid, start);
			// Keeps the half whose ends have opposite signs. A sign change between low and mid
			// moves high down; otherwise low moves up.
			if (midValue * lowValue < 0) {
				high = mid;
			} else {
				low = mid;
			}

			// Stops when the half-width is at most 1e-6 or the NPV at mid is effectively zero. The
			// last midpoint is returned, not the updated bounds.
			if (!(Math.Abs(low - high) / 2 > 0.000001 && Math.Abs(midValue) > double.Epsilon)) {
				break;
			}
			iterations++;
		} while (iterations < 100);
		if (iterations == 100) {
			throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, StringTable.GetLabel(-535534505));
		}

		return mid;
	}

	private static double NetPresentValue(IEnumerable<CashFlow> flows, double rate, DateTime start) {
		// At or below -1, the base 1+rate would be zero or negative, where a fractional power is
		// infinite or NaN. Clamping the rate keeps the base at 1e-10.
		if (rate <= -1) {
			rate = -0.9999999999;
		}
		double d = 0;

		foreach (var flow in flows) {
			// Uses whole days (TimeSpan.Days), so time of day is dropped. A flow 730 days after
			// the start at rate 0.1 is divided by 1.1^2 = 1.21.
			d += flow.Amount * Math.Pow(1 + rate, -(flow.Date - start).Days / 365d);
		}

		return d;
	}

	private static double DiscountedSum(IEnumerable<CashFlow> flows, double rate, DateTime start) {
		double d = 0;

		foreach (var flow in flows) {
			// The derivative of each NPV term with respect to the rate is
			// -t·amount·(1+rate)^(-t-1), with t in years. This sum does not clamp the rate.
			d += -(flow.Date - start).Days / 365d * flow.Amount * Math.Pow(1 + rate, -(flow.Date - start).Days / 365d - 1);
		}

		return d;
	}

	public static double Xirr(IList<double> values, IList<DateTime> dates, double guess) {
		// Needs at least two values and two dates, and the two lists must have the same length.
		if (values.Count < 2 || dates.Count < 2 || values.Count != dates.Count) {
			throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, StringTable.GetLabel(-535533538));
		}
		bool hasPositive = false;
		bool hasNegative = false;
		var flows = new List<CashFlow>();

		for (int i = 0; i < values.Count; i++) {
			double num = values[i];
			// Zeros count as neither sign. At least one positive and one negative flow must be
			// present, or no rate can bring the sum to zero.
			if (!hasPositive && num > 0) {
				hasPositive = true;
			} else if (!hasNegative && num < 0) {
				hasNegative = true;
			}
			flows.Add(new CashFlow(num, dates[i]));
		}
		if (!hasPositive || !hasNegative) {
			throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, StringTable.GetLabel(-535534566));
		}

		try {
			return XirrCalculator.Solve(flows, XirrCalculator.SolveNewton, guess);
		} catch {
			return XirrCalculator.Solve(flows, XirrCalculator.SolveBisection, guess);
		}
	}

	private struct CashFlow {

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		internal readonly double Amount;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		internal readonly DateTime Date;

		internal CashFlow(double amount, DateTime date) {

			this.Date = date;
			this.Amount = amount;
		}
	}

	private struct RootBracket {

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		internal readonly double Low;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		internal readonly double High;

		internal RootBracket(double low, double high) {

			this.Low = low;
			this.High = high;
		}


		internal static RootBracket Find(IEnumerable<CashFlow> flows, DateTime start, double guess) {
			// Starts from guess minus and plus 0.5 and widens both sides by 0.5 until the NPV
			// values at the two ends are no longer of the same sign. For example, guess 0.1 tries
			// -0.4 to 0.6, then -0.9 to 1.1.
			var low = guess - 0.5;
			var high = guess + 0.5;
			var attempts = 0;

			while (XirrCalculator.NetPresentValue(flows, low, start) * XirrCalculator.NetPresentValue(flows, high, start) > 0 && attempts++ < 100) {
				low -= 0.5;
				high += 0.5;
			}
			if (attempts < 100) {
				return new RootBracket(low, high);
			}

			// When the widening runs out, this zero-width bracket tells SolveBisection to fail.
			return new RootBracket(0, 0);
		}
	}
}
