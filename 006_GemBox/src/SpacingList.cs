internal sealed partial class SpacingList : agy<SpacingList> {
	public SpacingList() : base(bani) {
	}

	/// <summary>
	/// This runs before any instance exists, so bani is ready for the base call.
	/// </summary>
	static SpacingList() {
		bani = new wi<ushort>.wp(dz.icq(253921581), (ushort)40);
		banj = new wi<uint>.wp(dz.icq(254071331), 0u);
	}
}
