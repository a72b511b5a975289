/// <summary>
/// Component with no members of its own; its constructor passes null to the ComponentBase
/// constructor.
/// </summary>
internal sealed class DefaultFrame : ComponentBase
{
	public DefaultFrame() : base(null!)
	{
	}
}
