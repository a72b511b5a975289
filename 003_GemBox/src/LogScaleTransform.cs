/*
 * Maps values onto a logarithmic scale via a shared divisor.
 */
using System;

internal sealed class LogScaleTransform : MathFunctionBase
{
    public LogScaleTransform()
    {
    }

    public override double Transform(double value)
    {
        // Math.Log returns NaN for negatives and negative infinity for zero.
        return Math.Log(value) / FormulaFunction.LogBase;
    }
}
