using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;

internal readonly struct IndexRange
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly int Start;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly int End;

	public IndexRange(int index, int length)
	{
		Start = index;
		End = length;
	}
}
