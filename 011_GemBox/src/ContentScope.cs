/*
 * Labels five content-stream nesting scopes with implicit values 0 to 4. Each member carries a
 * DescriptionAttribute holding a readable name, which can be read by reflection on the enum field.
 */
using System;
using System.ComponentModel;

internal enum ContentScope
{
	[Description("Page description level")]
	PageDescriptionLevel = 0,
	[Description("Type 3 font header")]
	Type3FontHeader = 1,
	[Description("Text object")]
	TextObject = 2,
	[Description("Path object")]
	PathObject = 3,
	[Description("Clipping path object")]
	ClippingPathObject = 4
}
