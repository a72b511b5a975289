using System.Linq;

internal readonly struct CoordinateScale
{
	
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	public readonly byte firstFlag;

	
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	public readonly byte secondFlag;

	
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	public readonly byte thirdFlag;

	
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	public readonly ushort firstOffset;

	
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	public readonly ushort secondOffset;

	
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	public readonly sbyte firstScale;

	
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	public readonly sbyte secondScale;

	public CoordinateScale(byte firstFlag, byte secondFlag, byte thirdFlag, ushort firstOffset, ushort secondOffset, sbyte firstScale, sbyte secondScale)
	{
		this.firstFlag = firstFlag;
		this.secondFlag = secondFlag;
		this.thirdFlag = thirdFlag;
		this.firstOffset = firstOffset;
		this.secondOffset = secondOffset;
		this.firstScale = firstScale;
		this.secondScale = secondScale;
	}

	
	public int ScaleFirst(int value)
	{
		// The offset is applied before the signed scale. For example, value 5 with offset 3 and
		// scale -2 gives -16. Large values can overflow int without a check.
		return (value + firstOffset) * firstScale;
	}

	
	public int ScaleSecond(int value)
	{
		return (value + secondOffset) * secondScale;
	}
}
