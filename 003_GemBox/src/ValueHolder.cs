/// <summary>
/// A mutable holder for one int, which starts at zero, with a getter and a setter.
/// </summary>
internal sealed class ValueHolder
{
    private int value;

    public int GetValue()
    {
        return value;
    }

    public void SetValue(int value)
    {
        this.value = value;
    }
}
