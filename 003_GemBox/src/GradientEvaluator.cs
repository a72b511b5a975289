/*
 * Interpolates per-channel values over a triangle. Each of the three arrays holds one value per
 * output channel for one corner, and a point inside yields weights that blend those corner values.
 */
using System;

internal sealed class GradientEvaluator : TriangleBounds
{
    private readonly double[] firstValues;

    private readonly double[] secondValues;

    private readonly double[] thirdValues;

    public GradientEvaluator(double value0, double value1, double value2, double value3, double value4, double value5, double value6, double value7, double value8, double value9, double value10, double[] first, double[] second, double[] third)
        : base(value0, value1, value2, value3, value4, value5, value6, value7, value8, value9, value10)
    {
        firstValues = first;
        secondValues = second;
        thirdValues = third;
    }

    /// <summary>
    /// Output is written only when both checks pass. Otherwise the method returns false and leaves
    /// output untouched. Each corner array must hold at least output.Length values.
    /// </summary>
    public override bool __n74dace269a45bbcb225e6e06(double x, double y, Span<double> output)
    {
        double u, v, w;
        if (ascb(x, y) && ContainsPoint(x, y, out u, out v, out w))
        {
            for (int i = 0; i < output.Length; i++)
                output[i] = TriangleBounds.DotProduct(u, v, w, firstValues[i], secondValues[i], thirdValues[i]);

            return true;
        }

        return false;
    }
}
