using GemBox.CalculationEngine;
using GemBox.CalculationEngine.Expressions;
using GemBox.Spreadsheet.CalculationEngine.Functions.Calculators;
using System;
using System.Collections.Generic;

namespace GemBox.Spreadsheet.CalculationEngine.Functions
{
	internal static class FinancialFunctions
	{
		/// <summary>
		/// Discounts the values with the first one at exponent 0, so values[0] is not discounted;
		/// for rate 0.1 and values {100, 110}, the sum is 100 + 110 / 1.1 = 200.
		/// </summary>
		private static double CalculateNpv(IList<double> values, double rate)
		{
			// Turns the rate into the growth factor (1 + rate) that is raised to the power of each
			// index below.
			rate++;

			var sum = 0.0;
			for (int i = 0; i < values.Count; i++)
				sum += values[i] / Math.Pow(rate, i);
			return sum;
		}

		/// <summary>
		/// Returns how far a candidate rate misses a balanced annuity; RATE searches for the rate
		/// at which this value is zero.
		/// </summary>
		private static double EvaluateRate(double rate, double nPer, double pmt, double pv, double fv, int type)
		{
			// At rate 0 the general formula divides by zero, so the flows are simply summed.
			if (rate == 0)
				return pv + pmt * nPer + fv;

			var temp1 = Math.Pow(rate + 1, nPer);
			// Payments due at the start of a period earn interest for one more period, so type 1
			// scales them by (1 + rate).
			var temp2 = type != 0 ? (1.0 + rate) : 1.0;

			return pv * temp1 + pmt * temp2 * (temp1 - 1) / rate + fv;
		}

		public static void RegisterAll(ExpressionParser parser)
		{
			// The last argument appears to give the index from which parameters may spill; IRR
			// keeps its guess argument as a single value.
			parser.RegisterFunction("IRR", 1, 2, new FunctionDelegate(Irr), ParametersInfo.FromSpillableParameters(1));
			parser.RegisterFunction("XIRR", 2, 3, new FunctionDelegate(Xirr), ParametersInfo.FromSpillableParameters(2));
			parser.RegisterFunction("PMT", 3, 5, new FunctionDelegate(Pmt), ParametersInfo.AllSpillableParameters);
			// NPV takes one rate followed by up to 254 value arguments.
			parser.RegisterFunction("NPV", 2, 255, new FunctionDelegate(Npv), ParametersInfo.FromSpillableParameters(0));
			parser.RegisterFunction("RATE", 3, 6, new FunctionDelegate(Rate), ParametersInfo.AllSpillableParameters);
			parser.RegisterFunction("IPMT", 4, 6, new FunctionDelegate(Ipmt), ParametersInfo.AllSpillableParameters);
			parser.RegisterFunction("PPMT", 4, 6, new FunctionDelegate(Ppmt), ParametersInfo.AllSpillableParameters);
			parser.RegisterFunction("FV", 3, 5, new FunctionDelegate(Fv), ParametersInfo.AllSpillableParameters);
		}

		public static object Irr(IList<Expression> parameters, ExpressionContext context)
		{
			var values = new List<double>();
			ExpressionValueConvert.ToDoubleList(parameters[0].Evaluate(context), values, context, DoubleConversionMode.Full);

			// Without a second argument the guess is null, which leaves the choice of start value
			// to the calculator.
			double? guess = parameters.Count == 2 ? parameters[1].EvaluateAsDouble(context) : null;

			return IrrCalculator.Calculate(values, guess);
		}

		public static object Xirr(IList<Expression> parameters, ExpressionContext context)
		{
			var values = new List<double>();
			ExpressionValueConvert.ToDoubleList(parameters[0].Evaluate(context), values, context, DoubleConversionMode.Full);

			var dates = new List<DateTime>();
			ExpressionValueConvert.ToDateTimeList(parameters[1].Evaluate(context), dates, context);

			var guess = (parameters.Count == 3) ? parameters[2].EvaluateAsDouble(context) : 0.1;

			return XirrCalculator.Calculate(values, dates, guess);
		}

		public static object Pmt(IList<Expression> parameters, ExpressionContext context)
		{
			var rate = parameters[0].EvaluateAsDouble(context);
			// The period count is truncated toward zero, so 2.9 periods become 2.
			var nper = (int) parameters[1].EvaluateAsDouble(context);
			var pv = parameters[2].EvaluateAsDouble(context);
			var fv = (parameters.Count > 3) ? parameters[3].EvaluateAsDouble(context) : 0.0;
			var type = (parameters.Count > 4) ? (int) parameters[4].EvaluateAsDouble(context) : 0;

			// A rate of -1 makes (1 + rate) zero, and lower rates give a negative base for the
			// power.
			if (rate <= -1.0)
				throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, "Invalid RATE value.");

			// Zero periods would make the denominator of the payment formula zero.
			if (nper == 0)
				throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, "Invalid NPER value.");

			// Any type other than 0 or 1 counts as 0, which means payment at the end of the
			// period.
			if (type < 0 || type > 1)
				type = 0;

			return CalculatePMT(rate, nper, pv, fv, type);
		}

		public static object Npv(IList<Expression> parameters, ExpressionContext context)
		{
			var rate = parameters[0].EvaluateAsDouble(context);

			var values = new List<double>();
			for (int i = 1; i < parameters.Count; i++)
				ExpressionValueConvert.ToDoubleList(parameters[i].Evaluate(context), values, context, DoubleConversionMode.NumbersOnly);

			// The helper leaves the first value undiscounted, so dividing by (1 + rate) discounts
			// the first value by one whole period.
			return CalculateNpv(values, rate) / (1 + rate);
		}

		public static object Rate(IList<Expression> parameters, ExpressionContext context)
		{
			var nper = (int) parameters[0].EvaluateAsDouble(context);
			var pmt = parameters[1].EvaluateAsDouble(context);
			var pv = parameters[2].EvaluateAsDouble(context);
			var fv = (parameters.Count > 3) ? parameters[3].EvaluateAsDouble(context) : 0.0;
			var type = (parameters.Count > 4) ? (int) parameters[4].EvaluateAsDouble(context) : 0;
			// The secant search starts from 0.1 when no guess is given.
			var guess = (parameters.Count > 5) ? parameters[5].EvaluateAsDouble(context) : 0.1;

			if (nper <= 0)
				throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, "Invalid NPER value.");

			if (type < 0 || type > 1)
				type = 0;

			var y0 = EvaluateRate(guess, nper, pmt, pv, fv, type);
			// The second point moves away from the guess: it is halved when the residual is
			// positive and doubled otherwise.
			var x1 = (y0 > 0) ? (guess / 2) : (guess * 2);
			var y1 = EvaluateRate(x1, nper, pmt, pv, fv, type);

			int count;
			// count is raised in the loop test itself, so it reaches 51 only when all 50 passes
			// end without a break.
			for (count = 0; count++ < 50; )
			{
				// Equal residuals would make the secant step below divide by zero, so the guess is
				// nudged by 0.00001 away from x1 and checked again.
				if (y1 == y0)
				{
					guess = (x1 > guess) ? (guess - 0.00001) : (guess + 0.00001);
					y0 = EvaluateRate(guess, nper, pmt, pv, fv, type);
					if (y1 == y0)
						throw new SpreadsheetCalculationException(SpreadsheetCalculationError.DivideByZero);
				}
				// Secant step: the line through (guess, y0) and (x1, y1) meets zero here.
				guess = x1 - (x1 - guess) * y1 / (y1 - y0);
				y0 = EvaluateRate(guess, nper, pmt, pv, fv, type);
				// A residual below 1e-7 is taken as converged.
				if (Math.Abs(y0) < 0.0000001)
					break;

				// Both swaps move the newest point into x1 and y1 and the older one into guess and
				// y0 for the next step.
				Utilities.Swap(ref y0, ref y1);
				Utilities.Swap(ref guess, ref x1);
			}

			if (count > 50)
				throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, "Maximum number of iterations reached.");
			return guess;
		}

		public static object Ipmt(IList<Expression> parameters, ExpressionContext context)
		{
			var rate = parameters[0].EvaluateAsDouble(context);
			var per = (int) parameters[1].EvaluateAsDouble(context);
			var nper = (int) parameters[2].EvaluateAsDouble(context);
			var pv = parameters[3].EvaluateAsDouble(context);
			var fv = (parameters.Count > 4) ? parameters[4].EvaluateAsDouble(context) : 0.0;
			var type = (parameters.Count > 5) ? (int) parameters[5].EvaluateAsDouble(context) : 0;

			if (rate <= -1.0)
				throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, "Invalid RATE value.");

			if (nper == 0)
				throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, "Invalid NPER value.");

			// The period must lie within 1..nper; for example, per 13 with nper 12 is rejected.
			if (per < 1 || per > nper)
				throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, "Invalid PER value.");

			if (type < 0 || type > 1)
				type = 0;

			return CalculateIPMT(rate, per, nper, pv, fv, type);
		}

		public static object Ppmt(IList<Expression> parameters, ExpressionContext context)
		{
			var rate = parameters[0].EvaluateAsDouble(context);
			var per = (int) parameters[1].EvaluateAsDouble(context);
			var nper = (int) parameters[2].EvaluateAsDouble(context);
			var pv = parameters[3].EvaluateAsDouble(context);
			var fv = (parameters.Count > 4) ? parameters[4].EvaluateAsDouble(context) : 0.0;
			var type = (parameters.Count > 5) ? (int) parameters[5].EvaluateAsDouble(context) : 0;

			if (rate <= -1.0)
				throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, "Invalid RATE value.");

			if (nper == 0)
				throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, "Invalid NPER value.");

			if (per < 1 || per > nper)
				throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, "Invalid PER value.");

			if (type < 0 || type > 1)
				type = 0;

			return CalculatePPMT(rate, per, nper, pv, fv, type);
		}

		public static object Fv(IList<Expression> parameters, ExpressionContext context)
		{
			var rate = parameters[0].EvaluateAsDouble(context);
			var nper = (int) parameters[1].EvaluateAsDouble(context);
			var pmt = parameters[2].EvaluateAsDouble(context);
			var pv = (parameters.Count > 3) ? parameters[3].EvaluateAsDouble(context) : 0.0;
			var type = (parameters.Count > 4) ? (int) parameters[4].EvaluateAsDouble(context) : 0;

			if (rate <= -1.0)
				throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, "Invalid RATE value.");

			if (nper == 0)
				throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, "Invalid NPER value.");

			if (type < 0 || type > 1)
				type = 0;

			return CalculateFV(rate, nper, pmt, pv, type);
		}

		/// <summary>
		/// Calculates the periodic payment for a loan.
		/// <para><paramref name="rate"/> - The interest rate for the loan.</para>
		/// <para><paramref name="nper"/> - The total number of payments for the loan.</para>
		/// <para><paramref name="pv"/> - The present value of the loan.</para>
		/// <para><paramref name="fv"/> - The future value of the loan (after the last installment is paid). The default is 0.</para>
		/// <para><paramref name="type"/> - Indicates when payments are due. Use 0 to indicate the payment is due at the end of the payment period, 
		/// or use 1 to indicate the payment is due at the beginning of the payment period.</para>
		/// </summary>
		public static double CalculatePMT(double rate, int nper, double pv, double fv, int type)
		{
			// For rate 0 the formula would divide zero by zero, so the payment is -(pv + fv) / nper.
			// For rate 0.1, nper 2, pv 100 and type 0, the result is -(0.1 * 121) / 0.21 ≈ -57.62.
			if (rate == 0)
				return -(pv + fv) / nper;

			return (-rate * (pv * Math.Pow(1 + rate, nper) + fv)) / ((1 + rate * type) * (Math.Pow(1 + rate, nper) - 1));
		}

		/// <summary>
		/// Calculates the periodic payment of interest amount for an investment based on periodic, constant payments and a constant interest rate.
		/// <para><paramref name="rate"/> - The interest rate for the loan.</para>
		/// <para><paramref name="per"/> - Specifies the payment period.</para>
		/// <para><paramref name="nper"/> - The total number of payments for the loan.</para>
		/// <para><paramref name="pv"/> - The present value of the loan.</para>
		/// <para><paramref name="fv"/> - The future value of the loan (after the last installment is paid). The default is 0.</para>
		/// <para><paramref name="type"/> - Indicates when payments are due. Use 0 to indicate the payment is due at the end of the payment period, 
		/// or use 1 to indicate the payment is due at the beginning of the payment period.</para>
		/// </summary>
		public static double CalculateIPMT(double rate, int per, int nper, double pv, double fv, int type)
		{
			// The interest for a period is the rate times the balance left after per - 1 payments;
			// that balance is the negated future value, with the payment taken from PMT.
			var result = CalculateFV(rate, per - 1, CalculatePMT(rate, nper, pv, fv, type), pv, type) * rate;
			// With payments due at the start of the period, the balance is reached one period
			// earlier, so the interest is discounted by (1 + rate); the first period carries none.
			if (type == 1)
				result = per == 1 ? 0.0 : result / (1 + rate);
			return result;
		}

		/// <summary>
		/// Returns the future value of an investment based on periodic, constant payments and a constant interest rate.
		/// <para><paramref name="rate"/> - The interest rate for the loan.</para>
		/// <para><paramref name="nper"/> - The total number of payments for the loan.</para>
		/// <para><paramref name="pmt"/> - The payment made each period. Typically fixed over the life of an annuity.</para>
		/// <para><paramref name="pv"/> - The present value of the loan.</para>
		/// <para><paramref name="type"/> - Indicates when payments are due. Use 0 to indicate the payment is due at the end of the payment period, 
		/// or use 1 to indicate the payment is due at the beginning of the payment period.</para>
		/// </summary>
		public static double CalculateFV(double rate, int nper, double pmt, double pv, int type)
		{
			// Money paid out and money received have opposite signs, so a positive pv gives a
			// negative future value.
			if (rate == 0)
				return -(pv + pmt * nper);

			return -(pv * Math.Pow(1 + rate, nper) + pmt * (1 + rate * type) * (Math.Pow(1 + rate, nper) - 1) / rate);
		}

		/// <summary>
		/// Calculates the principal payment for a given period of an annuity based on periodic, constant payments and a constant interest rate.
		/// <para><paramref name="rate"/> - The interest rate for the loan.</para>
		/// <para><paramref name="per"/> - Specifies the payment period.</para>
		/// <para><paramref name="nper"/> - The total number of payments for the loan.</para>
		/// <para><paramref name="pv"/> - The present value of the loan.</para>
		/// <para><paramref name="fv"/> - The future value of the loan (after the last installment is paid). The default is 0.</para>
		/// <para><paramref name="type"/> - Indicates when payments are due. Use 0 to indicate the payment is due at the end of the payment period, 
		/// or use 1 to indicate the payment is due at the beginning of the payment period.</para>
		/// </summary>
		public static double CalculatePPMT(double rate, int per, int nper, double pv, double fv, int type)
		{
			// Each payment is split into interest and principal, so the principal part is what
			// remains of PMT after IPMT.
			return CalculatePMT(rate, nper, pv, fv, type) - CalculateIPMT(rate, per, nper, pv, fv, type);
		}
	}
}
