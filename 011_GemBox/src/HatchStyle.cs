/// <summary>
/// Hatch styles stored as uint and numbered from six, covering solid and dithered color choices.
/// </summary>
internal enum HatchStyle : uint
{
    HS_SOLIDCLR = 6,
    HS_DITHEREDCLR = 7,
    HS_SOLIDTEXTCLR = 8,
    HS_DITHEREDTEXTCLR = 9,
    HS_SOLIDBKCLR = 10,
    HS_DITHEREDBKCLR = 11,
}
