/// <summary>
/// Shared float thresholds: a 0.001 tolerance and a 1E-16 epsilon.
/// </summary>
internal static class NumericLimits
{
    public static readonly float Tolerance = 0.001f;
    
    public static readonly float Epsilon = 1E-16f;
}
