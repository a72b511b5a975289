/// <summary>
/// Converts typographic points to inches at 72 per inch; 144 points gives 2.
/// </summary>
internal static class UnitConverter
{
    public static double PointsToInches(double num) => num / 72;
}
