/// <summary>
/// Singleton catalog that reports two resource labels and the FormatConstants tag-name lists, and
/// creates a new Config on every CreateItem call.
/// </summary>
internal sealed class GhaFactory : IProducer<Config>, ICatalog
{
	private static readonly GhaFactory instance = new GhaFactory();

	public string PrimaryLabel()
	{
		return ResourceStrings.GetString(-1865276394);
	}

	public string SecondaryLabel()
	{
		return ResourceStrings.GetString(-1865276043);
	}

	public System.Collections.Generic.IEnumerable<string> PrimaryNames()
	{
		return FormatConstants.PrimaryTagNames;
	}

	public System.Collections.Generic.IEnumerable<string> SecondaryNames()
	{
		return FormatConstants.SecondaryTagNames;
	}

	public Config CreateItem()
	{
		return new Config();
	}

	/// <summary>
	/// Being private, the constructor leaves Instance() as the only way to get one.
	/// </summary>
	private GhaFactory()
	{
	}

	public static GhaFactory Instance()
	{
		return instance;
	}
}
