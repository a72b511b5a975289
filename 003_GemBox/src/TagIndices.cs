/*
 * Two fixed static index values, 0 and 2.
 */
using System.Diagnostics;

internal struct TagIndices
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static readonly int FirstIndex = 0;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static readonly int SecondIndex = 2;
}
