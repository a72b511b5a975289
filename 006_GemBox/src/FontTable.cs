internal sealed partial class FontTable : bhu<FontTable> {
	public FontTable() : base(afgu, afgv) {
	}
	/// <summary>
	/// This runs before any instance exists, so afgu and afgv are ready for the base call.
	/// </summary>
	static FontTable() {
		afgu = new wi<ushort>.wp(dz.icq(253921581), (ushort)2);
		afgv = new wi<uint>.wp(dz.icq(253861095), 4u);
		afgw = new wi<uint>.wp(dz.icq(254072135), 1033u);
	}
}
