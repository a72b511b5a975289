/*
 * Flags enum with two values where Small is zero and therefore the type's default.
 */
using System;


namespace External.Svg.Pathing
{
	[Flags]
	internal enum SvgArcSize
	{
		Small = 0x00,
		Large = 0x01
	}
}
