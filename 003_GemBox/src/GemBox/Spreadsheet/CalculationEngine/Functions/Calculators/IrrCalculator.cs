/*
 * Computes an internal rate of return for periodic cash flows by trying up to three searches in
 * turn, each looking for the rate at which the discounted sum of the flows comes near zero.
 * Calculate validates the flows first. It runs the step-halving search when the guess is absent or
 * non-negative, then falls back to Newton-Raphson and finally to bisection, both started from the
 * same guess. Each search reports failure instead of throwing, and Calculate raises the Number
 * error if all of them fail.
 */
using System;
using System.Collections.Generic;

namespace GemBox.Spreadsheet.CalculationEngine.Functions.Calculators
{
    internal static class IrrCalculator
    {
        /// <summary>
        /// Convergence threshold for steps and sums; the step-halving search also treats it as its
        /// smallest allowed step.
        /// </summary>
        private const double tolerance = 0.000001d;
        private const int maxIterations = 100;
        private const double defaultLow = -2.5d;
        private const double defaultHigh = 2.5d;

        private static void CheckValues(IList<double> values)
        {
            if (values.Count < 2)
            {
                throw new SpreadsheetCalculationException(
                    SpreadsheetCalculationError.Number,
                    "Value range must contain at least two values.");
            }
            var foundPositive = false;
            var foundNegative = false;
            for (var i = 0; i < values.Count; i++)
            {
                var value = values[i];
                if (!foundPositive && value > 0d)
                    foundPositive = true;
                else if (!foundNegative && value < 0d)
                    foundNegative = true;
            }
            if (!foundPositive || !foundNegative)
            {
                throw new SpreadsheetCalculationException(
                    SpreadsheetCalculationError.Number,
                    "Value range must contain at least one positive and one negative value.");
            }
        }

        /// <summary>
        /// Builds a starting rate from the first two non-zero flows: for [-100, 110] it returns -(1
        /// + 110 / -100) = 0.1. CheckValues ensures two non-zero flows exist, so the divisor is
        /// never zero.
        /// </summary>
        private static double GetDefaultGuess(IList<double> cashFlow)
        {
            var negative = 0d;
            var positive = 0d;
            foreach (var cashFlowItem in cashFlow)
            {
                if (cashFlowItem != 0)
                {
                    if (negative == 0)
                        negative = cashFlowItem;
                    else
                    {
                        if (positive != 0)
                            break;
                        positive = cashFlowItem;
                    }
                }
            }
            return -(1 + positive / negative);
        }

        /// <summary>
        /// Iterates result = guess - f / df, where f sums each flow divided by (1 + guess)^period,
        /// until two successive rates differ by at most the tolerance. On failure result keeps the
        /// last iterate.
        /// </summary>
        private static bool TryCalculateNewtonRaphson(IList<double> cashFlow, ref double result)
        {
            var i = 0;
            var guess = result;
            while (i++ < maxIterations)
            {
                var f = 0d;
                var df = 0d;
                var factor = guess + 1d;
                for (var j = 0; j < cashFlow.Count; j++)
                {
                    f += cashFlow[j] / Math.Pow(factor, j);
                    df += -j * cashFlow[j] / Math.Pow(factor, j);
                }
                result = guess - (f / df);
                if (Math.Abs(result - guess) <= tolerance)
                    return true;
                guess = result;
            }
            return false;
        }

        /// <summary>
        /// Moves a rate toward a discounted sum within 0.01 of zero, using irrGuess as a step that
        /// is halved whenever the sum turns negative. For [-100, 110] with guess 0.1 the first pass
        /// gives -100 + 110 / 1.1 = 0, so 0.1 is returned at once. Returns false, with result NaN,
        /// when the first flow is zero or no stopping test is met within 101 passes.
        /// </summary>
        public static bool TryCalculateNewtonRaphson2(IList<double> cashFlows, double irrGuess, out double result)
        {
            result = double.NaN;
            if (cashFlows[0] != 0)
            {
                var count = cashFlows.Count;
                double sum = 0;
                for (var i = 0; i < count; i++)
                {
                    sum += cashFlows[i];
                }
                // A negative total of the flows starts the search at the negated guess.
                var rate = (sum < 0) ? (-1 * irrGuess) : irrGuess;
                var initialCashFlow = cashFlows[0];
                var wasNegative = false;
                double npv = 0;
                for (var j = 0; j <= maxIterations; j++)
                {
                    npv = initialCashFlow;
                    for (var k = 1; k < count; k++)
                    {
                        npv += cashFlows[k] / Math.Pow(1 + rate, k);
                    }
                    if (Math.Abs(npv) < 0.01)
                    {
                        result = rate;
                        break;
                    }
                    // A positive sum raises the rate by the step; right after a negative sum the
                    // step is halved first and then trimmed by the tolerance.
                    if (npv > 0)
                    {
                        if (wasNegative)
                            irrGuess /= 2;
                        rate += irrGuess;
                        if (wasNegative)
                        {
                            irrGuess -= tolerance;
                            wasNegative = false;
                        }
                    }
                    else
                    {
                        irrGuess /= 2;
                        rate -= irrGuess;
                        wasNegative = true;
                    }
                    // Once the step has shrunk to the tolerance, the current rate is accepted even
                    // if the sum is not yet within 0.01.
                    if (irrGuess <= tolerance)
                    {
                        result = rate;
                        break;
                    }
                }
            }
            return !double.IsNaN(result);
        }

        /// <summary>
        /// Keeps a bracket at least as wide as [-2.5, 2.5] and moves the evaluation point to its
        /// midpoint each pass, stopping when the sum is within the tolerance of zero.
        /// </summary>
        private static bool TryCalculateBisection(IList<double> cashFlow, ref double result)
        {
            var i = 0;
            var lastF = 0d;
            var low = Math.Min(result, defaultLow);
            var high = Math.Max(result, defaultHigh);
            while (i++ < maxIterations)
            {
                var f = 0d;
                var factor = result + 1d;
                for (var j = 0; j < cashFlow.Count; j++)
                {
                    f += cashFlow[j] / Math.Pow(factor, j);
                }
                if (Math.Abs(f) < tolerance)
                    return true;
                if (i > 0)
                {
                    // If the sum rose and both values are negative, the point becomes the upper
                    // bound, otherwise the lower; if it did not rise, both positive makes it the
                    // lower bound, otherwise the upper.
                    if (lastF < f)
                    {
                        if (lastF < 0 && f < 0)
                            high = result;
                        else
                            low = result;
                    }
                    else
                    {
                        if (lastF > 0 && f > 0)
                            low = result;
                        else
                            high = result;
                    }
                }
                lastF = f;
                result = (low + high) / 2d;
            }
            return false;
        }

        public static double Calculate(IList<double> cashFlow, double? guess)
        {
            CheckValues(cashFlow);
            double result;
            // The step-halving search is skipped for negative guesses; without a guess it starts
            // from 0.1.
            if ((guess == null || guess.Value >= 0) &&
                TryCalculateNewtonRaphson2(cashFlow, guess != null ? guess.Value : 0.1d, out result))
            {
                return result;
            }
            if (guess == null)
                guess = GetDefaultGuess(cashFlow);
            result = guess.Value;
            if (TryCalculateNewtonRaphson(cashFlow, ref result))
                return result;
            // Restores the starting guess, because the Newton-Raphson attempt left its last
            // iterate in result.
            result = guess.Value;
            if (TryCalculateBisection(cashFlow, ref result))
                return result;
            throw new SpreadsheetCalculationException(
                SpreadsheetCalculationError.Number,
                "Maximum number of iterations reached.");
        }
    }
}
