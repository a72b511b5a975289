/*
 * Computes annuity figures from a per-period rate: the level payment, the interest and principal
 * parts of one period, and the balance after n periods. Interest evaluates Balance at period per -
 * 1 using the payment from Payment, and Principal subtracts that interest from the payment. The
 * shorter overloads pass 0 for fv and type. With a zero rate the divisions yield NaN or infinity.
 */
using System;

internal sealed class AmortizationMath {
	public AmortizationMath() {}

	/// <summary>
	/// Example: rate 0.01, n 12, pv 1000 gives about -88.85; a positive pv gives a negative
	/// payment.
	/// </summary>
	public static double Payment(double rate, int n, double pv, double fv, int type) => -rate * (pv * Math.Pow(1 + rate, n) + fv) / ((1 + rate * type) * (Math.Pow(1 + rate, n) - 1));

	public static double Payment(double rate, int n, double pv, double fv) => Payment(rate, n, pv, fv, 0);

	public static double Payment(double rate, int n, double pv) => Payment(rate, n, pv, 0);

	public static double Interest(double rate, int per, int n, double pv, double fv, int type) {
		// pv goes in Balance's fv slot, so this is the balance after per - 1 payments; times rate,
		// it is the interest of period per.
		double d = Balance(rate, per - 1, Payment(rate, n, pv, fv, type), pv, type) * rate;
		// A type 1 payment falls at the start of the period, so the interest is discounted by one
		// period.
		if (type == 1)
			d /= 1 + rate;

		return d;
	}

	public static double Interest(double rate, int per, int n, double pv, double fv) => Interest(rate, per, n, pv, fv, 0);

	public static double Interest(double rate, int per, int n, double pv) => Interest(rate, per, n, pv, 0);

	public static double Principal(double rate, int per, int n, double pv, double fv, int type) => Payment(rate, n, pv, fv, type) - Interest(rate, per, n, pv, fv, type);

	public static double Principal(double rate, int per, int n, double pv, double fv) => Payment(rate, n, pv, fv) - Interest(rate, per, n, pv, fv);

	public static double Principal(double rate, int per, int n, double pv) => Payment(rate, n, pv) - Interest(rate, per, n, pv);

	public static double Balance(double rate, int n, double pmt, double fv, int type) => -(fv * Math.Pow(1 + rate, n) + pmt * (1 + rate * type) * (Math.Pow(1 + rate, n) - 1) / rate);

	public static double Balance(double rate, int n, double pmt, double fv) => Balance(rate, n, pmt, fv, 0);
}
