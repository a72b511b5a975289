/*
 * Time-value-of-money formulas on doubles. Outflows are negative and inflows positive, payAtStart
 * scales the payment term by one growth factor, and each method handles rate 0 in a separate
 * branch because the general formulas divide by the rate.
 */
using System;

internal sealed class FinanceCalculator {
    private FinanceCalculator() {
    }
    public static double FutureValue(double rate, double periods, double payment, double presentValue, bool payAtStart) {
        double result = 0.0;
        if (rate == 0.0) {
            result = (-1.0) * (presentValue + ((periods * payment)));
        }
        else {
            double growth = rate + 1.0;
            // Example: rate 0.1, periods 2, payment -100, presentValue 0, end of period: (1 -
            // 1.21) * -100 / 0.1 = 210.
            result = (1.0 - System.Math.Pow(growth, periods)) * (payAtStart ? growth : 1.0) * payment / rate - (presentValue * System.Math.Pow(growth, periods));
        }
        return result;
    }
    public static double PresentValue(double rate, double periods, double payment, double futureValue, bool payAtStart) {
        double result = 0.0;
        if (rate == 0.0) {
            result = (-1.0) * ((periods * payment) + futureValue);
        }
        else {
            double growth = rate + 1.0;
            result = ((1.0 - System.Math.Pow(growth, periods)) / rate * (payAtStart ? growth : 1.0) * payment - futureValue) / System.Math.Pow(growth, periods);
        }
        return result;
    }
    /// <summary>
    /// Discounts the first value by one full period, so with rate 0.1, values {110, 121} give
    /// 110/1.1 + 121/1.21 = 200. An empty array gives 0.
    /// </summary>
    public static double SumDiscounted(double rate, double[] values) {
        double sum = 0.0;
        double growth = rate + 1;
        double discount = growth;
        for (int i = 0, count = values.Length; i < count; i++) {
            sum += values[i] / discount;
            discount *= growth;
        }
        return sum;
    }
    public static double Payment(double rate, double periods, double presentValue, double futureValue, bool payAtStart) {
        double result = 0.0;
        if (rate == 0.0) {
            // With periods 0 this divides by zero and gives an infinite or NaN result rather than
            // throwing.
            result = (-1.0) * ((futureValue + presentValue) / periods);
        }
        else {
            double growth = rate + 1.0;
            result = ((futureValue + (presentValue * System.Math.Pow(growth, periods))) * rate) / ((payAtStart ? growth : 1.0) * (1.0 - System.Math.Pow(growth, periods)));
        }
        return result;
    }
    /// <summary>
    /// Returns a number of periods, not a rate: the log of the ratio of the future and present
    /// terms, divided by log(1 + rate). The sign of scaled - futureValue decides which pair of log
    /// arguments is used, so both logs get positive inputs.
    /// </summary>
    public static double SolveRate(double rate, double payment, double presentValue, double futureValue, bool payAtStart) {
        double result = 0.0;
        if (rate == 0.0) {
            result = (-1.0) * ((futureValue + presentValue) / payment);
        }
        else {
            double growth = rate + 1.0;
            double scaled = (payAtStart ? growth : 1.0) * payment / rate;
            double numerator = scaled - futureValue < 0 ? System.Math.Log(futureValue - scaled) : System.Math.Log(scaled - futureValue);
            double denominator = scaled - futureValue < 0 ? System.Math.Log((-1) * presentValue - scaled) : System.Math.Log(presentValue + scaled);
            double logGrowth = System.Math.Log(growth);
            // Example: rate 0.1, payment -100, presentValue 0, futureValue 210, end of period:
            // scaled = -1000, so the result is (ln 1210 - ln 1000) / ln 1.1 = 2.
            result = (numerator - denominator) / logGrowth;
        }
        return result;
    }
}
