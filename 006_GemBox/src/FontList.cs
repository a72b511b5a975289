internal sealed partial class FontList : bhu<FontList> {
	public FontList() : base(asvp, asvq) {
	}

	/// <summary>
	/// This runs before any instance exists, so asvp and asvq are set for the base call.
	/// </summary>
	static FontList() {
		asvp = new wi<ushort>.wp(dz.icq(253921581), (ushort)49);
		asvq = new wi<uint>.wp(dz.icq(253861095), 4u);
	}
}
