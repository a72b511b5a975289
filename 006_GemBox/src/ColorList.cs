internal sealed partial class ColorList : bhu<ColorList> {
	public ColorList() : base(asoq, asor) {
	}

	/// <summary>
	/// This runs before any instance exists, so asoq and asor are ready for the base call.
	/// </summary>
	static ColorList() {
		asoq = new wi<ushort>.wp(dz.icq(253921581), (ushort)8);
		asor = new wi<uint>.wp(dz.icq(253861095), 4u);
		asos = new wi<uint>.wp(dz.icq(254072154), 0u);
	}
}
