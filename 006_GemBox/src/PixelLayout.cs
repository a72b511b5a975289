/*
 * Chooses between chunky and planar pixel layout, stored as a ushort.
 */
using System;

#pragma warning disable CA1027  // Mark enums with FlagsAttribute
internal enum PixelLayout : ushort
{
	/// <summary>
	/// Because numbering starts at 1, default(PixelLayout) is 0, which is not a member.
	/// </summary>
	Chunky = 1,
	Planar
}
