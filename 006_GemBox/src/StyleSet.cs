internal sealed partial class StyleSet : bhu<StyleSet> {
	public StyleSet() : base(anws, anwt) {
	}

	/// <summary>
	/// This runs before any instance exists, so anws and anwt are set for the base call.
	/// </summary>
	static StyleSet() {
		anws = new wi<ushort>.wp(dz.icq(253921581), (ushort)1);
		anwt = new wi<uint>.wp(dz.icq(253861095), 4u);
	}
}
