internal sealed partial class ShadingList : agy<ShadingList> {
	public ShadingList() : base(amyj) {
	}

	/// <summary>
	/// amyj is given the two values 33 and 34, and is set before the base call needs it.
	/// </summary>
	static ShadingList() {
		amyj = new wi<ushort>.ws(dz.icq(253921581), new ushort[] {33, 34});
		amyk = new wi<uint>.wp(dz.icq(254071331), 0u);
	}
}
