namespace External.Svg;

/// <summary>
/// Provides a type converter to convert <see cref="SvgGradientSpreadMethod"/> enumerations to and from various other representations.
/// </summary>
internal sealed class SvgGradientSpreadMethodConverter : EnumBaseConverter<SvgGradientSpreadMethod>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="SvgGradientSpreadMethodConverter"/> class.
    /// </summary>
    public SvgGradientSpreadMethodConverter() : base(CaseHandling.CamelCase) { }
}
