internal sealed partial class ListLevelTable : agy<ListLevelTable> {
	public ListLevelTable() : base(ahin) {
	}

	/// <summary>
	/// This runs before any instance exists, so ahin is set when the constructor hands it to the
	/// base.
	/// </summary>
	static ListLevelTable() {
		ahin = new wi<ushort>.wp(dz.icq(253921581), (ushort)9);
		ahio = new wi<uint>.wp(dz.icq(254071331), 4u);
	}
}
