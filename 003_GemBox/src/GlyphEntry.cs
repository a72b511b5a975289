/// <summary>
/// Read-only holder of a glyph index and a dli value, exposed through two getters.
/// </summary>
internal sealed class GlyphEntry
{
    private readonly ushort index;
    private readonly dli data;

    public GlyphEntry() { }

    public ushort GetIndex() => this.index;
    public dli GetData() => this.data;
}
