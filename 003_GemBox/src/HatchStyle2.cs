internal enum HatchStyle2 : uint
{
    /// <summary>
    /// Values start at 6 and map one to one to their names; code that persists or compares them
    /// relies on the exact numbers.
    /// </summary>
    HS_SOLIDCLR = ((uint)(6u)),
    HS_DITHEREDCLR = ((uint)(7u)),
    HS_SOLIDTEXTCLR = ((uint)(8u)),
    HS_DITHEREDTEXTCLR = ((uint)(9u)),
    HS_SOLIDBKCLR = ((uint)(10u)),
    HS_DITHEREDBKCLR = ((uint)(11u)),
}
