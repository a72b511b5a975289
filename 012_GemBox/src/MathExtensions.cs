/// <summary>
/// Rounds half away from zero: 2.5 gives 3 and -2.5 gives -3.
/// </summary>
internal static class MathExtensions
{
    public static int RoundToInt(this double value)
        => (int)(value > 0 ? value + 0.5 : value - 0.5);
}
