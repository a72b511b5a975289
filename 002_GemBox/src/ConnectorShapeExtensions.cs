/*
 * Inlined predicates that sort TextFlowDirection values into groups: horizontal with left-to-right
 * vertical, the two plain vertical directions, and the two mixed vertical directions.
 */
using System.Runtime.CompilerServices;

#nullable disable
internal static class ConnectorShapeExtensions
{
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsFirstPair(this TextFlowDirection a)
    {
        return a == TextFlowDirection.Horizontal || a == TextFlowDirection.VerticalLeftRight;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsVerticalSymmetric(this TextFlowDirection a)
    {
        // VerticalLeftRight is in both this group and the IsFirstPair group, so these predicates
        // overlap and do not split the enum into separate parts.
        return a == TextFlowDirection.VerticalLeftRight || a == TextFlowDirection.VerticalRightLeft;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsVerticalMixed(this TextFlowDirection a)
    {
        return a == TextFlowDirection.VerticalMixedLeftRight || a == TextFlowDirection.VerticalMixedRightLeft;
    }
}
