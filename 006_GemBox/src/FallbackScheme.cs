/// <summary>
/// A CryptoFailureException whose message always comes from one fixed resource string.
/// </summary>
internal sealed class FallbackScheme : CryptoFailureException
{
	public FallbackScheme() : base(ResourceStrings.GetString(-1865078934))
	{
	}
}
