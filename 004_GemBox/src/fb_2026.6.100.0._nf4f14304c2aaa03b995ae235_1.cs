/// <summary>
/// Keeps a label, but GetValue returns a looked-up string rather than the label.
/// </summary>
internal sealed class LabelledValue : ValueSource
{
	private readonly string label;

	public LabelledValue(string label)
	{
		this.label = label;
	}

	public string ReadLabel()
	{
		return label;
	}

	public override string GetValue()
	{
		return StringLookup.afr(372862645);
	}
}
