internal sealed partial class TabList : bhu<TabList> {
	public TabList() : base(bbdi, bbdj) {
	}

	/// <summary>
	/// This runs before any instance exists, so bbdi and bbdj are ready for the base call.
	/// </summary>
	static TabList() {
		bbdi = new wi<ushort>.wp(dz.icq(253921581), (ushort)19);
		bbdj = new wi<uint>.wp(dz.icq(253861095), 2u);
	}
}
