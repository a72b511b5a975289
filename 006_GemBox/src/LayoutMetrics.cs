/// <summary>
/// Two static formulas on a FloatVector3; each returns a fixed value when the vector equals
/// StandardIlluminants.IlluminantC and otherwise scales the sum of two components.
/// </summary>
internal abstract class LayoutMetrics
{
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static float GetWidth(FloatVector3 vector)
    {
        if (vector.Equals(StandardIlluminants.IlluminantC))
        {
            return 175;
        }

        // E.g. actk 1 and actl 1 give 88.36599 × 2 = 176.73198.
        return 88.36599f * (vector.actk + vector.actl);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static float GetHeight(FloatVector3 vector)
    {
        if (vector == StandardIlluminants.IlluminantC)
        {
            return 70;
        }

        return 32.0939f * (vector.actl + vector.actm);
    }
}
