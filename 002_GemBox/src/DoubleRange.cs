/// <summary>
/// Immutable pair of doubles; GetLength returns Start minus Base, so (3, 5) gives -2.
/// </summary>
internal readonly struct DoubleRange
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState
		.Never)]
	public readonly double Start;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState
		.Never)]
	public readonly double Base;

	public DoubleRange(double start, double baseValue)
	{
		Start = start;
		Base = baseValue;
	}

	public double GetLength()
	{
		return Start - Base;
	}
}
