internal sealed partial class ListStyleSet : agy<ListStyleSet>, bjm {
	public ListStyleSet() : base(augq) {
	}

	/// <summary>
	/// Six static fields are set once here. Only augq is passed to the base constructor, and it is
	/// ready because this runs first.
	/// </summary>
	static ListStyleSet() {
		augq = new wi<ushort>.wp(dz.icq(253921581), (ushort)47);
		augr = new wi<uint>.wp(dz.icq(254071843), 0u);
		augs = new wi<ushort>.wp(dz.icq(254071859), (ushort)0);
		augt = new wi<ushort>.wp(dz.icq(254072003), (ushort)48);
		augu = new wi<uint>.wp(dz.icq(254072019), 0u);
		augv = new wi<ushort>.wp(dz.icq(254072035), (ushort)0);
	}
}
