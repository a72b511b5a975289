/// <summary>
/// Passes an array to MathFunctions.CalculateArray, and raises the divide-by-zero error for an
/// empty array instead.
/// </summary>
internal sealed class NonEmptyArrayFunction : ArrayFunctionBase {
    public NonEmptyArrayFunction() {}

    protected internal override double Evaluate(double[] values) {
        if (values.Length < 1) {
            throw new CodedException(ErrorValue.DivideByZero);
        }
        return MathFunctions.CalculateArray(values);
    }
}
