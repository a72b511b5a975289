/// <summary>
/// Lists content tag kinds; Unknown, at zero, carries a null CMapInfo name.
/// </summary>
internal enum ContentTag
{
    [CMapInfo(null, false)]
    Unknown = 0,
    OC = 1,
    Artifact = 2,
    TagSuspect = 3,
    ReversedChars = 4,
    Span = 5,
    Clip = 6,
    AF = 7,
}
