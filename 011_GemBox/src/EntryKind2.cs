/// <summary>
/// Entry kinds with the values 0, 1, 2 and 5; no member has 3 or 4.
/// </summary>
internal enum EntryKind2 : int
{
    NotSet = 0,

    Link = 1,

    File = 2,

    Presentation = 5,
}
