/// <summary>
/// Immutable pairing of an integer index with a ColorChoice, both fixed at construction.
/// </summary>
internal sealed class IndexedEntry
{
    private readonly int index;

    private readonly ColorChoice target;

    internal IndexedEntry(int index, ColorChoice target)
    {
        this.index = index;
        this.target = target;
    }

    public int GetIndex() => index;

    internal ColorChoice GetTarget() => target;
}
