internal abstract partial class OwnedNode<T0> : bip where T0 : OwnedNode<T0> {
	protected OwnedNode() {
	}

	public T0 GetOwner() {
		return aljm;
	}

	public void SetOwner(T0 owner) {
		aljm = owner;
	}

	public void ResolveParentFields(GemBox.Document.DocumentModel document, cuv context) {
		// aljl is set before anything else, so repeat calls and owner cycles stop here. A null
		// xhr() still marks the node as done.
		if (aljl) {
			return;
		}

		aljl = true;
		if (xhr() == null) {
			return;
		}

		// Owners are resolved before this node.
		if (((OwnedNode<T0>) GetOwner())?.aljl == false) {
			((OwnedNode<T0>) GetOwner()).ResolveParentFields(document, context);
		}

		__n30f0f35178142aca5fe4df4b(document, context);
	}
}
