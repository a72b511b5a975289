internal sealed partial class ElementGroup : akx {
	public ElementGroup() {
		// ajcf starts as an empty list of akx rather than null.
		ajcf = new global::System.Collections.Generic.List<akx>();
	}
}
