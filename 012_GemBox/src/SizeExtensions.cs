/// <summary>
/// Turns an Extent's width and height into a Handle or a Placement, and gives Element3 ApplyEffect
/// overloads that each build one LuminanceEffect, hand it to the image's Apply method and return
/// Apply's result.
/// </summary>
internal static class SizeExtensions
{
    public static Handle ToSize(this Extent image)
    {
        return new Handle(image.GetWidth(), image.GetHeight());
    }

    /// <summary>
    /// The placement always starts at 0, 0, so an Extent 640 wide and 480 high gives Placement(0,
    /// 0, 640, 480).
    /// </summary>
    public static Placement ToRect(this Extent image)
    {
        return new Placement(0, 0, image.GetWidth(), image.GetHeight());
    }
}

internal static class EffectExtensions2
{
    /// <summary>
    /// Leaving out the mode, here and in every other overload without one, selects
    /// ColorMode.Luminance.
    /// </summary>
    public static Element3 ApplyEffect(this Element3 image, float amount)
    {
        return image.Apply(new LuminanceEffect(amount, ColorMode.Luminance));
    }

    public static Element3 ApplyEffect(this Element3 image, float amount, ColorMode mode)
    {
        return image.Apply(new LuminanceEffect(amount, mode));
    }

    /// <summary>
    /// Overloads that take a Placement pass it to Apply as a second argument after the effect.
    /// </summary>
    public static Element3 ApplyEffect(this Element3 image, float amount, Placement region)
    {
        return image.Apply(new LuminanceEffect(amount, ColorMode.Luminance), region);
    }

    public static Element3 ApplyEffect(this Element3 image, float amount, ColorMode mode, Placement region)
    {
        return image.Apply(new LuminanceEffect(amount, mode), region);
    }

    /// <summary>
    /// The center and radius colors go to the LuminanceEffect constructor ahead of the mode.
    /// </summary>
    public static Element3 ApplyEffect(this Element3 image, float amount, Color3 center, Color3 radius)
    {
        return image.Apply(new LuminanceEffect(amount, center, radius, ColorMode.Luminance));
    }

    public static Element3 ApplyEffect(this Element3 image, float amount, Color3 center, Color3 radius, ColorMode mode)
    {
        return image.Apply(new LuminanceEffect(amount, center, radius, mode));
    }

    public static Element3 ApplyEffect(this Element3 image, float amount, Color3 center, Color3 radius, Placement region)
    {
        return image.Apply(new LuminanceEffect(amount, center, radius, ColorMode.Luminance), region);
    }

    public static Element3 ApplyEffect(this Element3 image, float amount, Color3 center, Color3 radius, ColorMode mode, Placement region)
    {
        return image.Apply(new LuminanceEffect(amount, center, radius, mode), region);
    }
}
