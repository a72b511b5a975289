/// <summary>
/// Rounds a number away from zero to the nearest odd integer.
/// </summary>
internal sealed class OddFunction : MathFunctionBase {
    /// <summary>
    /// Initializes a new instance of the <see cref="OddFunction"/> class.
    /// </summary>
    public OddFunction() { }

    /// <summary>
    /// Invokes the function using the specified x.
    /// </summary>
    /// <param name="a">The x.</param>
    /// <returns></returns>
    public override double Evaluate(double a) {
        // Zero maps to 1; negatives mirror positives.
        if (a == 0d) {
            return 1d;
        }
        long result;
        if (a > 0d) {
            result = RoundUpToOdd(a);
        } else {
            result = -RoundUpToOdd(-a);
        }
        return result;
    }

    private static long RoundUpToOdd(double a) {
        // Adding one and then clearing bit 0 finds the even floor. For example, 2.3 gives 3.3,
        // then 2, returned as 3; exactly 3 gives 4, returned as 3.
        double num = a + 1.0;
        long num2 = (long)num & -2L;
        if (num2 == num) {
            return num2 - 1;
        }
        return num2 + 1;
    }
}
