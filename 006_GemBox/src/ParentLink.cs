/// <summary>
/// Ties a parent container to nodes, setting itself as each attached node's parent link and
/// clearing it on detach; both searches follow container links up or down until they reach a visual
/// element or run out and return null.
/// </summary>
internal sealed class ParentLink : LinkBase<LinkNode>
{
	internal ParentLink(ParentContainer owner)
	{
		this.owner = owner;
	}
	public ParentContainer GetOwner()
	{
		return this.owner;
	}

	public VisualElement FindEnclosingFimUp()
	{
		LinkNode curr = this.UpNode;
		VisualElement element = curr as VisualElement;
		while (curr != null && element == null)
		{
			// Any node that is not an element must be a ParentContainer, or this cast throws.
			curr = ((ParentContainer)curr).GetLink().UpNode;
			element = curr as VisualElement;
		}
		return element;
	}
	public VisualElement FindEnclosingFimDown()
	{
		LinkNode curr = this.DownNode;
		VisualElement element = curr as VisualElement;
		while (curr != null && element == null)
		{
			curr = ((ParentContainer)curr).GetLink().DownNode;
			element = curr as VisualElement;
		}
		return element;
	}

	private protected override void Attach(LinkNode node)
	{
		node.SetParentLink(this);
	}
	private protected override void Detach(LinkNode node)
	{
		node.SetParentLink(null);
	}
	private protected override ScopeInfo GetContainer()
	{
		return this.GetOwner();
	}
}
