/// <summary>
/// Comment kinds: Unknown and Reply carry CMapInfo attributes, while Group carries none.
/// </summary>
internal enum CommentKind : int
{
    [CMapInfo(null, false)]
    Unknown = 0,

    [CMapInfo("R", false)]
    Reply = 1,

    Group = 2,
}
