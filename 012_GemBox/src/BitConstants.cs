/*
 * Holds fixed integer values that the static constructor sets once: six powers of two from 1 to
 * 32, several sizes and limits, and one limit computed from three of the other values.
 * DebuggerBrowsable hides every field from debugger variable views.
 */
using System.Diagnostics;

internal struct BitConstants {
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
public static readonly int FlagOne;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
public static readonly int FlagTwo;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
public static readonly int FlagFour;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
public static readonly int FlagEight;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
public static readonly int FlagSixteen;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
public static readonly int FlagThirtyTwo;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
public static readonly int DefaultStride;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
public static readonly int BufferLimit;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
public static readonly int ChunkSize;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
public static readonly int ElementSize;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
public static readonly int Rows;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
public static readonly int Columns;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
public static readonly int Offset;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
public static readonly int ComputedLimit;
static BitConstants() {
FlagOne = 1;
FlagTwo = 2;
FlagFour = 4;
FlagEight = 8;
FlagSixteen = 16;
FlagThirtyTwo = 32;
DefaultStride = 4;
BufferLimit = 1024;
ChunkSize = 4096;
ElementSize = 4;
Rows = 3;
Columns = 4;
Offset = 2;
// This runs after Rows, Columns and Offset are assigned, because a static readonly int read before
// its assignment is still 0. With the values above, the result is 3 * 4 - 2 = 10.
ComputedLimit = Rows * Columns - Offset;
}
}
