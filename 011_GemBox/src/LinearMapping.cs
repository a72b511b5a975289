/// <summary>
/// Maps a value linearly from one range onto another, taking the bounds of both ranges from
/// BlendMode3 objects and computing the slope once.
/// </summary>
internal readonly struct LinearMapping {
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly double fromMin;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly double fromMax;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly double toMin;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly double toMax;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly double scale;

	public LinearMapping(BlendMode3 from, BlendMode3 to) {
		fromMin = from.GetMin();
		fromMax = from.GetMax();
		toMin = to.GetMin();
		toMax = to.GetMax();
		// A zero-width source range gets scale 0, so Map returns toMin for every input instead of
		// dividing by zero.
		if (from.GetMin() == from.GetMax()) {
			scale = 0;
			return;
		}
		scale = (toMax - toMin) / (from.GetMax() - fromMin);
	}

	public double GetToMin() => toMin;

	public double GetToMax() => toMax;

	public double GetFromMin() => fromMin;

	public double GetFromMax() => fromMax;

	/// <summary>
	/// With from [0, 1] and to [10, 20], scale is 10 and 0.5 maps to 15; inputs outside the source
	/// range extrapolate along the same line.
	/// </summary>
	public double Map(double value) => toMin + (value - fromMin) * scale;

	public void Map(ref double value) {
		value = Map(value);
	}
}
