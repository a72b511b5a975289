internal sealed partial class NodeAttachment : AttachableBase<Node>
{
	internal NodeAttachment(Container owner)
	{
		this.owner = owner;
	}

	public Container GetOwner() => this.owner;

	private protected override Element2 GetOwnerElement() => this.GetOwner();

	/// <summary>
	/// Attaching registers this attachment on the target through aefg; detaching passes null to the
	/// same call.
	/// </summary>
	private protected override void AttachTo(Node target) => target.aefg(this);

	private protected override void Detach(Node target) => target.aefg(null);

	public Node2 FindLeftPanel()
	{
		// Walks the beqs chain: every non-Node2 step must be a Container, whose method result
		// supplies the next beqs; returns the first Node2 found, or null when the chain ends.
		Node neighbour = this.beqs;
		var textElement = neighbour as Node2;

		while (neighbour != null && textElement == null)
		{
			neighbour = ((Container)neighbour).__n52ea7968df7d7a20b76315dd().beqs;
			textElement = neighbour as Node2;
		}

		return textElement;
	}

	public Node2 FindRightPanel()
	{
		// Same walk as FindLeftPanel, but along bequ.
		Node neighbour = this.bequ;
		var textElement = neighbour as Node2;

		while (neighbour != null && textElement == null)
		{
			neighbour = ((Container)neighbour).__n52ea7968df7d7a20b76315dd().bequ;
			textElement = neighbour as Node2;
		}

		return textElement;
	}
}
