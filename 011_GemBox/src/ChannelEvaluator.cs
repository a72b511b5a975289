/*
 * Evaluates a multi-channel function at a 2D point. The GridFunction base locates the point, and
 * the resulting weights blend three per-channel coefficient arrays.
 */
using System;

internal sealed class ChannelEvaluator : GridFunction
{

    private readonly double[] firstCoefficients;
    private readonly double[] secondCoefficients;
    private readonly double[] thirdCoefficients;

    public ChannelEvaluator(double c0, double c1, double c2, double c3, double c4, double c5, double c6, double c7, double c8, double c9, double c10, double[] first, double[] second, double[] third)
        : base(c0, c1, c2, c3, c4, c5, c6, c7, c8, c9, c10)
    {
        firstCoefficients = first;
        secondCoefficients = second;
        thirdCoefficients = third;
    }

    public override bool TryEvaluate(double x, double y, Span<double> output)
    {
        // Both checks must pass. A point outside the domain, or one TryLocate cannot place, leaves
        // output untouched and returns false.
        if (IsInDomain(x, y) && TryLocate(x, y, out var u, out var v, out var w))
        {
            for (int i = 0; i < output.Length; i++)
            {
                // Writes one value per output slot, so each coefficient array needs at least
                // output.Length entries or the array indexing throws.
                output[i] = GridFunction.Interpolate(u, v, w, firstCoefficients[i], secondCoefficients[i], thirdCoefficients[i]);
            }
            return true;
        }
        return false;
    }

}
