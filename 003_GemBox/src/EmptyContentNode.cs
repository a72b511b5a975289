/// <summary>
/// Style node whose settings come entirely from StyleFactory.CreateDefault; it adds no members.
/// </summary>
internal sealed class EmptyContentNode : StyleBase
{
	public EmptyContentNode()
		: base(StyleFactory.CreateDefault())
	{
	}
}
