internal sealed partial class LabelHolder : FieldResultBase
{
    /// <summary>
    /// Stores the value without checks, so a null label is kept.
    /// </summary>
    public LabelHolder(string value)
    {
        label = value;
    }
    public string GetLabel()
    {
        return label;
    }
}
