/*
 * A color named from the standard preset table, plus inherited transforms. Its value is looked up
 * by name, and it compares by computed value with RGB, hex, HSL and other preset colors.
 */
using System.Collections.Generic;
namespace GemBox.DrawingML;
internal sealed class PresetColorData : ColorData
{
    public ColorDataName Value { get; }
    #region Construction
    public PresetColorData(ColorDataName value, IList<ColorTransformData> transforms)
        : base(transforms)
    {
        Value = value;
    }
    #endregion
    #region Properties
    public override ColorDataType ColorType => ColorDataType.Preset;
    public override ColorDataName ColorName => Value;
    #endregion
    #region Functions
    protected override ColorValue CreateValue(IColorContext context)
    {
        // Only Argb is set, from the standard table entry for Value, so any alpha comes from that
        // table.
        return new ColorValue { Argb = ColorContext.GetStandardColorArgb(Value) };
    }
    protected override ColorData Clone(IList<ColorTransformData> transforms)
    {
        return new PresetColorData(Value, transforms);
    }
    /// <summary>
    /// Scheme and system colors depend on context, so comparing them with a preset always gives
    /// false.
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
    #endregion
    #region Overrides
    public override string ToString() { return $"{ColorType} Value = {Value}"; }
    #endregion
}
