/// <summary>
/// Holds a name, a text and a count. Only the name can change after construction, through the same
/// setter the constructor uses; the other two accessors return their values unchanged.
/// </summary>
internal sealed class NamedEntry
{
	private string fileName;
	private readonly string text;
	private readonly int characterCount;

	public NamedEntry(string fileName, string text, int characterCount)
	{
		SetName(fileName);
		this.text = text;
		this.characterCount = characterCount;
	}

	public string GetName()
	{
		return this.fileName;
	}

	public void SetName(string value)
	{
		this.fileName = value;
	}

	public string GetCategory()
	{
		return this.text;
	}

	public int GetOrder()
	{
		return this.characterCount;
	}
}
