/*
 * Lists image container formats, from raster formats such as Jpeg to vector formats such as Svg.
 */
using System;

#pragma warning disable CA1027  // Mark enums with FlagsAttribute
internal enum FrameMetadata2
{
	Jpeg,
	Png,
	Tiff,
	Gif,
	Emf,
	Wmf,
	Bmp,
	Exif,
	Ico,
	Svg
}
