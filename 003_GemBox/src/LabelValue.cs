/// <summary>
/// A kus that carries a fixed string: its kind is always yu.sdt, TryMatch never matches and yields
/// null, and ToString returns the string.
/// </summary>
internal sealed class LabelValue : kus
{
    private readonly string value;

    internal LabelValue(string value)
    {
        this.value = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public yu GetKind()
    {
        return yu.sdt;
    }

    public bool TryMatch(HtmlElement a, out kus b)
    {
        b = null;
        return false;
    }

    public override string ToString()
    {
        return this.value;
    }
}
