using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Numerics;
using GemBox.Document;

internal readonly struct PackedId {
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ushort index;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte flags;

	public PackedId(ushort index, byte flags) {
		this.index = index;
		this.flags = flags;
	}

	public ushort GetIndex() {
		return index;
	}

	public byte GetFlags() {
		return flags;
	}

	public override string ToString() {
		return $"{ResourceStrings.GetString(-1865270983)}{GetIndex()}{ResourceStrings.GetString(-1865270996)}{GetFlags()}{ResourceStrings.GetString(-1865223385)}";
	}
}
