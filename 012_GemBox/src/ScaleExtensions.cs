/*
 * Extension methods that apply a cnv built from a scale factor to an element, optionally at a
 * given placement.
 */
using Dp = Element3;


internal static class ScaleExtensions
{
    public static Dp WithScale(this Dp element, float scale)
    {
        return element.__n008d837d91db9d0538987f45(new cnv(scale));
    }

    public static Dp WithScale(this Dp element, float scale, Placement placement)
    {
        return element.__n008d837d91db9d0538987f45(new cnv(scale), placement);
    }
}
