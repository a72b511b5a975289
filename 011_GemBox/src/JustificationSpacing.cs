/// <summary>
/// Justification spacing: none, between words, or between characters; None is the default.
/// </summary>
internal enum JustificationSpacing : int
{
    None = 0,
    InterWord = 1,
    InterCharacter = 2,
}
