/*
 * A color that refers to a scheme entry by name and gets its real value only from a color context.
 * Equality therefore compares the name and the transforms, not a resolved color.
 */
using System.Collections.Generic;
namespace GemBox.DrawingML;
internal sealed class SchemeColorData : ColorData
{
    public ColorDataName Value { get; }
    #region Construction
    public SchemeColorData(ColorDataName value, IList<ColorTransformData> transforms) : base(transforms)
    {
        Value = value;
    }
    #endregion
    #region Properties
    public override ColorDataType ColorType => ColorDataType.Scheme;
    public override ColorDataName ColorName => Value;
    #endregion
    #region Functions
    protected override ColorValue CreateValue(IColorContext context)
    {
        // ThemeStyle takes the context's style color, and any other name takes the theme color.
        // The chosen color is then computed with the same context, so the result changes with the
        // context.
        return (Value == ColorDataName.ThemeStyle ? context.GetStyleColor() : context.GetThemeColor(Value)).CalculateValue(context);
    }
    protected override ColorData Clone(IList<ColorTransformData> transforms)
    {
        return new SchemeColorData(Value, transforms);
    }
    protected override bool EqualsData(ColorData other)
    {
        // Two scheme colors with the same name can resolve differently in different contexts, so
        // comparison uses the name and transforms only.
        return other.ColorType == ColorDataType.Scheme && ColorName == other.ColorName && EqualTransforms(other);
    }
    #endregion
    #region Overrides
    public override string ToString()
    {
        return $"{ColorType} Value = {Value}";
    }
    #endregion
}
