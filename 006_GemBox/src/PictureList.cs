internal sealed partial class PictureList : agy<PictureList> {
	public PictureList() : base(asbs) {
	}

	/// <summary>
	/// This runs before any instance exists, so asbs is ready for the base call; asbt, asbu and
	/// asbv are set alongside it.
	/// </summary>
	static PictureList() {
		asbs = new wi<ushort>.wp(dz.icq(253921581), (ushort)12);
		asbt = new wi<ushort>.wp(dz.icq(254071331), (ushort)60);
		asbu = new wi<uint>.wk(dz.icq(254071346), 1015u);
		asbv = new wi<uint>.wu(dz.icq(254071512));
	}
}
