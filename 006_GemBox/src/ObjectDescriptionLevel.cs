/*
 * Names nesting levels for object descriptions; each carries readable text through
 * DescriptionAttribute.
 */
using System;
using System.ComponentModel;

internal enum ObjectDescriptionLevel
{
	/// <summary>
	/// The Description text can be read at runtime, for example in messages, without changing the
	/// member name.
	/// </summary>
	[Description("Page description level")]
	PageDescriptionLevel,
	[Description("Type 3 font header")]
	Type3FontHeader,
	[Description("Text object")]
	TextObject,
	[Description("Path object")]
	PathObject,
	[Description("Clipping path object")]
	ClippingPathObject
}
