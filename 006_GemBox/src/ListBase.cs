internal abstract partial class ListBase : bvk {
	protected ListBase() {
	}

	static ListBase() {
		// apyi gets five entries, built once before the type is first used.
		apyi = new global::System.String[] {global::System.String.Empty, dz.icq(253879315), dz.icq(253879335), dz.icq(253879355), dz.icq(253879492)};
	}
}
