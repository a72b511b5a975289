/// <summary>
/// Implements the numeric range contract as an empty case: step is zero, no values are ever
/// produced or in range, and normalization returns input unchanged.
/// </summary>
internal sealed class NoneStep : INumericRange
{
    public NoneStep() : base()
    {
    }
    [System.Runtime.CompilerServices.SpecialName]
    public double GetStep()
    {
        return 0d;
    }
    /// <summary>
    /// Start, end and maxCount are ignored, so every call yields an empty sequence.
    /// </summary>
    public System.Collections.Generic.IEnumerable<double> GetRange(double start, double end, int maxCount = 0)
    {
        return System.Array.Empty<double>();
    }
    public bool IsInRange(double start, double end)
    {
        return false;
    }
    public double Normalize(double value)
    {
        return value;
    }
}
