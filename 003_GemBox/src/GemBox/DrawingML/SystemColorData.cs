/*
 * A color named from the system color table, plus inherited transforms. It also carries an
 * optional LastColor.
 */
using System.Collections.Generic;
namespace GemBox.DrawingML;
internal sealed class SystemColorData : ColorData
{
    public ColorDataName Value { get; }
    public int? LastColor { get; }
    #region Construction
    public SystemColorData(ColorDataName value, int? lastColor, IList<ColorTransformData> transforms)
        : base(transforms)
    {
        Value = value;
        LastColor = lastColor;
    }
    #endregion
    #region Properties
    public override ColorDataType ColorType => ColorDataType.System;
    public override ColorDataName ColorName => Value;
    #endregion
    #region Functions
    protected override ColorValue CreateValue(IColorContext context)
    {
        // The value comes only from Value's table entry; LastColor takes no part here.
        return new ColorValue { Argb = ColorContext.GetSystemColorArgb(Value) };
    }
    protected override ColorData Clone(IList<ColorTransformData> transforms)
    {
        // LastColor is copied so that a clone with new transforms keeps it.
        return new SystemColorData(Value, LastColor, transforms);
    }
    protected override bool EqualsData(ColorData other)
    {
        // LastColor is not compared, so two system colors that differ only in it are equal.
        return other.ColorType == ColorDataType.System && ColorName == other.ColorName && EqualTransforms(other);
    }
    #endregion
    #region Overrides
    public override string ToString()
    {
        return $"{ColorType} Value = {Value}, LastColor = {LastColor}";
    }
    #endregion
}
