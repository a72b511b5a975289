/*
 * Abstract base with two static size estimates from a Paint2. WhitePoint03 gets fixed results of
 * 175 and 70; any other paint gets a constant times a sum of two of its fields.
 */
using System.Runtime.CompilerServices;

abstract class LayoutMetrics2
{
    protected LayoutMetrics2()
    {
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float ComputeWidth(Paint2 paint)
    {
        if (paint.Equals(WhitePoints.WhitePoint03))
        {
            return 175;
        }
        else
        {
            return 88.36599f * (paint.agui + paint.aguj);
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float ComputeHeight(Paint2 paint)
    {
        if (paint == WhitePoints.WhitePoint03)
        {
            return 70f;
        }
        else
        {
            // For example, aguj + aguk of 2 gives 64.1878.
            return 32.0939f * (paint.aguj + paint.aguk);
        }
    }
}
