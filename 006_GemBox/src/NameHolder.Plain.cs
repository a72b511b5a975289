/// <summary>
/// Mutable holder for a single name string; GetName returns null until SetName is called.
/// </summary>
internal sealed class NameHolder
{
	private string name;

	public NameHolder() { }

	public string GetName()
	{
		return name;
	}

	public void SetName(string value)
	{
		name = value;
	}
}
