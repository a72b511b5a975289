using System.Diagnostics;

/// <summary>
/// An immutable value that carries a byte, a char and an int exactly as the constructor received
/// them. The readonly fields and methods keep copies unchanged, and the debugger attributes hide
/// the raw fields from variable windows.
/// </summary>
internal struct MixedValue
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte deviceId;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly char characterZoom;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int characterAdvanceCount;

	public MixedValue(byte deviceId, char characterZoom, int characterAdvanceCount)
	{
		this.deviceId = deviceId;
		this.characterZoom = characterZoom;
		this.characterAdvanceCount = characterAdvanceCount;
	}

	public readonly byte ReadByte()
	{
		return deviceId;
	}

	public readonly char ReadChar()
	{
		return characterZoom;
	}

	public readonly int ReadInt()
	{
		return characterAdvanceCount;
	}
}
