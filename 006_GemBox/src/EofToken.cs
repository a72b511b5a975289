/*
 * Token marking the end of RTF input; it prints as an empty string.
 */
#pragma warning disable 1591

internal sealed class EofToken : RtfToken
{
    public override RtfTokenKind GetEndOfInputToken()
    {
        return RtfTokenKind.Eof;
    }

    public override string ToString()
    {
        return string.Empty;
    }
}
