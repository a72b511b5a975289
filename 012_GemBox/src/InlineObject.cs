/// <summary>
/// Exposes two BreakStrength values, an alpha flag, a conversion with a remainder, and a Bounds
/// result.
/// </summary>
internal interface InlineObject
{
    BreakStrength PrimaryColor();

    BreakStrength SecondaryColor();

    bool HasAlpha();

    DoubleSize Convert(double value, out double remainder);

    Bounds Apply(bool value);
}
