/*
 * Holds one colour as three byte channels, hidden from debugger variable windows.
 */
using System.Diagnostics;

internal struct RgbTriple
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public byte Red;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public byte Green;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public byte Blue;
}
