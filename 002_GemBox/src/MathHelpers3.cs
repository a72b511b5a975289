
internal sealed class MathHelpers3
{
    public MathHelpers3()
    {
    }
    /// <summary>
    /// Negative inputs are raised to 0 before taking the logarithm. When the result is infinite or
    /// NaN (for example log of 0), the clamped input is returned instead.
    /// </summary>
    internal static double SafeLog(double x, double @base)
    {
        if (x < 0)
            x = 0;
        double logResult = System.Math.Log(x, @base);
        if (double.IsInfinity(logResult) || double.IsNaN(logResult))
            return x;
        return logResult;
    }
    /// <summary>
    /// The argument order is reversed compared with Math.Pow, so this returns base raised to the
    /// power x.
    /// </summary>
    public static double SafePow(double x, double @base) => System.Math.Pow(@base, x);
}
