/*
 * Splits a token's text into a value and an optional qualifier by trying two regular expressions,
 * the qualified pattern first. The char-array, list and string constructors all funnel into Parse.
 * Convert hands the parsed token to a writer viewed as IWriter<ParsedToken>.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

internal sealed class ParsedToken : IValueConverter
{
    public string Value;
    public string Qualifier;

    public ParsedToken(char[] chars)
    {
        Parse(new string(chars));
    }

    public ParsedToken(List<char> chars)
    {
        Parse(new string(chars.ToArray()));
    }

    public ParsedToken(string text)
    {
        Parse(text);
    }

    private static readonly Regex QualifiedPattern = new Regex(ResourceStrings.GetString(-1865398949), RegexOptions.CultureInvariant | RegexOptions.Singleline);
    private static readonly Regex SimplePattern = new Regex(ResourceStrings.GetString(-1865398862), RegexOptions.CultureInvariant | RegexOptions.Singleline);

    private void Parse(string text)
    {
        if (QualifiedPattern.IsMatch(text))
        {
            Match match = QualifiedPattern.Match(text);
            // Only capture groups 2 and 4 are read; the other groups are ignored.
            Value = match.Groups[2].Value;
            Qualifier = match.Groups[4].Value;
            return;
        }

        // When only the simple pattern matches, Qualifier stays null. When neither matches, Value
        // stays null as well.
        if (SimplePattern.IsMatch(text))
        {
            Match match = SimplePattern.Match(text);
            Value = match.Groups[2].Value;
        }
    }

    /// <summary>
    /// The cast throws InvalidCastException if the writer does not implement
    /// IWriter&lt;ParsedToken&gt;.
    /// </summary>
    public void Convert<T>(T writer)
    {
        ((IWriter<ParsedToken>)(object)writer).Write(this);
    }
}
