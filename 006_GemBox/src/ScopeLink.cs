/// <summary>
/// Chains scope nodes for an owning host context, setting each node's link on attach and clearing
/// it on detach. FindNextFrame and FindPreviousFrame start at the neighbouring node, treat each
/// non-frame node as a HostContext and follow its own scope link, returning the first FrameNode
/// reached or null.
/// </summary>
internal sealed class ScopeLink : ChainBase<ScopeNode>
{
	private readonly HostContext owner;

	internal ScopeLink(HostContext owner)
	{
		this.owner = owner;
	}

	public HostContext GetOwner()
	{
		return owner;
	}

	private protected override BufferView GetBufferView()
	{
		return (BufferView)(object)GetOwner();
	}

	private protected override void AttachTo(ScopeNode node)
	{
		node.SetLink(this);
	}

	private protected override void Detach(ScopeNode node)
	{
		node.SetLink((ScopeLink)null);
	}

	public FrameNode FindNextFrame()
	{
		ScopeNode node = NextNode;
		FrameNode frame = node as FrameNode;
		while (node != null && frame == null)
		{
			node = ((HostContext)(object)node).GetScopeLink().NextNode;
			frame = node as FrameNode;
		}
		return frame;
	}

	public FrameNode FindPreviousFrame()
	{
		ScopeNode node = PreviousNode;
		FrameNode frame = node as FrameNode;
		while (node != null && frame == null)
		{
			node = ((HostContext)(object)node).GetScopeLink().PreviousNode;
			frame = node as FrameNode;
		}
		return frame;
	}
}
