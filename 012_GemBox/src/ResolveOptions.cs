/// <summary>
/// Resolution options: none, or the Microsoft COLR format.
/// </summary>
internal enum ResolveOptions
{
    None = 0,
    MicrosoftColrFormat = 1,
}
