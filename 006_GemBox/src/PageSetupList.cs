internal sealed partial class PageSetupList : agy<PageSetupList> {
	public PageSetupList() : base(azem) {
	}

	/// <summary>
	/// This runs before any instance exists, so azem is ready for the base call; the other three
	/// fields are set alongside it.
	/// </summary>
	static PageSetupList() {
		azem = new wi<ushort>.wp(dz.icq(253921581), (ushort)5);
		azen = new wi<uint>.wk(dz.icq(254071331), 2000u);
		azeo = new wi<ushort>.wp(dz.icq(254071331), (ushort)64);
		azep = new wi<uint>.wu(dz.icq(254071549));
	}
}
