/*
 * Types PDF objects as single bits from Null (1) to Stream (128), so kinds can be combined and
 * tested with bitwise AND.
 */
using System;

#pragma warning disable CA1027  // Mark enums with FlagsAttribute
internal enum PdfObjectType2
{
	Null = 1,
	Boolean = 2,
	Number = 4,
	Name = 8,
	String = 16,
	Array = 32,
	Dictionary = 64,
	Stream = 128,
	/// <summary>
	/// Various is 254, which is the OR of Boolean through Stream (2+4+…+128); NullOrVarious is 255,
	/// which also adds Null.
	/// </summary>
	Various = 254,
	NullOrVarious = 255
}
