/*
 * Describes preview types as bit values, with FullImage as zero.
 */
using System;

#pragma warning disable CA1027  // Mark enums with FlagsAttribute
internal enum PreviewFlags : uint
{
	FullImage = 0,
	Preview = 1,
	SinglePage = 2,
	TransparencyMask = 4,
	/// <summary>
	/// AlternativePreview is bit 16 (65536), far above the other bits.
	/// </summary>
	AlternativePreview = 65536,
	MixedRasterContent = 8
}
