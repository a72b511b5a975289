using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;


internal static class ByteOrderMarks
{
	/// <summary>
	/// A new array is allocated on every call, since this span form is not backed by static data.
	/// </summary>
	public static System.ReadOnlySpan<byte> GetLittleEndianMarker() => new byte[] { 0x49, 0x49, 0x2A, 0x00 };
	public static System.ReadOnlySpan<byte> GetBigEndianMarker() => new byte[] { 0x4D, 0x4D, 0x00, 0x2A };
	public static System.Text.Encoding Utf8Encoding => System.Text.Encoding.UTF8;
}
