/// <summary>
/// Abstract base that combines HandlerBase with the Operation interface and adds no members.
/// </summary>
internal abstract class ProtocolBase : HandlerBase, Operation
{
	protected ProtocolBase()
	{
	}
}
