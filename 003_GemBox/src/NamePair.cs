/// <summary>
/// Immutable pairing of a key string with a value string; neither is checked for null.
/// </summary>
internal sealed class NamePair
{
	private readonly string key;
	private readonly string value;

	public NamePair(string key, string value)
	{
		this.key = key;
		this.value = value;
	}

	public string GetKey() => key;

	public string GetValue() => value;
}
