internal sealed partial class TabStopList : agy<TabStopList> {
	public TabStopList() : base(amdj) {
	}

	/// <summary>
	/// Sets amdj before any instance exists, so the base call receives it.
	/// </summary>
	static TabStopList() {
		amdj = new wi<ushort>.wp(dz.icq(253921581), (ushort)25);
	}
}
