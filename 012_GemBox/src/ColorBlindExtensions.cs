/// <summary>
/// Adds a simulated color vision deficiency to an Element3 by turning a ColorBlindnessType into a
/// matching effect object. The effect is attached either with With or, when a placement is given,
/// with WithOption.
/// </summary>
internal static class ColorBlindExtensions {
    /// <summary>
    /// Simulates the specified color vision deficiency.
    /// </summary>
    public static Element3 SimulateColorBlindness(this Element3 element, ColorBlindnessType type)
    {
        return element.With(CreateEffect(type));
    }

    /// <summary>
    /// Simulates the specified color vision deficiency with the specified placement.
    /// </summary>
    public static Element3 SimulateColorBlindness(this Element3 element, ColorBlindnessType type, Placement placement)
    {
        return element.WithOption(CreateEffect(type), placement);
    }

    private static IEffect CreateEffect(ColorBlindnessType type) {
        // The default branch covers Tritanopia and also any value not listed, including undefined
        // enum values, so every input yields an effect and none throws.
        switch (type) {
        case ColorBlindnessType.Achromatomaly:
            return new AchromatomalyEffect();
        case ColorBlindnessType.Achromatopsia:
            return new AchromatopsiaEffect();
        case ColorBlindnessType.Deuteranomaly:
            return new DeuteranomalyEffect();
        case ColorBlindnessType.Deuteranopia:
            return new DeuteranopiaEffect();
        case ColorBlindnessType.Protanomaly:
            return new ProtanomalyEffect();
        case ColorBlindnessType.Protanopia:
            return new ProtanopiaEffect();
        case ColorBlindnessType.Tritanomaly:
            return new TritanomalyEffect();
        default:
            return new TritanopiaEffect();
        }
    }
}
