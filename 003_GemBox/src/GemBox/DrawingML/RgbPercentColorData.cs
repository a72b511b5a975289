/*
 * A color given as separate red, green and blue components, plus inherited transforms. Its value
 * is always opaque. It compares by computed value with hex, HSL and preset colors, and its hash
 * comes from the standard name of the computed ARGB.
 */
using System.Collections.Generic;
namespace GemBox.DrawingML;
internal sealed class RgbPercentColorData : ColorData
{
    // RGB color data.
    public double R { get; }
    public double G { get; }
    public double B { get; }
    #region Construction
    public RgbPercentColorData(double r, double g, double b, IList<ColorTransformData> transforms) : base(transforms)
    {
        R = r;
        G = g;
        B = b;
    }
    #endregion
    #region Properties
    public override ColorDataType ColorType => ColorDataType.RgbPercent;
    public override ColorDataName ColorName => ColorDataName.Custom;
    #endregion
    #region Functions
    protected override ColorValue CreateValue(IColorContext context)
    {
        // The components are copied without scaling or clamping here, so whatever range they use
        // is carried into ColorValue.
        return new ColorValue { A = 1, R = R, G = G, B = B };
    }
    protected override ColorData Clone(IList<ColorTransformData> transforms)
    {
        return new RgbPercentColorData(R, G, B, transforms);
    }
    /// <summary>
    /// Only types with a fixed color can go through the base comparison; scheme and system colors
    /// always compare unequal.
    /// </summary>
    protected override bool EqualsData(ColorData other)
    {
        switch (other.ColorType)
        {
            case ColorDataType.RgbPercent:
            case ColorDataType.RgbHex:
            case ColorDataType.Hsl:
            case ColorDataType.Preset:
                return base.EqualsData(other);
            default:
                return false;
        }
    }
    protected override int GetDataHashCode() { return (int)ColorContext.GetStandardColorName(CalculateValue().Argb); }
    #endregion
    #region Overrides
    public override string ToString()
    {
        return $"{ColorType} R = {R}, G = {G}, B = {B}";
    }
    #endregion
}
