/// <summary>
/// Hands the cds base Color3.aovj and a bia, new by default.
/// </summary>
internal sealed class DefaultConverter : cds
{

	// Constructors

	public DefaultConverter()
		: this(new bia())
	{
	}

	public DefaultConverter(bia frames)
		: base(Color3.aovj, frames)
	{
	}
}
