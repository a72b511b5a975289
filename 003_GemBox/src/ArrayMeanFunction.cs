/// <summary>
/// Averages an array of numbers with MathFunctions.Mean, and returns 0 for an empty array instead
/// of calling it.
/// </summary>
internal sealed class ArrayMeanFunction : ProviderBase {
    public ArrayMeanFunction() {}

    protected internal override double Evaluate(double[] values) {
        if (values.Length == 0) {
            return 0d;
        }
        return MathFunctions.Mean(values);
    }
}
