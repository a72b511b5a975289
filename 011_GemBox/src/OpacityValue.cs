/// <summary>
/// A mutable struct with public fields that pairs a Metrics value with a float scale.
/// </summary>
internal struct OpacityValue
{
	/// <summary>
	/// DebuggerBrowsable Never hides both fields from debugger variable views.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public Metrics Value;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public float Scale;
}
