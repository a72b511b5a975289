/// <summary>
/// Splits a string into namespace, name and leaf name in one pass over a shared position. The
/// constructor reads a qualifier, a segment, a second qualifier that is discarded, then a second
/// segment, and this order must hold. ReadSegment returns null at the end of the text, skips one
/// leading separator and drops '$'. It ends after the first '.' or ':' whatever the separator is,
/// so "$A$1:B2" gives "A1". GetLeafName falls back to the name when no leaf was read.
/// </summary>
internal sealed class QualifiedNameParser
{
    private string namespaceName;

    private string name;

    private string leafName;

    private int position;

    private string text;

    public QualifiedNameParser(string s)
        : this(s, '.')
    {
    }

    public QualifiedNameParser(string s, char ch)
    {
        text = s;
        namespaceName = ReadQualifier(ch);
        name = ReadSegment(ch);
        ReadQualifier(ch);
        leafName = ReadSegment(ch);
    }

    public string GetNamespace()
    {
        return namespaceName;
    }

    public string GetName()
    {
        return name;
    }

    public string GetLeafName()
    {
        if (leafName != null)
            return leafName;
        return name;
    }

    private string ReadQualifier(char ch)
    {
        return CellReferenceParser.bgvu(text, ch, ref position);
    }

    private string ReadSegment(char ch)
    {
        if (position == text.Length)
            return null;

        if (text[position] == ch)
            position++;

        var builder = new System.Text.StringBuilder(4);
        while (position < text.Length)
        {
            var current = text[position];
            if (current == '.' || current == ':')
            {
                position++;
                break;
            }

            if (current != '$')
                builder.Append(current);
            position++;
        }

        return builder.ToString();
    }
}
