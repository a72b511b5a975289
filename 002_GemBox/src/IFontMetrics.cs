/// <summary>
/// Supplies font metrics as 16-bit signed integers, so each value lies between −32768 and 32767.
/// </summary>
internal interface IFontMetrics
{
    short GetAscender();
    short GetDescender();
    short GetLineGap();
    short GetXHeight();
    short GetCapHeight();
    short GetWeight();
}
