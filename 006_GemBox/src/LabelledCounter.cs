/// <summary>
/// Holds a changeable count and label plus a name fixed at construction, and on evaluation reports
/// the current count through result and returns the current label.
/// </summary>
internal sealed class LabelledCounter : EvaluatorBase
{
	internal LabelledCounter(string name)
	{
		this.name = name;
	}

	public int GetCount()
	{
		return this.count;
	}

	public void SetCount(int value)
	{
		this.count = value;
	}

	public string GetLabel()
	{
		return this.label;
	}

	public void SetLabel(string value)
	{
		this.label = value;
	}

	public string GetName()
	{
		return this.name;
	}

	/// <summary>
	/// All other arguments are ignored, so an evaluation yields whatever SetCount and SetLabel last
	/// stored.
	/// </summary>
	protected override string Evaluate(bool flag, gli context, br source, ref epe state, ref string text, ref string format, ref int result)
	{
		result = this.GetCount();
		return this.GetLabel();
	}

	private int count;

	private string label;

	private readonly string name;
}
