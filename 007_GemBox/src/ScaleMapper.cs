/*
 * Converts values in a numeric range into integer indexes clamped to the span from 0 to maxIndex.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal readonly struct ScaleMapper
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly double scale;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly double offset;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int maxIndex;

	public ScaleMapper(ValueRange range, int maxIndex)
	{
		scale = maxIndex / range.GetLength();
		offset = range.Start;
		this.maxIndex = maxIndex;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public int MapToIndex(double value)
	{
		// Adding 0.5 before the truncating cast rounds to the nearest index. For example, start
		// 10, length 20 and maxIndex 100 give scale 5, so 12.4 maps to (int)(12+0.5)=12. Results
		// outside the span are clamped.
		int index = (int)(scale * (value - offset) + 0.5);
		if (index < 0)
			index = 0;
		else if (index > maxIndex)
			index = maxIndex;
		return index;
	}
}
