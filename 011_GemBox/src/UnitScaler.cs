/*
 * Maps a coordinate in a metric range onto integer pixels 0 to size, rounding to nearest and
 * clamping.
 */
using System.Runtime.CompilerServices;

internal readonly struct UnitScaler
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly double scale;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly double offset;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly int maximum;

	public UnitScaler(Metrics metrics, int size)
	{
		scale = size / metrics.GetExtent();
		offset = metrics.Start;
		maximum = size;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public int Map(double value)
	{
		// With Start 10, extent 100 and size 200, value 60 gives 2 * 50 + 0.5, which truncates to
		// 100.
		var result = (int)(scale * (value - offset) + 0.5);
		// Values outside the range are clamped to 0 or to the size.
		if (result < 0) result = 0;
		else if (result > maximum) result = maximum;
		return result;
	}
}
