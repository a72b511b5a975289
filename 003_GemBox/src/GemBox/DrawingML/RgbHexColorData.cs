/*
 * A color held as a single integer, plus inherited transforms. Its value is built from that
 * integer with full opacity. It compares with RGB, HSL and preset colors through the base
 * comparison, and its hash comes from the computed ARGB.
 */
using System.Collections.Generic;
namespace GemBox.DrawingML;
internal sealed class RgbHexColorData : ColorData
{
    public int Value { get; }
    #region Construction
    public RgbHexColorData(int value, IList<ColorTransformData> transforms)
        : base(transforms)
    {
        Value = value;
    }
    #endregion
    #region Properties
    public override ColorDataType ColorType => ColorDataType.RgbHex;
    public override ColorDataName ColorName => ColorDataName.Custom;
    #endregion
    #region Functions
    protected override ColorValue CreateValue(IColorContext context)
    {
        // Value goes into Rgb with alpha set to 1 here, so the stored integer carries no alpha of
        // its own.
        return new ColorValue { A = 1, Rgb = Value };
    }
    protected override ColorData Clone(IList<ColorTransformData> transforms)
    {
        return new RgbHexColorData(Value, transforms);
    }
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
    /// The hash is the standard name of the computed ARGB, so it matches hashes of the equivalent
    /// RGB-percent, HSL and hex colors.
    /// </summary>
    protected override int GetDataHashCode() { return (int)ColorContext.GetStandardColorName(CalculateValue().Argb); }
    #endregion
    #region Overrides
    public override string ToString() { return $"{ColorType} Value = {Value}"; }
    #endregion
}
