/// <summary>
/// Holds three leading bytes plus an offset and a signed scale for each of two axes. TransformX and
/// TransformY add the unsigned offset first and then multiply by the signed scale: with XOffset 10
/// and XScale -2, an input of 5 gives (5 + 10) * -2 = -30. All arithmetic is in int, so a zero
/// scale maps every input to 0 and a negative scale flips the sign. Neither transform reads the
/// three leading bytes.
/// </summary>
internal readonly struct ScaleOffset
{
	#region Fields

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public readonly byte FirstByte;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public readonly byte SecondByte;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public readonly byte ThirdByte;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public readonly ushort XOffset;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public readonly ushort YOffset;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public readonly sbyte XScale;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public readonly sbyte YScale;

	#endregion

	#region ScaleOffset(byte, byte, byte, ushort, ushort, sbyte, sbyte)

	public ScaleOffset(
		byte firstByte, byte secondByte, byte thirdByte,
		ushort xOffset, ushort yOffset, sbyte xScale, sbyte yScale)
	{
		this.FirstByte = firstByte;
		this.SecondByte = secondByte;
		this.ThirdByte = thirdByte;
		this.XOffset = xOffset;
		this.YOffset = yOffset;
		this.XScale = xScale;
		this.YScale = yScale;
	}

	#endregion

	#region TransformX

	public int TransformX(int value)
	{
		return (value + this.XOffset) * this.XScale;
	}

	#endregion

	#region TransformY

	public int TransformY(int value)
	{
		return (value + this.YOffset) * this.YScale;
	}

	#endregion
}
