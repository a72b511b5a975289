/// <summary>
/// An immutable record of a token's index, owner, source text and parsed value, all set once by the
/// constructor, plus a mutable annotation that starts null. ToString formats the text, index and
/// value, in that order, through a format string from the string table with no explicit format
/// provider, so the current culture applies.
/// </summary>
internal sealed class TokenInfo
{
    private readonly int index;
    private readonly TokenOwner owner;
    private readonly string text;
    private readonly object value;

    private string annotation;

    public TokenInfo(int index, TokenOwner owner, string text, object value)
    {
        this.index = index;
        this.owner = owner;
        this.text = text;
        this.value = value;
    }

    public int GetIndex()
    {
        return index;
    }

    public TokenOwner GetOwner()
    {
        return owner;
    }

    public string GetText()
    {
        return text;
    }

    public object GetValue()
    {
        return value;
    }

    public string GetAnnotation()
    {
        return annotation;
    }

    public void SetAnnotation(string value)
    {
        annotation = value;
    }

    public override string ToString()
    {
        return string.Format(null, StringTable.Get(-1060923892), GetText(), GetIndex(), GetValue());
    }
}
