/// <summary>
/// Six unsigned values from 6 to 11, so zero is not a named member.
/// </summary>
internal enum OptionData : uint
{
    HS_SOLIDCLR = 6u,
    HS_DITHEREDCLR = 7u,
    HS_SOLIDTEXTCLR = 8u,
    HS_DITHEREDTEXTCLR = 9u,
    HS_SOLIDBKCLR = 10u,
    HS_DITHEREDBKCLR = 11u,
}
