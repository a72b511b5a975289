/*
 * Extension overloads turn an optional shape, color, size and placement into a ShapeEffect and
 * pass it to the element through __n008d837d91db9d0538987f45. Overloads without a shape use the
 * value that ElementLayout.akyr returns for the element and then fall through to the shape
 * overloads. A missing color becomes Color3.etl and a missing size becomes Measure.ifl(0.5f),
 * while a size given as a Single goes through Measure.ifn.
 */
using System;

internal static class DrawingExtensions
{
    public static Element3 ApplyEffect(this Element3 element)
    {
        return element.ApplyEffect(ElementLayout.akyr(element));
    }
    
    public static Element3 ApplyEffect(this Element3 element, Color3 color)
    {
        return element.ApplyEffect(ElementLayout.akyr(element), color);
    }
    
    public static Element3 ApplyEffect(this Element3 element, Single size)
    {
        return element.ApplyEffect(ElementLayout.akyr(element), size);
    }
    
    public static Element3 ApplyEffect(this Element3 element, Placement placement)
    {
        return element.ApplyEffect(ElementLayout.akyr(element), placement);
    }
    
    public static Element3 ApplyEffect(this Element3 element, Color3 color, Single size, Placement placement)
    {
        return element.ApplyEffect(ElementLayout.akyr(element), color, size, placement);
    }

    public static Element3 ApplyEffect(this Element3 element, Shape shape)
    {
        // The default size is built with Measure.ifl, whereas a size passed by the caller is
        // wrapped with Measure.ifn in the overloads below.
        return element.ApplyEffect(shape, Color3.etl, Measure.ifl(0.5f));
    }
    
    public static Element3 ApplyEffect(this Element3 element, Shape shape, Color3 color)
    {
        return element.ApplyEffect(shape, color, Measure.ifl(0.5f));
    }
    
    public static Element3 ApplyEffect(this Element3 element, Shape shape, Single size)
    {
        return element.ApplyEffect(shape, Color3.etl, Measure.ifn(size));
    }
    
    public static Element3 ApplyEffect(this Element3 element, Shape shape, Placement placement)
    {
        return element.ApplyEffect(shape, Color3.etl, Measure.ifl(0.5f), placement);
    }
    
    public static Element3 ApplyEffect(this Element3 element, Shape shape, Color3 color, Single size, Placement placement)
    {
        return element.ApplyEffect(shape, color, Measure.ifn(size), placement);
    }

    /// <summary>
    /// The two private overloads end every chain of calls. This one passes the placement on; the
    /// one below uses the form of the element call that takes no placement.
    /// </summary>
    private static Element3 ApplyEffect(this Element3 element, Shape shape, Color3 color, Measure size, Placement placement)
    {
        return element.__n008d837d91db9d0538987f45(new ShapeEffect(shape, color, size), placement);
    }

    private static Element3 ApplyEffect(this Element3 element, Shape shape, Color3 color, Measure size)
    {
        return element.__n008d837d91db9d0538987f45(new ShapeEffect(shape, color, size));
    }
}
