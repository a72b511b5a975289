/// <summary>
/// Immutable holder for three IndexedEntry values and one ColorMapData. The internal constructor
/// sets them once, and the four getters return them in the same order. No value is checked or
/// transformed.
/// </summary>
internal sealed class ArgumentGroup
{
    private readonly IndexedEntry first;
    private readonly IndexedEntry second;
    private readonly IndexedEntry third;
    private readonly ColorMapData fourth;

    internal ArgumentGroup(IndexedEntry first, IndexedEntry second, IndexedEntry third, ColorMapData fourth)
    {
        this.first = first;
        this.second = second;
        this.third = third;
        this.fourth = fourth;
    }

    public IndexedEntry GetFirst()
    {
        return this.first;
    }

    public IndexedEntry GetSecond()
    {
        return this.second;
    }

    public IndexedEntry GetThird()
    {
        return this.third;
    }

    public ColorMapData GetFourth()
    {
        return this.fourth;
    }
}
