internal sealed partial class RowGrid : bhu<RowGrid> {
	public RowGrid() : base(alfm, alfn) {
	}

	/// <summary>
	/// Sets alfm and alfn before any instance exists, for the base call.
	/// </summary>
	static RowGrid() {
		alfm = new wi<ushort>.wp(dz.icq(253921581), (ushort)3);
		alfn = new wi<uint>.wp(dz.icq(253861095), 2u);
	}
}
