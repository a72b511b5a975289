/// <summary>
/// Extension overloads that fill a rectangle on an IStyleContext, with or without a chart, by
/// wrapping a colour in an ItemWrapper and unpacking the FloatRect into X, Y, width and height for
/// hkk.botj, whose returned context they pass back.
/// </summary>
internal static class ShapeExtensions2
{
    public static IStyleContext FillRectangle(this IStyleContext context, ColorValue3 color, FloatRect rect)
    {
        return FillRectangle(context, new ItemWrapper(color), rect);
    }

    public static IStyleContext FillRectangle(this IStyleContext context, Chart2 chart, ColorValue3 color, FloatRect rect)
    {
        return FillRectangle(context, chart, new ItemWrapper(color), rect);
    }

    public static IStyleContext FillRectangle(this IStyleContext context, Brush brush, FloatRect rect)
    {
        return hkk.botj(context, brush, new dje_zUGMQBX4FEL4HNT7ZCW2UDF5X9NR8DTUH23ZYN2NZLAC725Q_ejd(rect.GetX(), rect.GetY(), rect.GetWidth(), rect.GetHeight()));
    }

    public static IStyleContext FillRectangle(this IStyleContext context, Chart2 chart, Brush brush, FloatRect rect)
    {
        return hkk.botj(context, chart, brush, new dje_zUGMQBX4FEL4HNT7ZCW2UDF5X9NR8DTUH23ZYN2NZLAC725Q_ejd(rect.GetX(), rect.GetY(), rect.GetWidth(), rect.GetHeight()));
    }
}
