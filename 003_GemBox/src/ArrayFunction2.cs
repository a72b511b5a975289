/// <summary>
/// Reduces a numeric array to one double by delegating to MathFunctions2.ausj.
/// </summary>
internal sealed class ArrayFunction2 : ArrayFunctionBase {
    public ArrayFunction2() {
    }

    protected internal override double ComputeValue(double[] values) {
        return MathFunctions2.ausj(values);
    }
}
