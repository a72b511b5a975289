using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

internal readonly struct UShortTriple
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly ushort first;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly ushort second;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly ushort third;

	public UShortTriple(ushort first, ushort second, ushort third)
	{
		this.first = first;
		this.second = second;
		this.third = third;
	}

	public ushort GetFirst()
	{
		return first;
	}

	public ushort GetSecond()
	{
		return second;
	}

	public ushort GetThird()
	{
		return third;
	}
}
