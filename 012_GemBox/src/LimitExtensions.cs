/// <summary>
/// Adds a LimitEffect to an element, either directly through With or at a given Placement through
/// WithOption; overloads without numbers use 10 and 15.
/// </summary>
internal static class LimitExtensions
{
    public static Element3 Limit(this Element3 element)
        => element.Limit(10, 15);

    public static Element3 Limit(this Element3 element, Placement placement)
        => element.Limit(10, 15, placement);

    public static Element3 Limit(this Element3 element, int first, int second)
        => element.With(new LimitEffect(first, second));

    public static Element3 Limit(this Element3 element, int first, int second, Placement placement)
        => element.WithOption(new LimitEffect(first, second), placement);
}
