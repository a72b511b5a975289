internal sealed partial class ParagraphList : agy<ParagraphList> {
	public ParagraphList() : base(afwp) {
	}

	/// <summary>
	/// Sets afwp before any instance exists, so the base call receives it.
	/// </summary>
	static ParagraphList() {
		afwp = new wi<ushort>.wp(dz.icq(253921581), (ushort)71);
	}
}
