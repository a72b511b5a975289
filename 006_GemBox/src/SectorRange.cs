/// <summary>
/// An immutable run of count sectors beginning at start, with a flag that is false unless given.
/// </summary>
internal readonly struct SectorRange
{
    private readonly int start;
    private readonly int count;
    private readonly bool isFinal;

    public SectorRange(int start, int count, bool isFinal = false)
    {
        this.start = start;
        this.count = count;
        this.isFinal = isFinal;
    }

    public int Start()
    {
        return start;
    }

    public int Count()
    {
        return count;
    }

    public bool IsFinal()
    {
        return isFinal;
    }
}
