/// <summary>
/// Wraps one mutable int, read with GetValue and written with SetValue.
/// </summary>
internal sealed class IndexHolder
{
    public int GetValue()
    {
        return this.value;
    }

    public void SetValue(int value)
    {
        this.value = value;
    }

    public IndexHolder()
    {
    }

    private int value;
}
