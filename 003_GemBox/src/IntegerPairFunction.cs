/// <summary>
/// Applies MathFunctions.ComputeIntegerPair to two numbers truncated to int, and rejects either one
/// above 2,147,483,647 with the Number error before the cast.
/// </summary>
internal sealed class IntegerPairFunction : BinaryNumericFunction {
    public IntegerPairFunction() {}

    public override double Compute(double first, double second) {
        if (first > 2.147483647E+09d || second > 2.147483647E+09d) {
            throw new CodedException(ErrorValue.Number);
        }
        return MathFunctions.ComputeIntegerPair((int)first, (int)second);
    }
}
