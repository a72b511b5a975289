/// <summary>
/// Immutable holder of one string, handed back unchanged by GetText.
/// </summary>
internal sealed class TextValue
{
    private readonly string text;

    public TextValue(string text)
    {
        this.text = text;
    }

    public string GetText()
    {
        return this.text;
    }
}
