using System;
using System.Buffers;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

internal static class DiagnosticWriter
{
	private static System.IO.TextWriter writer;

	static DiagnosticWriter()
	{
		// Output is discarded until a writer is set.
		writer = System.IO.TextWriter.Null;
	}

	public static System.IO.TextWriter GetWriter()
	{
		return writer;
	}

	public static void SetWriter(System.IO.TextWriter value)
	{
		writer = value;
	}
}
