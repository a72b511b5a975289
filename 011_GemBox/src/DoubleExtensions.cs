/// <summary>
/// Rounds a double to the nearest int, with halves going away from zero.
/// </summary>
internal static class DoubleExtensions
{
    public static int RoundToInt(this double x)
    {
        // Example: 2.5 becomes 3.0 and truncates to 3; -2.5 becomes -3.0 and truncates to -3.
        return (int)(x > 0 ? x + 0.5 : x - 0.5);
    }
}
