/*
 * Wraps a byte array in a mutable holder and exposes its length to the debugger.
 */
using System;
using System.Diagnostics;
using System.Globalization;

internal sealed class ByteBuffer2
{
	public byte[] Data;

	/// <summary>
	/// Starts with a shared empty array rather than null.
	/// </summary>
	public ByteBuffer2() : this(Array.Empty<byte>())
	{
	}

	public ByteBuffer2(byte[] data)
	{
		Data = data;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string DebuggerDisplayValue
	{
		get { return string.Format(CultureInfo.InvariantCulture, StringTable.bvwc(-1060889359), Data.Length); }
	}
}
