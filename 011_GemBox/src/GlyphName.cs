/// <summary>
/// Pairs a ushort code with a string label, both fixed at construction and exposed through getters.
/// </summary>
internal sealed class GlyphName
{
    private readonly ushort code;
    private readonly string label;

    internal GlyphName(ushort a, string b)
    {
        this.label = b;
        this.code = a;
    }

    public ushort GetCode()
    {
        return this.code;
    }

    public string GetLabel()
    {
        return this.label;
    }
}
