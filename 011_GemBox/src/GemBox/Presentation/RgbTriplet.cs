/*
 * Mutable three-byte colour value whose public fields are hidden from the debugger's variable
 * views.
 */
using System.Diagnostics;

namespace GemBox.Presentation;

struct RgbTriplet
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public byte Red;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public byte Green;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public byte Blue;
}
