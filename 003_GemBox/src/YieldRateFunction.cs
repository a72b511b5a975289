/// <summary>
/// Solves a periodic rate from at least three arguments (periods, payment, present value) plus
/// optional future value, type (default 0) and guess (default 0.1); fewer arguments yield
/// ErrorValue.umv, and a CodedException from argument conversion is returned as its error.
/// Calculate runs a secant search from rate 0 and the guess on the residual pv*(1+r)^n +
/// pmt*(1/r+type)*((1+r)^n-1) + fv, using a linear approximation when |r| &lt; 1e-7. It stops after
/// 20 steps or once successive residuals differ by at most 1e-7, returning the last estimate. A NaN
/// or infinite result becomes ErrorValue.umy.
/// </summary>
internal sealed class YieldRateFunction : CalcFunctionBase
{
	public YieldRateFunction()
	{
	}

	public Expression Evaluate(Expression[] args, int rowOffset, int columnOffset)
	{
		if (args.Length < 3)
			return ErrorValue.umv;

		double fv = 0.0;
		double type = 0.0;
		double guess = 0.1;
		double result;

		try
		{
			Expression nperArgument = ValueConverter3.acfb(args[0], rowOffset, columnOffset);
			Expression pmtArgument = ValueConverter3.acfb(args[1], rowOffset, columnOffset);
			Expression pvArgument = ValueConverter3.acfb(args[2], rowOffset, columnOffset);

			var fvArgument = (args.Length >= 4) ? ValueConverter3.acfb(args[3], rowOffset, columnOffset) : null;
			var typeArgument = (args.Length >= 5) ? ValueConverter3.acfb(args[4], rowOffset, columnOffset) : null;
			var guessArgument = (args.Length >= 6) ? ValueConverter3.acfb(args[5], rowOffset, columnOffset) : null;

			double nper = ValueConverter3.acfg(nperArgument);
			double pmt = ValueConverter3.acfg(pmtArgument);
			double pv = ValueConverter3.acfg(pvArgument);
			if (args.Length >= 4) fv = ValueConverter3.acfg(fvArgument);
			if (args.Length >= 5) type = ValueConverter3.acfg(typeArgument);
			if (args.Length >= 6) guess = ValueConverter3.acfg(guessArgument);
			result = Calculate(nper, pmt, pv, fv, type, guess);
			Validate(result);
		}
		catch (CodedException x)
		{
			return x.Error();
		}

		return new NumberValue(result);
	}

	private double Calculate(double nper, double pmt, double pv, double fv, double type, double guess)
	{
		double y, y0, y1, x0, x1, f, rate;
		int iter;

		double epsMax = 1e-7;
		int iterMax = 20;

		f = 0;
		rate = guess;
		if (System.Math.Abs(rate) < epsMax)
		{
			y = pv * (1 + nper * rate) + pmt * (1 + rate * type) * nper + fv;
		}
		else
		{
			f = System.Math.Exp(nper * System.Math.Log(1 + rate));
			y = pv * f + pmt * (1 / rate + type) * (f - 1) + fv;
		}

		y0 = pv + pmt * nper + fv;
		y1 = y;
		iter = 0;
		x0 = 0;
		x1 = rate;
		while ((System.Math.Abs(y0 - y1) > epsMax) && (iter < iterMax))
		{
			rate = (y1 * x0 - y0 * x1) / (y1 - y0);
			x0 = x1;
			x1 = rate;

			if (System.Math.Abs(rate) < epsMax)
			{
				y = pv * (1 + nper * rate) + pmt * (1 + rate * type) * nper + fv;
			}
			else
			{
				f = System.Math.Exp(nper * System.Math.Log(1 + rate));
				y = pv * f + pmt * (1 / rate + type) * (f - 1) + fv;
			}

			y0 = y1;
			y1 = y;
			iter++;
		}

		return rate;
	}

	private static void Validate(double result)
	{
		if (double.IsNaN(result) || double.IsInfinity(result))
			throw new CodedException(ErrorValue.umy);
	}
}
