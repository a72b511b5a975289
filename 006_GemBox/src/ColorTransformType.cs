/*
 * Lists color transforms; XEnum ties each member to the short string written for it in XML, which
 * often differs from the member name.
 */
using System;
using GemBox.Xml;

#pragma warning disable CA1027  // Mark enums with FlagsAttribute
internal enum ColorTransformType
{
	/// <summary>
	/// Hue, saturation, luminance, red, green and blue each appear as a plain, an Off and a Mod
	/// member, and alpha has the same three.
	/// </summary>
	[XEnum("tint")]
	Tint,
	[XEnum("shade")]
	Shade,
	[XEnum("comp")]
	Comp,
	[XEnum("inv")]
	Inv,
	[XEnum("gray")]
	Gray,
	[XEnum("alpha")]
	Alpha,
	[XEnum("alphaOff")]
	AlphaOff,
	[XEnum("alphaMod")]
	AlphaMod,
	[XEnum("hue")]
	Hue,
	[XEnum("hueOff")]
	HueOff,
	[XEnum("hueMod")]
	HueMod,
	[XEnum("sat")]
	Sat,
	[XEnum("satOff")]
	SatOff,
	[XEnum("satMod")]
	SatMod,
	[XEnum("lum")]
	Lum,
	[XEnum("lumOff")]
	LumOff,
	[XEnum("lumMod")]
	LumMod,
	[XEnum("red")]
	Red,
	[XEnum("redOff")]
	RedOff,
	[XEnum("redMod")]
	RedMod,
	[XEnum("green")]
	Green,
	[XEnum("greenOff")]
	GreenOff,
	[XEnum("greenMod")]
	GreenMod,
	[XEnum("blue")]
	Blue,
	[XEnum("blueOff")]
	BlueOff,
	[XEnum("blueMod")]
	BlueMod,
	/// <summary>
	/// Gamma and InvGamma have no Off or Mod variants.
	/// </summary>
	[XEnum("gamma")]
	Gamma,
	[XEnum("invGamma")]
	InvGamma
}
