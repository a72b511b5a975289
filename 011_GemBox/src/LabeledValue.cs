/// <summary>
/// Pairs a PropertyName with a string label, both fixed at construction; ToString prints the value
/// followed by the label in the form [PropertyPath=label].
/// </summary>
internal sealed class LabeledValue
{
    private readonly PropertyName part;

    private readonly string property;

    internal LabeledValue(PropertyName part, string property)
    {
        this.part = part;
        this.property = property;
    }

    public PropertyName GetValue()
    {
        return this.part;
    }

    public string GetLabel()
    {
        return this.property;
    }

    public override string ToString()
    {
        return this.GetValue().ToString() + string.Format(null, "[PropertyPath={0}]", this.GetLabel());
    }
}
