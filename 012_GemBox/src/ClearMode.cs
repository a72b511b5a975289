/// <summary>
/// Two-way choice to keep or clear existing content; Preserve is the zero default.
/// </summary>
internal enum ClearMode
{
    Preserve = 0,
    Clear = 1,
}
