using System;
using System.Buffers;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

internal readonly struct CodeRangeEntry
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ushort code;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly double? minValue;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly double? maxValue;
	public CodeRangeEntry(ushort code, double? minValue, double? maxValue) {
		this.code = code;
		this.minValue = minValue;
		this.maxValue = maxValue;
	}
	public ushort GetCode() {
		return this.code;
	}
	public double? GetMinValue() {
		return this.minValue;
	}
	public double? GetMaxValue() {
		return this.maxValue;
	}
}
