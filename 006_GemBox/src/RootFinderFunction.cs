/*
 * A ColorConverter whose eleven coefficients go to the base class, extended with three axis scales
 * and a ColorTransform. Evaluation at (x, y) runs through base checks and a scaled value before
 * the transform fills the output.
 */
using System;

internal sealed class RootFinderFunction(
    double coefficient1,
    double coefficient2,
    double coefficient3,
    double coefficient4,
    double coefficient5,
    double coefficient6,
    double coefficient7,
    double coefficient8,
    double coefficient9,
    double coefficient10,
    double coefficient11,
    double xScale,
    double yScale,
    double zScale,
    ColorTransform colorTransform)
    : ColorConverter(coefficient1, coefficient2, coefficient3, coefficient4, coefficient5, coefficient6, coefficient7, coefficient8, coefficient9, coefficient10, coefficient11)
{
    #region Instance fields

    private readonly ColorTransform transform = colorTransform;
    private readonly double scaleX = xScale;
    private readonly double scaleY = yScale;
    private readonly double scaleZ = zScale;

    #endregion

    #region Instance methods

    /// <summary>
    /// Proceeds only when bkqr accepts (x, y) and aqmt yields three values. Those values and the
    /// three scales go into aqmu, whose single result becomes a one-element input span. In every
    /// other case this returns false and the transform is not called.
    /// </summary>
    public override bool __n9dffe95083a0a9854ea91e2b(double x, double y, Span<double> output)
    {
        if (bkqr(x, y) && aqmt(x, y, out double first, out double second, out double third))
        {
            Span<double> input = [aqmu(first, second, third, scaleX, scaleY, scaleZ)];

            // The result is inverted, so this reports true exactly when the transform call returns
            // false.
            return !transform.__n21ef6cd03a01e725ded4a15c(input, output, out _);
        }

        return false;
    }

    #endregion
}
