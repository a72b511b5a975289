/*
 * Sorts FilterSettings values into three pairs: NonZero with EvenOdd, the two vertical left-right
 * orders, and the two vertical mixed orders. Each helper is an inlined two-value equality test,
 * and any other value makes all three return false.
 */
using System.Runtime.CompilerServices;

internal static class EdgeKindExtensions
{
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsPrimaryEdge(this FilterSettings fillRule)
    {
        return fillRule == FilterSettings.NonZero || fillRule == FilterSettings.EvenOdd;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsVerticalBoundary(this FilterSettings fillRule)
    {
        return fillRule == FilterSettings.VerticalLeftRight || fillRule == FilterSettings.VerticalRightLeft;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsVerticalMixed(this FilterSettings fillRule)
    {
        return fillRule == FilterSettings.VerticalMixedLeftRight || fillRule == FilterSettings.VerticalMixedRightLeft;
    }
}
