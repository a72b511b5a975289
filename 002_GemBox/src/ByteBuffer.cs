/*
 * Holds a byte array in a public field; the parameterless constructor starts with an empty array,
 * and the debugger text shows its length.
 */
using System;
using System.Diagnostics;
using System.Globalization;

sealed class ByteBuffer
{
    public byte[] Data;

    public ByteBuffer(byte[] data) => Data = data;

    public ByteBuffer() : this(Array.Empty<byte>()) { }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string DebuggerDisplayValue => string.Format(CultureInfo.InvariantCulture, ResourceStrings.ResolveString(1898330899), Data.Length);
}
