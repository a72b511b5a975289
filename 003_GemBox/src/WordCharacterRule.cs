/// <summary>
/// Matches the apostrophe or ASCII letters; ParseName wraps the text in a TextToken.
/// </summary>
internal sealed class WordCharacterRule : CharSetMatcher
{
    public override bool MatchesChar(char a)
    {
        return a == 39 || a <= 127 && char.IsLetter(a);
    }

    public override ValueFormatter2 ParseName(string a)
    {
        return new TextToken(a);
    }
}
