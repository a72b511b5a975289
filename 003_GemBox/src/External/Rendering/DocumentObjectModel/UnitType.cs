/*
 * Lists measurement units; Empty is 0, so it is the value of any unset field.
 */
namespace External.Rendering.DocumentObjectModel
{
    internal enum UnitType
    {
        Empty,
        Point,
        Centimeter,
        Inch,
        Millimeter,
        Pica
    }
}
