/// <summary>
/// Looks up the line break class of a character.
/// </summary>
internal interface ILineBreakLookup
{
    /// <summary>
    /// index addresses a char of text; when this returns false, ignore breakClass.
    /// </summary>
    bool TryGetBreakClass(string text, int index, out LineBreakClass breakClass);
}
