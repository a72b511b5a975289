/// <summary>
/// Produces one double from an array of doubles by passing it straight to MathFunctions2.ause.
/// </summary>
internal sealed class DoubleArrayEvaluator : ArrayFunctionBase {
    protected internal override double Evaluate(double[] values) {
        return MathFunctions2.ause(values);
    }
}
