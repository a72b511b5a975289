/*
 * Pairs a Color of type Coordinate with a float Position; the debugger hides both fields.
 */
using System.Diagnostics;

internal struct ColorStop2
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public Coordinate Color;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public float Position;
}
