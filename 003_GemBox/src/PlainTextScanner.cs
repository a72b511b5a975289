/// <summary>
/// Matches no character, and turns any name into a new DurationFormatter built from that name.
/// </summary>
internal sealed class PlainTextScanner : CharSetMatcher
{
    public PlainTextScanner()
    {
    }

    public override bool MatchesChar(char value)
    {
        return false;
    }

    public override ValueFormatter2 ParseName(string name)
    {
        return new DurationFormatter(name);
    }
}
