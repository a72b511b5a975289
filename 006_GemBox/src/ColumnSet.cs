internal sealed partial class ColumnSet : cfy<ColumnSet> {
	/// <summary>
	/// agvx starts as an empty FrameSet list rather than null.
	/// </summary>
	public ColumnSet() {
		agvx = new global::System.Collections.Generic.List<FrameSet>();
	}

	static ColumnSet() {
		agvw = new wi<ushort>.wp(global::System.String.Empty, (ushort)15);
	}
}
