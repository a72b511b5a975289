using System;

/// <summary>
/// Performs a hyperbolic tangent operation.
/// </summary>
internal sealed class TanhFunction : MathFunctionBase {
    /// <summary>
    /// The result lies in -1..1; infinities give ±1 and NaN stays NaN.
    /// </summary>
    public override double Evaluate(double x) {
        return Math.Tanh(x);
    }
}
