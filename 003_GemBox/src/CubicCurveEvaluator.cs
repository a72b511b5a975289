/// <summary>
/// Returns whatever FinanceCalculator.PresentValue gives for all five arguments, passed unchanged.
/// </summary>
internal sealed class CubicCurveEvaluator : NumericFunctionBase {
    public override double Evaluate(double a, double b, double c, double d, bool e) {
        return FinanceCalculator.PresentValue(a, b, c, d, e);
    }
}
