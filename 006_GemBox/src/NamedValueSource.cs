/// <summary>
/// Stores a fixed source string and a settable priority and label, and resolves a value by
/// returning the label.
/// </summary>
internal sealed class NamedValueSource : ValueSourceBase
{
	private int priority;
	private string label;
	private readonly string source;

	internal NamedValueSource(string source)
	{
		this.source = source;
	}

	public int GetPriority()
	{
		return priority;
	}

	public void SetPriority(int value)
	{
		priority = value;
	}

	public string GetLabel()
	{
		return label;
	}

	public void SetLabel(string value)
	{
		label = value;
	}

	public string GetSource()
	{
		return source;
	}

	/// <summary>
	/// Ignores every other argument, reports the current priority through resultPriority and
	/// returns the label, which stays null until SetLabel runs.
	/// </summary>
	protected override string ResolveValue(bool flag, gko context, bn options, ref env environment, ref string format, ref string text, ref int resultPriority)
	{
		resultPriority = GetPriority();
		return GetLabel();
	}
}
