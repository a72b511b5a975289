/// <summary>
/// Hatch style codes 6 to 11; zero has no member, so a default value has no name.
/// </summary>
internal enum HatchStyle2 : uint
{
    HS_SOLIDCLR = 6u,
    HS_DITHEREDCLR = 7u,
    HS_SOLIDTEXTCLR = 8u,
    HS_DITHEREDTEXTCLR = 9u,
    HS_SOLIDBKCLR = 10u,
    HS_DITHEREDBKCLR = 11u,
}
