/// <summary>
/// Adds a colour-blindness simulation to graphics builders. Each public overload turns the hht
/// value into a content operator and returns a copy of the builder carrying that operator, and one
/// overload also passes processing options.
/// </summary>
internal static class ColorBlindnessExtensions
{
    public static IGraphicsBuilder ApplyColorBlindness(this IGraphicsBuilder builder, hht type)
    {
        return builder.CloneWith(CreateOperator(type));
    }

    public static IGraphicsBuilder ApplyColorBlindness(this IGraphicsBuilder builder, hht type, ProcessingOptions options)
    {
        return builder.CloneWithOptions(CreateOperator(type), options);
    }

    /// <summary>
    /// Maps each listed hht value to its operator type, and any other value falls through to
    /// DefaultOptions2.
    /// </summary>
    private static ContentOperator CreateOperator(hht type)
    {
        switch (type)
        {
            case hht.Achromatomaly:
                return new fmf();
            case hht.Achromatopsia:
                return new dca();
            case hht.Deuteranomaly:
                return new FallbackSource();
            case hht.Deuteranopia:
                return new eag();
            case hht.Protanomaly:
                return new bvm();
            case hht.Protanopia:
                return new DefaultSource();
            case hht.Tritanomaly:
                return new bdy();
            default:
                return new DefaultOptions2();
        }
    }
}
