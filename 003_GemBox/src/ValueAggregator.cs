/// <summary>
/// Array function returning MathFunctions.Aggregate of the values, or 0 for an empty array.
/// </summary>
internal sealed class ValueAggregator : ArrayFunctionBase {
    public ValueAggregator() {
    }
    protected internal override double ComputeValue(double[] values) {
        if (values.Length == 0) {
            return 0.0;
        }
        return MathFunctions.Aggregate(values);
    }
}
