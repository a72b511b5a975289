/*
 * Bit flags for start and end boundaries, where Complete equals Start | End, that is 1 | 2 = 3.
 */
using System;

[Flags]
internal enum BoundaryFlags
{
	None = 0x0,
	Start = 0x1,
	End = 0x2,
	Complete = 0x3
}
