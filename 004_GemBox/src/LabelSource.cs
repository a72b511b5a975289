/// <summary>
/// Holds a name readable through GetName, while Name returns a fixed resource-table string instead.
/// </summary>
internal sealed class LabelSource : NameProvider
{
	private readonly string name;

	public LabelSource(string name)
	{
		this.name = name;
	}

	public string GetName()
	{
		return name;
	}

	public override string Name
	{
		get
		{
			return ResourceStrings.hz(947717516);
		}
	}
}
