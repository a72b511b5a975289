using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;

internal interface IByteCodec
{
	byte GetUnitSize();
	/// <summary>
	/// The source and destination are spans of bytes; GetUnitSize gives the size of the unit that
	/// Transform works in.
	/// </summary>
	void Transform(ReadOnlySpan<byte> source, Span<byte> destination);
}
