/*
 * Spreadsheet financial functions. RegisterFunctions adds each callback to a FunctionTable with
 * its minimum and maximum argument count. Each callback reads its arguments through the converter
 * and rejects invalid rates or periods with a Number error. It then resets any type other than 0
 * or 1 to 0 and passes the numbers to pure static helpers. Those helpers work with signed cash
 * flows and return results negated, so money paid out and money received have opposite signs. Rate
 * finds its answer by secant iteration over RateEquation instead of a closed form.
 */
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.CalculationEngine;

internal static class FinancialFunctions {
	static double DiscountedSum(System.Collections.Generic.IList<double> values, double rate) {
		// Adding one turns the rate into the per-period growth factor. The first value is divided
		// by (1+rate)^0, so it is not discounted. For values [110] and rate 0.1 the result is 110,
		// and Npv then divides by 1.1 to give 100.
		rate++;
		double sum = 0d;
		for (int i = 0; i < values.Count; i++) {
			sum += values[i] / System.Math.Pow(rate, i);
		}
		return sum;
	}
	/// <summary>
	/// Returns the residual that Rate drives to zero. For rate 0.1, nper 1, pmt 0, pv -100 and fv
	/// 110 it gives -110 + 110 = 0.
	/// </summary>
	static double RateEquation(double rate, double nper, double pmt, double pv, double fv, int type) {
		if (rate == 0) {
			return (pv + (pmt * nper) + fv);
		}
		double growth = System.Math.Pow(rate + 1, nper);
		// Any nonzero type, not only 1, applies the extra (1 + rate) factor for payments made at
		// the start of a period.
		double factor = type != 0 ? (1 + rate) : 1;
		return ((pv * growth) + (pmt * factor) * (growth - 1) / rate + fv);
	}
	/// <summary>
	/// Holds the delegate made from each method group, so repeated calls to RegisterFunctions reuse
	/// the same instances.
	/// </summary>
	private static class FunctionCache {
		public static ResultFormatter Irr;
		public static ResultFormatter Xirr;
		public static ResultFormatter Pmt;
		public static ResultFormatter Npv;
		public static ResultFormatter Rate;
		public static ResultFormatter Ppmt;
		public static ResultFormatter Ipmt;
		public static ResultFormatter Fv;
		public static ResultFormatter Pv;
		public static ResultFormatter Nper;
		public static ResultFormatter Effect;
	}
	public static void RegisterFunctions(FunctionTable table) {
		table.Register(StringTable.GetLabel(-535532108), 1, 2, FunctionCache.Irr ?? (FunctionCache.Irr = Irr), IndexRangeSet.FromArray(new int[] { 1 }), null);
		table.Register(StringTable.GetLabel(-535702306), 2, 3, FunctionCache.Xirr ?? (FunctionCache.Xirr = Xirr), IndexRangeSet.FromArray(new int[] { 2 }), null);
		table.Register(StringTable.GetLabel(-535532114), 3, 5, FunctionCache.Pmt ?? (FunctionCache.Pmt = Pmt), IndexRangeSet.cior, null);
		table.Register(StringTable.GetLabel(-535532072), 2, 255, FunctionCache.Npv ?? (FunctionCache.Npv = Npv), IndexRangeSet.FromArray(new int[] { 0 }), null);
		table.Register(StringTable.GetLabel(-535532078), 3, 6, FunctionCache.Rate ?? (FunctionCache.Rate = Rate), IndexRangeSet.cior, null);
		table.Register(StringTable.GetLabel(-535532083), 4, 6, FunctionCache.Ppmt ?? (FunctionCache.Ppmt = Ppmt), IndexRangeSet.cior, null);
		table.Register(StringTable.GetLabel(-535532040), 4, 6, FunctionCache.Ipmt ?? (FunctionCache.Ipmt = Ipmt), IndexRangeSet.cior, null);
		table.Register(StringTable.GetLabel(-535532045), 3, 5, FunctionCache.Fv ?? (FunctionCache.Fv = Fv), IndexRangeSet.cior, null);
		table.Register(StringTable.GetLabel(-535532052), 3, 5, FunctionCache.Pv ?? (FunctionCache.Pv = Pv), IndexRangeSet.cior, null);
		table.Register(StringTable.GetLabel(-535532059), 3, 5, FunctionCache.Nper ?? (FunctionCache.Nper = Nper), IndexRangeSet.cior, null);
		table.Register(StringTable.GetLabel(-535703447), 2, FunctionCache.Effect ?? (FunctionCache.Effect = Effect), IndexRangeSet.cior, null);
	}
	public static object Irr(System.Collections.Generic.IList<Argument> arguments, DataConverterBase converter) {
		var values = new System.Collections.Generic.List<double>();
		ValueConverter.tjg(arguments[0].__n0ad612ea67b5ee175f5522c5(converter), values, converter, SortMode.Full);
		// When the optional second argument is absent, a null guess is passed on.
		return IrrCalculator.Calculate(values, arguments.Count == 2 ? new System.Nullable<double>(arguments[1].__n5450ee31ef7e70a7d511aa90(converter)) : default);
	}
	public static object Xirr(System.Collections.Generic.IList<Argument> arguments, DataConverterBase converter) {
		var values = new System.Collections.Generic.List<double>();
		ValueConverter.tjg(arguments[0].__n0ad612ea67b5ee175f5522c5(converter), values, converter, SortMode.Full);
		var dates = new System.Collections.Generic.List<System.DateTime>();
		ValueConverter.tjh(arguments[1].__n0ad612ea67b5ee175f5522c5(converter), dates, converter);
		// The optional third argument is the guess, and it defaults to 0.1.
		return XirrCalculator.Xirr(values, dates, arguments.Count == 3 ? arguments[2].__n5450ee31ef7e70a7d511aa90(converter) : 0.1);
	}
	public static object Pmt(System.Collections.Generic.IList<Argument> arguments, DataConverterBase converter) {
		double rate = arguments[0].__n5450ee31ef7e70a7d511aa90(converter);
		double nper = arguments[1].__n5450ee31ef7e70a7d511aa90(converter);
		double pv = arguments[2].__n5450ee31ef7e70a7d511aa90(converter);
		double fv = arguments.Count > 3 ? arguments[3].__n5450ee31ef7e70a7d511aa90(converter) : 0;
		// The type is truncated to an int, so 1.7 becomes 1. Values outside 0 to 1 are reset to 0
		// further down.
		int type = arguments.Count > 4 ? (int)arguments[4].__n5450ee31ef7e70a7d511aa90(converter) : 0;
		// A rate of -1 or less would make the growth factor 1 + rate zero or negative.
		if (rate <= -1) {
			throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, StringTable.GetLabel(-535532272));
		}
		if (type < 0 || type > 1) {
			type = 0;
		}
		return PaymentAmount(rate, nper, pv, fv, type);
	}
	public static object Npv(System.Collections.Generic.IList<Argument> arguments, DataConverterBase converter) {
		double rate = arguments[0].__n5450ee31ef7e70a7d511aa90(converter);
		var values = new System.Collections.Generic.List<double>();
		// Every argument after the rate is flattened into one list, keeping numbers only.
		for (int i = 1; i < arguments.Count; i++) {
			ValueConverter.tjg(arguments[i].__n0ad612ea67b5ee175f5522c5(converter), values, converter, SortMode.NumbersOnly);
		}
		return DiscountedSum(values, rate) / (1 + rate);
	}
	public static object Rate(System.Collections.Generic.IList<Argument> arguments, DataConverterBase converter) {
		double nper = arguments[0].__n5450ee31ef7e70a7d511aa90(converter);
		double pmt = arguments[1].__n5450ee31ef7e70a7d511aa90(converter);
		double pv = arguments[2].__n5450ee31ef7e70a7d511aa90(converter);
		double fv = arguments.Count > 3 ? arguments[3].__n5450ee31ef7e70a7d511aa90(converter) : 0;
		int type = arguments.Count > 4 ? (int)arguments[4].__n5450ee31ef7e70a7d511aa90(converter) : 0;
		double guess = arguments.Count > 5 ? arguments[5].__n5450ee31ef7e70a7d511aa90(converter) : 0.1;
		if (nper < 0) {
			throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, StringTable.GetLabel(-535532230));
		}
		if (type < 0 || type > 1) {
			type = 0;
		}
		// The second starting point is half the guess when the residual is positive and double the
		// guess otherwise. For example, a guess of 0.1 with a positive residual gives 0.05.
		double value = RateEquation(guess, nper, pmt, pv, fv, type), previousGuess = value > 0 ? guess / 2 : guess * 2, previousValue = RateEquation(previousGuess, nper, pmt, pv, fv, type);
		for (int i = 0, maxIterations = 50; i < maxIterations; i++) {
			// Equal residuals would make the secant step divide by zero. The guess is first moved
			// by 0.00001 away from previousGuess, and if the residuals are still equal a
			// DivideByZero error is thrown.
			if (previousValue == value) {
				guess = previousGuess > guess ? (guess - 0.00001) : (guess + 0.00001);
				value = RateEquation(guess, nper, pmt, pv, fv, type);
				if (previousValue == value) {
					throw new SpreadsheetCalculationException(SpreadsheetCalculationError.DivideByZero);
				}
			}
			// Secant step: the line through the two points is extended to where it crosses zero.
			guess = previousGuess - (previousGuess - guess) * previousValue / (previousValue - value);
			value = RateEquation(guess, nper, pmt, pv, fv, type);
			// The result counts as converged once the residual is within 1e-7 of zero. This check
			// runs before the last-iteration throw, so convergence on the 50th pass still returns
			// a value.
			if (System.Math.Abs(value) < 0.0000001) {
				break;
			}
			// The swaps make the new point the previous one and the older previous point the
			// current one, so the next step uses the two most recent points.
			Utilities.Swap(ref value, ref previousValue);
			Utilities.Swap(ref guess, ref previousGuess);
			if (i == maxIterations - 1) {
				throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, StringTable.GetLabel(-535534505));
			}
		}
		return guess;
	}
	public static object Ppmt(System.Collections.Generic.IList<Argument> arguments, DataConverterBase converter) {
		double rate = arguments[0].__n5450ee31ef7e70a7d511aa90(converter);
		double per = arguments[1].__n5450ee31ef7e70a7d511aa90(converter);
		double nper = arguments[2].__n5450ee31ef7e70a7d511aa90(converter);
		double pv = arguments[3].__n5450ee31ef7e70a7d511aa90(converter);
		double fv = arguments.Count > 4 ? arguments[4].__n5450ee31ef7e70a7d511aa90(converter) : 0;
		int type = arguments.Count > 5 ? (int)arguments[5].__n5450ee31ef7e70a7d511aa90(converter) : 0;
		if (rate <= -1) {
			throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, StringTable.GetLabel(-535532272));
		}
		// The period must lie between 1 and nper inclusive.
		if (per < 1 || per > nper) {
			throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, StringTable.GetLabel(-535532252));
		}
		if (type < 0 || type > 1) {
			type = 0;
		}
		return PrincipalPart(rate, per, nper, pv, fv, type);
	}
	public static object Ipmt(System.Collections.Generic.IList<Argument> arguments, DataConverterBase converter) {
		double rate = arguments[0].__n5450ee31ef7e70a7d511aa90(converter);
		double start_period = arguments[1].__n5450ee31ef7e70a7d511aa90(converter);
		double end_period = arguments[2].__n5450ee31ef7e70a7d511aa90(converter);
		double pv = arguments[3].__n5450ee31ef7e70a7d511aa90(converter);
		double fv = arguments.Count > 4 ? arguments[4].__n5450ee31ef7e70a7d511aa90(converter) : 0;
		int type = arguments.Count > 5 ? (int)arguments[5].__n5450ee31ef7e70a7d511aa90(converter) : 0;
		if (rate <= -1) {
			throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, StringTable.GetLabel(-535532272));
		}
		// start_period must lie between 1 and end_period, which InterestPart then uses as the
		// period and the period count.
		if (start_period < 1 || start_period > end_period) {
			throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, StringTable.GetLabel(-535532252));
		}
		if (type < 0 || type > 1) {
			type = 0;
		}
		return InterestPart(rate, start_period, end_period, pv, fv, type);
	}
	public static object Fv(System.Collections.Generic.IList<Argument> arguments, DataConverterBase converter) {
		double rate = arguments[0].__n5450ee31ef7e70a7d511aa90(converter);
		double pv = arguments[1].__n5450ee31ef7e70a7d511aa90(converter);
		double fv = arguments[2].__n5450ee31ef7e70a7d511aa90(converter);
		double per = arguments.Count > 3 ? arguments[3].__n5450ee31ef7e70a7d511aa90(converter) : 0;
		int type = arguments.Count > 4 ? (int)arguments[4].__n5450ee31ef7e70a7d511aa90(converter) : 0;
		if (rate <= -1) {
			throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, StringTable.GetLabel(-535532272));
		}
		if (type < 0 || type > 1) {
			type = 0;
		}
		// Arguments are passed by position: the second becomes FutureValueCore's per, the third
		// its pmt, and the fourth its pv.
		return FutureValueCore(rate, pv, fv, per, type);
	}
	public static object Pv(System.Collections.Generic.IList<Argument> arguments, DataConverterBase converter) {
		double rate = arguments[0].__n5450ee31ef7e70a7d511aa90(converter);
		double pmt = arguments[1].__n5450ee31ef7e70a7d511aa90(converter);
		double pv = arguments[2].__n5450ee31ef7e70a7d511aa90(converter);
		double per = arguments.Count > 3 ? arguments[3].__n5450ee31ef7e70a7d511aa90(converter) : 0;
		int type = arguments.Count > 4 ? (int)arguments[4].__n5450ee31ef7e70a7d511aa90(converter) : 0;
		if (rate <= -1) {
			throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, StringTable.GetLabel(-535532272));
		}
		if (type < 0 || type > 1) {
			type = 0;
		}
		// Arguments are passed by position: the second becomes PresentValueCore's nper, the third
		// its pmt, and the fourth its fv.
		return PresentValueCore(rate, pmt, pv, per, type);
	}
	public static object Nper(System.Collections.Generic.IList<Argument> arguments, DataConverterBase converter) {
		double rate = arguments[0].__n5450ee31ef7e70a7d511aa90(converter);
		double pmt = arguments[1].__n5450ee31ef7e70a7d511aa90(converter);
		double fv = arguments[2].__n5450ee31ef7e70a7d511aa90(converter);
		double per = arguments.Count > 3 ? arguments[3].__n5450ee31ef7e70a7d511aa90(converter) : 0;
		int type = arguments.Count > 4 ? (int)arguments[4].__n5450ee31ef7e70a7d511aa90(converter) : 0;
		if (rate <= -1) {
			throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, StringTable.GetLabel(-535532272));
		}
		if (type < 0 || type > 1) {
			type = 0;
		}
		// Arguments are passed by position: the third becomes PeriodCount's pv, and the fourth its
		// fv.
		return PeriodCount(rate, pmt, fv, per, type);
	}
	public static object Effect(System.Collections.Generic.IList<Argument> arguments, DataConverterBase converter) {
		double rate = arguments[0].__n5450ee31ef7e70a7d511aa90(converter);
		int np = (int)arguments[1].__n5450ee31ef7e70a7d511aa90(converter);
		// np is truncated to an int before the check, so 0.5 becomes 0 and is rejected.
		if (rate <= 0 || np < 1) {
			throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, StringTable.GetLabel(-535532211));
		}
		// Compounds the nominal rate np times. For rate 0.12 and np 12 the result is 1.01^12 - 1,
		// about 0.126825.
		return System.Math.Pow(1 + rate / np, np) - 1;
	}
	public static double PaymentAmount(double rate, double nper, double pv, double fv, int type) {
		// Rate 0 spreads pv + fv evenly, so pv 1000 over 10 periods gives -100. For rate 0.1, nper
		// 1 and pv 100 the general formula gives -110.
		if (rate == 0) {
			return -(pv + fv) / nper;
		}
		// Rate zero would make this a zero-over-zero division, so it is handled above. With type 1 each payment is divided by
		// one more (1 + rate), since it is paid a period earlier.
		return -(rate * (pv * System.Math.Pow(1 + rate, nper) + fv) / ((1 + rate * type) * (System.Math.Pow(1 + rate, nper) - 1)));
	}
	public static double PrincipalPart(double rate, double per, double nper, double pv, double fv, int type) {
		// The interest part of period per is rate times the balance left after per - 1 payments;
		// the principal part is the rest of the payment.
		double ppmt = FutureValueCore(rate, per - 1, PaymentAmount(rate, nper, pv, fv, type), pv, type) * rate;
		if (type == 1) {
			// With type 1 the first payment is made at once, so it carries no interest. Later
			// periods are discounted back one period.
			ppmt = per == 1 ? 0 : ppmt / (1 + rate);
		}
		return PaymentAmount(rate, nper, pv, fv, type) - ppmt;
	}
	public static double FutureValueCore(double rate, double per, double pmt, double pv, int type) {
		// Rate 0 simply adds pv and per payments. Otherwise, for rate 0.1, per 2, pmt 0 and pv
		// -100, the result is 121.
		if (rate == 0) {
			return -(pv + pmt * per);
		}
		return -(pv * System.Math.Pow(1 + rate, per) + pmt * (1 + rate * type) * (System.Math.Pow(1 + rate, per) - 1) / rate);
	}
	public static double PresentValueCore(double rate, double nper, double pmt, double fv, int type) {
		// For rate 0.1, nper 1, pmt 0 and fv 110, the result is (0 - 110) / 1.1 = -100.
		if (rate == 0) {
			return -(fv + pmt * nper);
		}
		return ((1 - System.Math.Pow(rate + 1, nper)) / rate * (type == 1 ? (rate + 1) : 1) * pmt - fv) / System.Math.Pow(rate + 1, nper);
	}
	public static double PeriodCount(double rate, double pmt, double pv, double fv, int type) {
		if (rate == 0) {
			return -1 * (fv + pv) / pmt;
		}
		var base_ = rate + 1;
		// uppervalue is the payment capitalized per unit of rate, with one more growth factor when
		// payments come at the start of a period.
		var uppervalue = (type == 1 ? base_ : 1) * pmt / rate;
		// The sign of uppervalue - fv picks which operands are negated, so that both logarithms
		// are taken of the same-signed differences.
		var ln_upper = (uppervalue - fv) < 0 ? System.Math.Log(fv - uppervalue) : System.Math.Log(uppervalue - fv);
		var ln_lower = (uppervalue - fv) < 0 ? System.Math.Log(-pv - uppervalue) : System.Math.Log(pv + uppervalue);
		var ln_base = System.Math.Log(base_);
		// For rate 0.1, pmt 0, pv -100 and fv 110 this gives (ln 110 - ln 100) / ln 1.1 = 1
		// period.
		return (ln_upper - ln_lower) / (ln_base);
	}
	public static double InterestPart(double rate, double start_period, double end_period, double pv, double fv, int type) {
		// The interest part is the payment minus its principal part for the same period.
		return PaymentAmount(rate, end_period, pv, fv, type) - PrincipalPart(rate, start_period, end_period, pv, fv, type);
	}
}
