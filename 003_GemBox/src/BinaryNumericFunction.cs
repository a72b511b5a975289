/// <summary>
/// Base for two-argument numeric functions: c and d are evaluated in order with a and b, Compute
/// combines them, and the result must be finite. Any CodedException returns its error value
/// instead.
/// </summary>
internal abstract class BinaryNumericFunction : FormulaFunctionBase {
	public abstract double Compute(double p0, double p1);

	protected BinaryNumericFunction() {
	}

	public override Expression __n0ad612ea67b5ee175f5522c5(int a, int b, Expression c, Expression d) {
		double result;
		try {
			double first = FormulaFunction.EvaluateChecked(c, a, b);
			double second = FormulaFunction.EvaluateChecked(d, a, b);
			result = Compute(first, second);
			FormulaFunction.EnsureFinite(result);
		}
		catch (CodedException e) {
			return e.Error();
		}
		return new NumberValue(result);
	}
}
