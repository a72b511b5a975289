/*
 * Flags enum with two values where Negative is zero and therefore the type's default.
 */
using System;


namespace External.Svg.Pathing
{
	[Flags]
	internal enum SvgArcSweep
	{
		Negative = 0x00,
		Positive = 0x01
	}
}
