/*
 * A color given by hue, saturation and luminance plus inherited transforms. Its computed value is
 * always opaque. It counts as equal to RGB, hex, HSL or preset colors through the base comparison,
 * but never to scheme or system colors.
 */
using System.Collections.Generic;
namespace GemBox.DrawingML;
internal sealed class HslColorData : ColorData
{
    //HLS color data.
    public double Hue { get; }
    public double Sat { get; }
    public double Lum { get; }
    #region Construction
    public HslColorData(double hue, double sat, double lum, IList<ColorTransformData> transforms) : base(transforms)
    {
        Hue = hue;
        Sat = sat;
        Lum = lum;
    }
    #endregion
    #region Properties
    public override ColorDataType ColorType => ColorDataType.Hsl;
    public override ColorDataName ColorName => ColorDataName.Custom;
    #endregion
    #region Functions
    protected override ColorValue CreateValue(IColorContext context)
    {
        // Alpha is fixed at 1.0, and the HSL fields are passed on unchanged without any range
        // check here.
        return new ColorValue { A = 1.0, H = Hue, S = Sat, L = Lum };
    }
    protected override ColorData Clone(IList<ColorTransformData> transforms)
    {
        return new HslColorData(Hue, Sat, Lum, transforms);
    }
    /// <summary>
    /// Only these four types store a fixed color, so only they can be compared through the base
    /// comparison. Context-dependent types always compare unequal here.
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
    /// <summary>
    /// The hash comes from the standard name of the computed ARGB rather than from Hue, Sat and
    /// Lum. An HSL color and an equivalent RGB or preset color therefore hash alike.
    /// </summary>
    protected override int GetDataHashCode() { return (int)ColorContext.GetStandardColorName(CalculateValue().Argb); }
    #endregion
    #region Overrides
    public override string ToString()
    {
        return $"{ColorType} Hue = {Hue}, Sat = {Sat}, Lum = {Lum}";
    }
    #endregion
}
