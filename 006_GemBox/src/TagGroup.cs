/// <summary>
/// Bit values for tag groups, where All = 7 combines IFD, Exif and GPS (1 | 2 | 4).
/// </summary>
internal enum TagGroup
{
	None,
	IfdTags = 1,
	ExifTags = 2,
	GpsTags = 4,
	All = 7
}
