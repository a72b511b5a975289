/*
 * Lists output compression presets, each mapped by XEnum to its XML string.
 */
using System;
using GemBox.Xml;

#pragma warning disable CA1027  // Mark enums with FlagsAttribute
internal enum CompressionKind
{
	[XEnum("none")]
	None,
	[XEnum("email")]
	Email,
	/// <summary>
	/// The XML token here is "hqprint", not the member name.
	/// </summary>
	[XEnum("hqprint")]
	HighQualityPrint,
	[XEnum("print")]
	Print,
	[XEnum("screen")]
	Screen
}
