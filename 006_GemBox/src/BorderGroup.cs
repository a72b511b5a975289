internal sealed partial class BorderGroup : bhu<BorderGroup> {
	public BorderGroup() : base(aloq, alor) {
	}

	/// <summary>
	/// This runs before any instance exists, so aloq and alor are already set when the constructor
	/// passes them to the base.
	/// </summary>
	static BorderGroup() {
		aloq = new wi<ushort>.wp(dz.icq(253921581), (ushort)20);
		alor = new wi<uint>.wp(dz.icq(253861095), 4u);
		alos = new wi<uint>.wp(dz.icq(254071478), 1033u);
	}
}
