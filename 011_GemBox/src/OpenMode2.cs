/// <summary>
/// Two open modes, where DocOpen is 0 and therefore the default.
/// </summary>
internal enum OpenMode2 : int
{
    DocOpen = 0,

    EFOpen = 1,
}
