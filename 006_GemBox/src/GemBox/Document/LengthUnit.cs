// The public length-unit enum the callers name (Emu, Twip, Point, Pixel, Millimeter, Pica, Centimeter, Inch), numbered as in 003/011.
namespace GemBox.Document
{
    public enum LengthUnit
    {
        Emu = 0,
        Twip = 1,
        Point = 2,
        Pixel = 3,
        Millimeter = 4,
        Pica = 5,
        Centimeter = 6,
        Inch = 7,
    }
}
