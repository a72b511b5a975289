using System;
using System.Buffers;
using System.Collections;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;


internal struct Anchor
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly double scale;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly ColorValue origin;

	public Anchor(double scale, ColorValue origin)
	{
		this.scale = scale;
		this.origin = origin;
	}

	public double Scale()
	{
		return scale;
	}

	public ColorValue Origin()
	{
		return origin;
	}
}
