/// <summary>
/// Font metrics as 16-bit signed values: ascender, descender, gap, advance, bearings.
/// </summary>
internal interface IShortMetrics
{
    short GetAscender();

    short GetDescender();

    short GetLineGap();

    short GetAdvanceWidthMax();

    short GetMinLeftSideBearing();

    short GetMinRightSideBearing();
}
