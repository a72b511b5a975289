using System;
using System.Linq;

/// <summary>
/// Computes a rate of return from a series of cash flows and two rates.
/// </summary>
internal sealed class InternalRateFunction : NumericFunction {
    /// <summary>
    /// Initializes a new instance of the <see cref="InternalRateFunction"/> class.
    /// </summary>
    public InternalRateFunction() : base(false, false) {
    }

    /// <summary>
    /// Gets the maximum count of arguments.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    protected override int GetMaxArgs() {
        return 3;
    }

    /// <summary>
    /// Evaluates the function; the last two arguments are the rates, the rest are the values.
    /// </summary>
    /// <param name="a">The arguments.</param>
    /// <returns></returns>
    protected internal override double Evaluate(double[] a) {
        // The last argument is rateA and the one before it is rateB; everything earlier is a cash
        // flow. Fewer than two arguments throws.
        var parameters = a[a.Length - 1];
        var parameterB = a[a.Length - 2];
        double[] collection = new double[a.Length - 2];
        Array.Copy(a, 0, collection, 0, collection.Length);
        // All negative values, including no values at all, return -1; all positive values raise
        // the ErrorValue.umu error.
        bool flag = true;
        foreach (double num in collection) {
            flag &= num < 0d;
        }
        if (flag) {
            return -1d;
        }
        flag = true;
        foreach (double d in collection) {
            flag &= d > 0d;
        }
        if (flag) {
            throw new CodedException(ErrorValue.umu);
        }
        return ComputeRate(collection, parameters, parameterB);
    }

    private static double ComputeRate(double[] values, double rateA, double rateB) {
        // Mixed signs guarantee at least two values, so periods is at least 1. Values -100 and 110
        // with both rates 0 give 1.1 ^ 1 - 1 = 0.1. A zero sum returns 0.
        double result = 0d;
        int periods = values.Length - 1;
        double negativeSum = 0d;
        double positiveSum = 0d;
        int index = 0;
        foreach (double value in values) {
            if (value < 0d) {
                negativeSum += value / Math.Pow(1d + rateB, index);
            }
            index++;
        }
        index = 0;
        foreach (double value in values) {
            if (value > 0d) {
                positiveSum += value * Math.Pow(1d + rateA, periods - index);
            }
            index++;
        }
        if (positiveSum != 0d && negativeSum != 0d) {
            result = Math.Pow(-positiveSum / negativeSum, 1d / periods) - 1d;
        }
        return result;
    }
}
