/// <summary>
/// Justification choice: none, between words, or between characters.
/// </summary>
internal enum JustificationKind
{
    None = 0,
    InterWord = 1,
    InterCharacter = 2,
}
