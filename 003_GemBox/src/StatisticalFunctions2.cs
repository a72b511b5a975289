/*
 * Numeric routines behind spreadsheet statistical functions. Descriptive helpers work on lists of
 * doubles. The distribution functions are layered: LogGamma feeds Beta and
 * RegularizedIncompleteBeta, which uses BetaContinuedFraction and in turn drives the Student t and
 * F probabilities. Their inverses bisect those probabilities recursively. The normal-distribution
 * helpers use polynomial, series and rational approximations. Invalid input raises
 * SpreadsheetCalculationException, and the one shared field is a lookup table that the code here
 * only reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GemBox.Spreadsheet.CalculationEngine;

internal static class StatisticalFunctions2
{
    /// <summary>
    /// Holds two-tailed standard normal z values for common confidence levels, e.g. 0.95 → 1.96. A
    /// lookup needs an exact double key, so 0.951 misses and falls through to bisection.
    /// </summary>
    private static Dictionary<double, double> ConfidenceZScores = new Dictionary<double, double> { { 0.7, 1.036 }, { 0.75, 1.15 }, { 0.8, 1.282 }, { 0.85, 1.44 }, { 0.9, 1.645 }, { 0.95, 1.96 }, { 0.98, 2.326 }, { 0.99, 2.576 }, { 0.995, 2.807 }, { 0.999, 3.291 }, { 0.9999, 3.891 }, { 0.99999, 4.417 } };

    public static double Covariance(System.Collections.Generic.IList<double> x, System.Collections.Generic.IList<double> y)
    {
        // Both lists must be the same length; empty lists pass this check but throw from Mean.
        if (x.Count != y.Count)
        {
            throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, StringTable.GetLabel(-535534493));
        }

        double[] products = new double[x.Count];
        double meanX, meanY;
        for (int i = 0; i < x.Count; i++)
        {
            products[i] = x[i] * y[i];
        }

        double meanProduct = Mean(products);
        meanX = Mean(x);
        meanY = Mean(y);
        // Population covariance E[xy] − E[x]E[y]: x = 1,2,3 and y = 2,4,6 give a product mean of
        // 28/3 minus 2·4, about 1.333.
        return meanProduct - meanX * meanY;
    }

    /// <summary>
    /// A Lanczos-style series for ln Γ(value), meant for value &gt; 0; value = 1 returns about 0,
    /// matching Γ(1) = 1.
    /// </summary>
    public static double LogGamma(double value)
    {
        double tmp;
        int j;
        double series;
        double xx, y;
        double[] coefficients = { 76.18009172947146, -86.50532032941678, 24.01409824083091, -1.231739572450155, 0.001208650973866179, -0.000005395239384953 };
        if (value < 0.0)
        {
            throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, StringTable.GetLabel(-535533663));
        }

        y = xx = value;
        tmp = xx + 5.5;
        tmp -= (xx + 0.5) * Math.Log(tmp);
        series = 1.000000000190015;
        for (j = 0; j <= 5; j++)
        {
            // y is incremented before the division, so term j divides by value + j + 1.
            series += coefficients[j] / (y = y + 1.0);
        }

        return -tmp + Math.Log((2.5066282746310007 * series) / xx);
    }

    //
    // log(1 + x), with a short series for small x.
    //
    public static double LogOnePlus(double value)
    {
        // The log is undefined when 1 + value ≤ 0, so NaN is returned instead of throwing.
        if (value <= -1.0)
        {
            return double.NaN;
        }

        if (Math.Abs(value) > 0.0001)
        {
            return Math.Log(1.0 + value);
        }

        // Uses the two-term series value − value²/2; at the 1e-4 cutoff the dropped value³/3 term
        // is about 3.3e-13.
        return (-0.5 * value + 1.0) * value;
    }

    //
    // Computes the Beta function.
    //
    public static double Beta(double a, double b)
    {
        // Works in logs so that large arguments do not overflow Γ; a = b = 1 gives exp(0 + 0 − 0)
        // = 1.
        return Math.Exp(LogGamma(a) + LogGamma(b) - LogGamma(a + b));
    }

    //
    // Continued fraction used by the incomplete beta integral.
    //
    public static double BetaContinuedFraction(double a, double b, double x)
    {
        // Modified Lentz evaluation: c and d carry the running numerator and denominator ratios,
        // and result is the product of their factors across steps.
        int maxIterations = 100;
        double d, c, result;
        double epsilon = 0.0000003;
        double tiny = 1e-30;
        double sum = a + b;
        double aPlusOne = a + 1.0;
        double aMinusOne = a - 1.0;
        c = 1.0;
        d = 1.0 - sum * x / aPlusOne;
        // tiny replaces any near-zero denominator so that the reciprocals that follow never divide
        // by zero.
        if (Math.Abs(d) < tiny)
        {
            d = tiny;
        }

        d = 1.0 / d;
        result = d;
        int m = 1;
        // Each pass applies one even and one odd step of the fraction. m is declared outside the
        // loop so the check afterward can tell a break from running out of passes.
        for (; m <= maxIterations; m++)
        {
            int m2 = 2 * m;
            double term = m * (b - m) * x / ((aMinusOne + m2) * (a + m2));
            // even recurrence term.
            d = 1.0 + term * d;
            if (Math.Abs(d) < tiny)
            {
                d = tiny;
            }

            c = 1.0 + term / c;
            if (Math.Abs(c) < tiny)
            {
                c = tiny;
            }

            d = 1.0 / d;
            result *= d * c;
            term = -(a + m) * (sum + m) * x / ((a + m2) * (aPlusOne + m2));
            // odd recurrence term.
            d = 1.0 + term * d;
            if (Math.Abs(d) < tiny)
            {
                d = tiny;
            }

            c = 1.0 + term / c;
            if (Math.Abs(c) < tiny)
            {
                c = tiny;
            }

            d = 1.0 / d;
            double delta = d * c;
            result *= delta;
            // Converged when the odd step's factor is within 3e-7 of 1.
            if (Math.Abs(delta - 1.0) < epsilon)
            {
                break;
            }
        }

        // m reaches 101 only when all 100 passes ran without converging; a break always leaves m
        // at 100 or less.
        if (m > maxIterations)
        {
            throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, StringTable.GetLabel(-535533583));
        }

        return result;
    }

    public static double NormalDensity(double value)
    {
        return 0.398942280401433 * Math.Exp((-value * value) / 2.0);
    }

    //
    // Ix(a,b)
    //
    public static double RegularizedIncompleteBeta(double a, double b, double x)
    {
        // x must lie in [0, 1].
        if (x < 0.0 || x > 1.0)
        {
            throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, StringTable.GetLabel(-535533809));
        }

        double factor;
        // At either end the prefactor x^a(1−x)^b/B(a,b) is 0 and Math.Log would receive zero, so
        // the prefactor is set directly. For positive a and b, x = 0 then returns 0, and x = 1
        // returns 1 through the second branch.
        if (x == 0.0 || x == 1.0)
        {
            factor = 0.0;
        }
        else
        {
            factor = Math.Exp(LogGamma(a + b) - LogGamma(a) - LogGamma(b) + a * Math.Log(x) + b * Math.Log(1.0 - x));
        }

        // The continued fraction converges quickly only below (a+1)/(a+b+2). Above that point the
        // symmetry Ix(a,b) = 1 − I(1−x)(b,a) swaps the roles of a and b.
        if (x < ((a + 1.0) / (a + b + 2.0)))
        {
            return factor * BetaContinuedFraction(a, b, x) / a;
        }
        else
        {
            return 1.0 - factor * BetaContinuedFraction(b, a, 1 - x) / b;
        }
    }

    /// <summary>
    /// An O(n²) exchange sort that reorders the list object itself, so a caller of Median finds its
    /// list sorted afterward.
    /// </summary>
    public static void SortInPlace(ref System.Collections.Generic.IList<double> values)
    {
        // sort the array
        double swap;
        for (int i = 0; i < values.Count; i++)
        {
            for (int j = i + 1; j < values.Count; j++)
            {
                if (values[i] > values[j])
                {
                    swap = values[i];
                    values[i] = values[j];
                    values[j] = swap;
                }
            }
        }
    }

    public static double Median(System.Collections.Generic.IList<double> values)
    {
        if (values.Count == 0)
        {
            throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, StringTable.GetLabel(-535533744));
        }

        SortInPlace(ref values);
        // Values 3,1,2,4 sort to 1,2,3,4; middle = 2 and the count is even, so the result is
        // (2+3)/2 = 2.5. For 5,1,3 the result is the element at index 1, which is 3.
        int middle = values.Count / 2;
        // if even, average the two middle values
        if (values.Count % 2 == 0)
        {
            return (values[middle - 1] + values[middle]) / 2.0;
        }

        return values[middle];
    }

    public static double Mean(System.Collections.Generic.IList<double> values)
    {
        if (values.Count == 0)
        {
            throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, StringTable.GetLabel(-535533744));
        }

        double sum = 0.0;
        for (int i = 0; i < values.Count; i++)
        {
            sum += values[i];
        }

        // Empty input throws above, so the division never uses a zero count.
        return sum / values.Count;
    }

    public static double Variance(System.Collections.Generic.IList<double> values, bool sample)
    {
        if (values.Count < 1)
        {
            throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, StringTable.GetLabel(-535533744));
        }

        // Sample variance divides by n − 1, so a single value is reported as a divide-by-zero
        // error instead of computing 0/0.
        if (sample && values.Count == 1)
        {
            throw new SpreadsheetCalculationException(SpreadsheetCalculationError.DivideByZero, StringTable.GetLabel(-535533718));
        }

        double sumOfSquares = 0.0;
        double mean = Mean(values);
        for (int i = 0; i < values.Count; i++)
        {
            sumOfSquares += ((values[i] - mean) * (values[i] - mean));
        }

        // For 2,4,6: the mean is 4 and the squared deviations are 4 + 0 + 4 = 8, so the sample
        // variance is 8/2 = 4 and the population variance is 8/3.
        if (sample)
        {
            return sumOfSquares / (values.Count - 1);
        }

        return sumOfSquares / values.Count;
    }

    public static double StandardDeviation(System.Collections.Generic.IList<double> values, bool sample)
    {
        // Raises the same empty-list and single-sample errors as Variance.
        return Math.Sqrt(Variance(values, sample));
    }

    /// <summary>
    /// Computes the p-value of the Student's t distribution.
    /// </summary>
    public static double StudentTPValue(double t, int degreesOfFreedom, bool oneTailed)
    {
        // Only the magnitude of t matters, because the distribution is symmetric.
        t = Math.Abs(t);
        // Degrees of freedom above 300 are clamped to 300 before the lower-bound check.
        if (degreesOfFreedom > 300)
        {
            degreesOfFreedom = 300;
        }

        if (degreesOfFreedom < 1)
        {
            throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, StringTable.GetLabel(-535533862));
        }

        double probability = 1 - RegularizedIncompleteBeta((double)degreesOfFreedom / 2, 0.5, degreesOfFreedom / (degreesOfFreedom + t * t));
        if (oneTailed)
        {
            return (1 - probability) / 2;
        }

        return 1 - probability;
    }

    public static double StudentTCdf(double t, int degreesOfFreedom)
    {
        if (degreesOfFreedom < 1)
        {
            throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, StringTable.GetLabel(-535533862));
        }

        // x maps t into (0,1) so that Ix(ν/2, ν/2) equals the lower-tail CDF; t = 0 gives x = 0.5
        // and, by symmetry, a result of 0.5.
        double root = Math.Sqrt((t * t) + degreesOfFreedom);
        double x = (t + root) / (2 * root);
        return RegularizedIncompleteBeta((double)degreesOfFreedom / 2, (double)degreesOfFreedom / 2, x);
    }

    public static double StudentTDensity(double t, int degreesOfFreedom)
    {
        // The density is written in logs: ln Γ((ν+1)/2) − ln(√(νπ)·Γ(ν/2)) − ((ν+1)/2)·ln(1 +
        // t²/ν). LogOnePlus keeps precision when t²/ν is small.
        double numerator = LogGamma((degreesOfFreedom + 1) / 2.0);
        double denominator = 0.5 * Math.Log(((double)degreesOfFreedom) * Math.PI) + LogGamma((double)degreesOfFreedom / 2);
        return Math.Exp(numerator - denominator - ((degreesOfFreedom + 1) / 2.0) * LogOnePlus((t * t) / degreesOfFreedom));
    }

    /// <summary>
    /// Standard normal CDF by a five-coefficient polynomial in t = 1/(1 + 0.2316419·|value|), with
    /// separate handling for tails beyond ±7.
    /// </summary>
    public static double NormalCdf(double value)
    {
        double[] coefficients =
        {
            0.319381530,  // a1
            -0.356563782,  // a2
            1.781477937,  // a3
            -1.821255978,  // a4
            1.330274429  // a5
        };
        double result;
        // The far lower tail uses density/√(1 + value²) instead of the polynomial.
        if (value < -7.0)
        {
            result = NormalDensity(value) / Math.Sqrt(1 + value * value);
        }
        else if (value > 7.0)
        {
            // The far upper tail mirrors into the lower-tail branch, recursing exactly once.
            result = 1 - NormalCdf(-value);
        }
        else
        {
            double t = 0.2316419;
            t = 1.0 / (1.0 + t * Math.Abs(value));
            // The polynomial times the density estimates the upper tail at |value|, so t becomes
            // Φ(|value|). At 0 the polynomial sums to about 1.2533, and times 0.39894 that gives
            // 0.5.
            t = 1.0 - NormalDensity(value) * (t * (coefficients[0] + t * (coefficients[1] + t * (coefficients[2] + t * (coefficients[3] + t * coefficients[4])))));
            if (value <= 0)
            {
                // For non-positive input, Φ(value) = 1 − Φ(|value|).
                t = 1 - t;
            }

            result = t;
        }

        return result;
    }

    /// <summary>
    /// Upper-tail probability P(F &gt; x) for ν1 and ν2 degrees of freedom, computed as I(ν2/2,
    /// ν1/2) at ν2/(ν2 + ν1·x).
    /// </summary>
    public static double FDistributionPValue(double x, int degreesOfFreedom1, int degreesOfFreedom2)
    {
        if (x < 0.0)
        {
            throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, StringTable.GetLabel(-535533847));
        }

        if (degreesOfFreedom1 <= 0)
        {
            throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, StringTable.GetLabel(-535534023));
        }

        if (degreesOfFreedom2 <= 0)
        {
            throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, StringTable.GetLabel(-535534002));
        }

        // Both ends are answered directly, before the beta integral would receive 1 or 0.
        if (x == 0.0)
        {
            return 1.0;
        }

        if (x == double.PositiveInfinity)
        {
            return 0.0;
        }

        double probability = RegularizedIncompleteBeta((double)degreesOfFreedom2 / 2, (double)degreesOfFreedom1 / 2, (double)degreesOfFreedom2 / (degreesOfFreedom2 + degreesOfFreedom1 * x));
        return probability;
    }

    /// <summary>
    /// Finds t for which the two-tailed probability of the Student's t distribution is p.
    /// </summary>
    public static double StudentTInverse(double probability, int degreesOfFreedom)
    {
        // Probability 0 means no tail area and so infinite t; probability 1 means the full area
        // and so t = 0.
        if (probability == 0)
        {
            return double.PositiveInfinity;
        }

        if (probability == 1)
        {
            return 0.0;
        }

        if (probability < 0.0 || probability > 1.0)
        {
            throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, StringTable.GetLabel(-535533165));
        }

        // The search interval for t is [0, 100000].
        return StudentTInverseSearch(probability, degreesOfFreedom, 0, 0.0, 100000.0);
    }

    /// <summary>
    /// Recursive bisection on the two-tailed p-value, which falls as t grows: if it is at or below
    /// the target, the answer lies in the lower half. The 101st call returns the midpoint of an
    /// interval 100000/2^100 wide.
    /// </summary>
    public static double StudentTInverseSearch(double probability, int degreesOfFreedom, int depth, double lower, double upper)
    {
        depth++;
        double middle = (lower + upper) / 2;
        double current = StudentTPValue(middle, degreesOfFreedom, false);

        if (depth > 100)
        {
            return middle;
        }

        if (current <= probability)
        {
            return StudentTInverseSearch(probability, degreesOfFreedom, depth, lower, middle);
        }
        else
        {
            return StudentTInverseSearch(probability, degreesOfFreedom, depth, middle, upper);
        }
    }

    /// <summary>
    /// Rational approximation of the inverse standard normal CDF: a central formula for |p − 0.5|
    /// &lt; 0.42 and a polynomial in ln(−ln q) for the tails.
    /// </summary>
    public static double NormalInverse(double probability)
    {
        if (probability < 0.00001 || probability > 0.99999)
        {
            throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, StringTable.GetLabel(-535533090));
        }

        double result;
        double[] tailCoefficients;
        double offset;
        double[] numerator = { 2.50662823884, -18.61500062529, 41.39119773534, -25.44106049637 };
        double[] denominator = { -8.4735109309, 23.08336743743, -21.06224101826, 3.13082909833 };
        tailCoefficients = new double[]
        {
            0.3374754822726147, 0.9761690190917186, 0.1607979714918209, 0.0276438810333863, 0.0038405729373609,
            0.0003951896511919, 3.21767881768E-5, 2.888167364E-7, 3.960315187E-7
        };
        offset = probability - 0.5;
        if (Math.Abs(offset) < 0.42)
        {
            result = offset * offset;
            // Computes offset·N(r)/D(r) with r = offset², where N is cubic and D is quartic with
            // constant term 1; p = 0.5 gives 0.
            result = offset * (((numerator[3] * result + numerator[2]) * result + numerator[1]) * result + numerator[0]) / ((((denominator[3] * result + denominator[2]) * result + denominator[1]) * result + denominator[0]) * result + 1.0);
            return result;
        }

        // The tails work on q, the smaller of p and 1 − p, and then restore the sign, so
        // lower-tail inputs come out negative.
        result = probability;
        if (offset > 0.0)
        {
            result = 1 - probability;
        }

        // For the q this branch receives, between 1e-5 and 0.08, −ln q lies between about 2.5 and
        // 11.5, so the outer log is finite and positive.
        result = Math.Log(-Math.Log(result));
        result = tailCoefficients[0] + result * (tailCoefficients[1] + result * (tailCoefficients[2] + result * (tailCoefficients[3] + result * (tailCoefficients[4] +
                   result * (tailCoefficients[5] + result * (tailCoefficients[6] + result * (tailCoefficients[7] + result * tailCoefficients[8])))))));
        if (offset < 0)
        {
            result = -result;
        }

        return (result);
    }

    /// <summary>
    /// Same scheme as StudentTInverse, applied to the upper-tail F probability and searched on [0,
    /// 10000].
    /// </summary>
    public static double FDistributionInverse(double probability, int degreesOfFreedom1, int degreesOfFreedom2)
    {
        if (probability == 0)
        {
            return double.PositiveInfinity;
        }

        if (probability == 1)
        {
            return 0;
        }

        if (probability < 0.0 || probability > 1.0)
        {
            throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, StringTable.GetLabel(-535533165));
        }

        return FDistributionInverseSearch(probability, degreesOfFreedom1, degreesOfFreedom2, 0, 0.0, 10000);
    }

    /// <summary>
    /// Uses 30 halvings instead of 100: the 31st call returns the midpoint of an interval
    /// 10000/2^30 wide, about 9.3e-6, and the result stays within [0, 10000].
    /// </summary>
    public static double FDistributionInverseSearch(double probability, int degreesOfFreedom1, int degreesOfFreedom2, int depth, double lower, double upper)
    {
        depth++;
        double middle = (lower + upper) / 2;
        double current = FDistributionPValue(middle, degreesOfFreedom1, degreesOfFreedom2);

        if (depth > 30)
        {
            return middle;
        }

        if (current <= probability)
        {
            return FDistributionInverseSearch(probability, degreesOfFreedom1, degreesOfFreedom2, depth, lower, middle);
        }
        else
        {
            return FDistributionInverseSearch(probability, degreesOfFreedom1, degreesOfFreedom2, depth, middle, upper);
        }
    }

    /// <summary>
    /// Least-squares slope Σ(x−x̄)(y−ȳ)/Σ(x−x̄)²: x = 1,2,3 and y = 2,4,6 give 4/2 = 2. knownY
    /// needs at least knownX.Count items. Constant x makes the denominator 0, which yields infinity
    /// or NaN rather than an exception.
    /// </summary>
    public static double Slope(System.Collections.Generic.IList<double> knownY, System.Collections.Generic.IList<double> knownX)
    {
        int i, j;
        double numerator, denominator;
        double meanX = Mean(knownX);
        double meanY = Mean(knownY);
        numerator = 0.0;
        for (i = 0; i < knownX.Count; i++)
        {
            numerator += (knownX[i] - meanX) * (knownY[i] - meanY);
        }

        denominator = 0.0;
        for (j = 0; j < knownX.Count; j++)
        {
            denominator += Math.Pow(knownX[j] - meanX, 2);
        }

        return numerator / denominator;
    }

    public static double Intercept(System.Collections.Generic.IList<double> knownY, System.Collections.Generic.IList<double> knownX)
    {
        double meanX = Mean(knownX);
        double meanY = Mean(knownY);

        double slope = Slope(knownY, knownX);
        // The line passes through the means; the example above gives 4 − 2·2 = 0.
        double intercept = meanY - slope * meanX;
        return intercept;
    }

    /// <summary>
    /// Computes Σxy/Σx²; the same data give 28/14 = 2.
    /// </summary>
    public static double SlopeThroughOrigin(System.Collections.Generic.IList<double> knownY, System.Collections.Generic.IList<double> knownX)
    {
        double sumXY = 0.0;
        double sumXX = 0.0;
        for (int i = 0; i < knownX.Count; i++)
        {
            sumXY += knownX[i] * knownY[i];
            sumXX += knownX[i] * knownX[i];
        }
        // slope with forced zero intercept

        double slope = sumXY / sumXX;

        return slope;
    }

    private static int Factorial(int value)
    {
        if (value != 0)
        {
            return value * Factorial(value - 1);
        }
        return 1;
    }

    /// <summary>
    /// Fifteen-term Maclaurin series for erf. The largest factorial used is 14!, about 8.7e10,
    /// which exceeds int range, so it is accumulated as a double.
    /// </summary>
    public static double ErrorFunction(double value)
    {
        double sum = 0.0;
        double factorial = 1.0;
        for (int n = 0; n < 15; n++)
        {
            if (n > 0)
            {
                // factorial holds n! at step n, built from the previous step's value.
                factorial *= n;
            }

            // The alternating terms grow with |value| before they shrink, so fifteen terms track
            // erf closely only near zero; value = 0 gives 0.
            double numerator = Math.Pow(-1.0, n) * Math.Pow(value, 2.0 * n + 1.0);
            double denominator = factorial * (2 * n + 1);

            sum += numerator / denominator;
        }
        return 2.0 / Math.Sqrt(Math.PI) * sum;
    }

    /// <summary>
    /// Closed-form erf estimate sign(x)·(2/√π)·√(1 − e^(−x²))·(√π/2 + 0.155e^(−x²) −
    /// 0.042625e^(−2x²)). It is 0 at 0 because Math.Sign(0) = 0, and it tends to 1 as |x| grows.
    /// </summary>
    public static double ErrorFunctionSeriesApprox(double value)
    {
        double result = 2 / Math.Sqrt(Math.PI) * Math.Sign(value) * Math.Sqrt(1 - Math.Pow(Math.E, -Math.Pow(value, 2.0))) *
                                (Math.Sqrt(Math.PI) / 2 + 0.155 * Math.Pow(Math.E, -Math.Pow(value, 2.0)) - 0.042625 * Math.Pow(Math.E, -2.0 * Math.Pow(value, 2.0)));
        return result;
    }

    /// <summary>
    /// Normal CDF for a given mean and σ, computed through that estimate; x equal to the mean gives
    /// 0.5.
    /// </summary>
    public static double GeneralNormalCdf(double x, double mean, double standardDeviation)
    {
        double result = 0.5 * (1 + ErrorFunctionSeriesApprox((x - mean) / (standardDeviation * Math.Sqrt(2))));
        return result;
    }

    /// <summary>
    /// σ is a divisor and must be nonzero; at x = mean the result is 1/(σ√(2π)).
    /// </summary>
    public static double GeneralNormalDensity(double x, double mean, double standardDeviation)
    {
        // density at x, with mean and std deviation
        double result = 1 / (standardDeviation * Math.Sqrt(2 * Math.PI)) * Math.Pow(Math.E, -0.5 * Math.Pow((x - mean) / standardDeviation, 2));
        return result;
    }

    /// <summary>
    /// A table hit returns directly, e.g. 0.95 gives 1.96.
    /// </summary>
    public static double ZScoreForConfidence(double confidence)
    {
        double zScore;
        if (ConfidenceZScores.TryGetValue(confidence, out zScore))
        {
            return zScore;
        }
        // The central coverage 2Φ(z) − 1 rises from 0 at z = 0 toward 1 at z = 8, so bisection on
        // [0, 8] stops once the coverage is within 1e-8 of the target.
        Func<double, double> twoTailedProbability = (z) => 1.0 - (1.0 - NormalCdf(z)) * 2;
        return Bisect(0, 8, confidence, 0.00000001, 1000, twoTailedProbability);
    }

    /// <summary>
    /// The direction is fixed once, from the endpoint values, and each step keeps the half that
    /// contains the target. If the tolerance is never met, the last midpoint is returned; a target
    /// beyond the function's range drives the midpoint toward the matching endpoint.
    /// </summary>
    private static double Bisect(double lower, double upper, double target, double tolerance, int maxIterations, Func<double, double> function)
    {
        double low = lower;
        double high = upper;
        bool increasing = function(upper) > function(lower);
        double middle = 0, value = 0;
        int i;
        for (i = 0; i < maxIterations; i++)
        {
            middle = (low + high) / 2;
            value = function(middle);
            if (Math.Abs(target - value) < tolerance)
            {
                return middle;
            }

            if (increasing ? target < value : target > value)
            {
                high = middle;
            }
            else
            {
                low = middle;
            }
        }
        return middle;
    }

    public static System.Collections.Generic.IEnumerable<double> ReverseSolution(double[][] values, double[][] matrix)
    {
        // c = (At*A)^-1 * At * b
        double[][] transposed = WorkbookHelpers.Transpose(matrix);
        // Solves the normal equations: AᵀA is inverted and applied to Aᵀb, and the first row of
        // the product is returned in reverse order.
        double[][] inverse = WorkbookHelpers.Invert(WorkbookHelpers.Multiply(transposed, matrix));
        double[][] product = WorkbookHelpers.Multiply(transposed, values);

        return WorkbookHelpers.Multiply(inverse, product)[0].AsEnumerable().Reverse();
    }

    public static object Percentile(System.Collections.Generic.IList<double> values, double k, PercentileMode mode)
    {
        if (values.Count == 0)
        {
            throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, StringTable.GetLabel(-535533295));
        }

        double position;
        // Sorting a copy leaves the caller's list untouched, unlike Median.
        var sorted = (from value in values orderby value select value).ToList();
        // For 10,20,30,40 and k = 0.25, inclusive mode gives position 0.75 and exclusive mode
        // gives 0.25·5 − 1 = 0.25.
        position = mode == PercentileMode.IncludeAllPoints
            ? k * (sorted.Count - 1)
            : k * (sorted.Count + 1) - 1;

        // Exclusive mode rejects k near the ends: k = 0.1 with four values gives −0.5 and throws.
        if (position < 0 || position > sorted.Count - 1)
        {
            throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, StringTable.GetLabel(-535533250));
        }

        double lowerValue;
        double fraction = position - Math.Floor(position);
        // Calculate index boundaries for interpolation.
        int lowerIndex = (int)Math.Floor(position);
        int upperIndex = (int)Math.Ceiling(position);

        lowerValue = sorted[lowerIndex];
        double upperValue = sorted[upperIndex];
        // Interpolates between neighbours: 10 + (20 − 10)·0.75 = 17.5 inclusive, and 12.5
        // exclusive.
        double result = lowerValue + (upperValue - lowerValue) * fraction;
        return result;
    }

    /// <summary>
    /// Pearson r: the cross-product sum over the root of both squared-deviation sums. x = 1,2,3 and
    /// y = 2,4,6 give 4/√(2·8) = 1, and constant input makes the denominator 0.
    /// </summary>
    public static double Correlation(System.Collections.Generic.IList<double> x, System.Collections.Generic.IList<double> y)
    {
        double meanX = Mean(x);
        double meanY = Mean(y);
        int i;
        double covariance = 0.0;
        for (i = 0; i < x.Count; i++)
        {
            covariance += (x[i] - meanX) * (y[i] - meanY);
        }
        double sumX = x.Select(value => Math.Pow(value - meanX, 2)).Sum();
        double sumY = y.Select(value => Math.Pow(value - meanY, 2)).Sum();
        double denominator = Math.Sqrt(sumX * sumY);

        double correlation = covariance / denominator;
        return correlation;
    }

    /// <summary>
    /// Gives the same value as NormalDensity, computed from π directly.
    /// </summary>
    public static double StandardNormalDensity(double value)
    {
        return Math.Exp(-0.5 * value * value) / Math.Sqrt(2 * Math.PI);
    }

    public static double NormalCdfErf(double value)
    {
        // Inside ±1.4, uses the Maclaurin series for erf(value/√2) through the power-17 term,
        // whose denominators are n!(2n+1), e.g. 4!·9 = 216.
        if (value > -1.4 && value < 1.4)
        {
            double scaled = value / Math.Sqrt(2.0);
            double erf = (2.0 / Math.Sqrt(Math.PI)) * (scaled -
                                 Math.Pow(scaled, 3.0) / 3.0 + Math.Pow(scaled, 5.0) / 10.0
                                 - Math.Pow(scaled, 7.0) / 42.0 + Math.Pow(scaled, 9.0) / 216.0
                                 - (Math.Pow(scaled, 11.0) / 1320.0) + (Math.Pow(scaled, 13.0) / 9360.0) - (Math.Pow(scaled, 15.0) / 75600.0) + (Math.Pow(scaled, 17.0) / 685440.0));
            // erf + (1 − erf)/2 equals (1 + erf)/2, the normal CDF; value 0 gives 0.5.
            return erf + (1 - erf) / 2;
        }
        else
        {
            return 0.5 * (1 + ErrorFunctionApproximation(value / Math.Sqrt(2)));
        }
    }

    /// <summary>
    /// Approximates the error function.
    /// </summary>
    public static double ErrorFunctionApproximation(double value)
    {
        // erf is odd, so the approximation runs on |value| and the sign is reapplied at the end.
        double sign = value < 0.0 ? -1.0 : 1.0;
        value = Math.Abs(value);
        // A&S 7.1.26 constants
        double a5 = 1.061405429;
        double a4 = 1.453152027;
        double a3 = 1.421413741;
        double a2 = 0.284496736;
        double a1 = 0.254829592;
        double t = 1.0 / (1.0 + 0.3275911 * value);
        // At value 0, t = 1 and the polynomial sums to about 0.999999999, so the result is near 0.
        double result = 1.0 - (((((a5 * t - a4)
                     * t + a3)
                     * t - a2) * t + a1)
                     * t * Math.Exp(-value * value));
        return sign * result;
    }
}
