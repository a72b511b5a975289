/*
 * Lists line cap styles, each mapped by XEnum to its XML token.
 */
using System;
using GemBox.Xml;

#pragma warning disable CA1027  // Mark enums with FlagsAttribute
internal enum LineCap
{
	[XEnum("sq")]
	Square,
	[XEnum("rnd")]
	Round,
	[XEnum("flat")]
	Flat
}
