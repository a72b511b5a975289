
internal readonly struct IndexedValue<T>
{
    private readonly int index;
    private readonly T value;

    internal IndexedValue(int index, T value)
    {
        this.index = index;
        this.value = value;
    }

    public int GetIndex()
    {
        return index;
    }

    public T GetValue()
    {
        return value;
    }
}
