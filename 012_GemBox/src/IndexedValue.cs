using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

internal readonly struct IndexedValue<T0>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int index;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly T0 value;

	internal IndexedValue(int index, T0 value)
	{
		this.index = index;
		this.value = value;
	}

	public int GetIndex()
	{
		return index;
	}

	public T0 GetValue()
	{
		return value;
	}
}
