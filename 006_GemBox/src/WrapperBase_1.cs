internal abstract partial class WrapperBase<T0> : NodeBase where T0 : Node {
	/// <summary>
	/// Stores the same node both in NodeBase and as the typed wrapped value.
	/// </summary>
	protected WrapperBase(T0 node, NodeInfo info) : base(node, info) {
		this.SetWrapped(node);
	}
	public T0 GetWrapped() {
		return this.wrapped;
	}
	private void SetWrapped(T0 node) {
		this.wrapped = node;
	}
	/// <summary>
	/// Returns the stored T0 as a plain Node.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	protected override Node GetNode() {
		return this.GetWrapped();
	}
}
