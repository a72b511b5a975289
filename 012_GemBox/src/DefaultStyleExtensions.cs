/*
 * Extension methods that style an element with an ayf built from ElementLayout.akyr of that same
 * element, with or without an explicit placement.
 */
using Dp = Element3;


internal static class DefaultStyleExtensions
{
    public static Dp WithDefaultStyle(this Dp element)
    {
        return element.__n008d837d91db9d0538987f45(new ayf(ElementLayout.akyr(element)));
    }

    public static Dp WithDefaultStyle(this Dp element, Placement placement)
    {
        return element.__n008d837d91db9d0538987f45(new ayf(ElementLayout.akyr(element)), placement);
    }
}
