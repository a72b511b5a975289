/// <summary>
/// Owns one fnu collection, created once with this host passed in.
/// </summary>
internal sealed class ElementHost : fnl, cow
{
	private readonly fnu elements;

	public ElementHost()
	{
		elements = new fnu(this);
	}

	public fnu Elements => elements;
}
