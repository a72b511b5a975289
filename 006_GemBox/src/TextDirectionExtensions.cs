/*
 * Small inlined checks that sort FormulaSource values into horizontal, vertical and vertical mixed
 * directions.
 */
using System.Runtime.CompilerServices;

internal static class TextDirectionExtensions
{
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsHorizontalDirection(this FormulaSource direction)
    {
        // The unsigned cast makes only the underlying values 0 and 1 count as horizontal; negative
        // values wrap to large numbers and fail the test.
        return (uint)direction <= 1U;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsVerticalNonMixed(this FormulaSource direction)
    {
        return direction == FormulaSource.VerticalLeftRight || direction == FormulaSource.VerticalRightLeft;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsVerticalMixed(this FormulaSource direction)
    {
        return direction == FormulaSource.VerticalMixedLeftRight || direction == FormulaSource.VerticalMixedRightLeft;
    }
}
