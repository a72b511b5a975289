/*
 * Lists the winding rules (even-odd, nonzero, positive, negative) that decide which area a clip
 * shape encloses.
 */
using System;
using GemBox.Xml;

#pragma warning disable CA1027  // Mark enums with FlagsAttribute
internal enum ClipShape
{
	EvenOdd,
	NonZero,
	Positive,
	Negative
}
