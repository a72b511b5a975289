/// <summary>
/// Holds one optional CompressionMode, null until set. Chain returns a new holder carrying the same
/// value, and later SetValue calls on either holder leave the other unchanged.
/// </summary>
internal sealed class OptionalValueHolder : CloneableSettings
{
    private CompressionMode? value;

    public OptionalValueHolder()
    {
    }

    private OptionalValueHolder(OptionalValueHolder other) : this()
    {
        this.SetValue(other.GetValue());
    }

    public CompressionMode? GetValue()
    {
        return this.value;
    }

    public void SetValue(CompressionMode? value)
    {
        this.value = value;
    }

    public CloneableSettings Chain() => new OptionalValueHolder(this);
}
