/// <summary>
/// Sealed NamedBase subtype whose single constructor forwards a message string to the base.
/// </summary>
internal sealed class NamedResource : NamedBase
{
	public NamedResource(string message) : base(message)
	{
	}
}
