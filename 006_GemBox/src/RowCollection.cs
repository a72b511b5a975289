internal sealed partial class RowCollection : cfy<RowCollection> {
	public RowCollection() {
		// ahyk starts as an empty NameValuePair list rather than null.
		ahyk = new global::System.Collections.Generic.List<NameValuePair>();
	}

	static RowCollection() {
		ahyj = new wi<ushort>.wp(dz.icq(254072160), (ushort)0);
	}
}
