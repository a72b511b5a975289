#nullable disable
using System.Linq;


internal sealed class TextDelimiterFormat : CsvFormat
{
    private char separator;

    public TextDelimiterFormat(char delimiter, char separator, char quote, char escape, char comment, char lineBreak) : base(delimiter, quote, escape, comment, lineBreak)
    {
        SetSeparator(separator);
    }

    public void SetSeparator(char value)
    {
        separator = value;
    }

    public char GetSeparator()
    {
        return separator;
    }
}
