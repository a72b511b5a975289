/// <summary>
/// Extension methods that attach a ProcessorFactory3, built from a shape and a color, to an
/// Element3: through With, or through WithOption when a placement is given. Overloads without a
/// shape pass ElementLayout.akyr(element) in its place.
/// </summary>
static class ElementExtensions3
{
    public static Element3 AddElement(this Element3 element, Color3 color)
    {
        return AddElement(element, ElementLayout.akyr(element), color);
    }

    public static Element3 AddElement(this Element3 element, Color3 color, Placement placement)
    {
        return AddElement(element, ElementLayout.akyr(element), color, placement);
    }

    public static Element3 AddElement(this Element3 element, Shape shape, Color3 color)
    {
        return element.With(new ProcessorFactory3(shape, color));
    }

    public static Element3 AddElement(this Element3 element, Shape shape, Color3 color, Placement placement)
    {
        return element.WithOption(new ProcessorFactory3(shape, color), placement);
    }
}
