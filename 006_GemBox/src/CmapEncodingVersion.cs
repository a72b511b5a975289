/// <summary>
/// Unicode encoding IDs 0 to 6 used by platform 0 subtables of an OpenType cmap table.
/// </summary>
internal enum CmapEncodingVersion : ushort
{
	Unicode1 = 0,
	Unicode11 = 1,
	ISO10646 = 2,
	Unicode2 = 3,
	Unicode2Plus = 4,
	UnicodeVariationSequences = 5,
	UnicodeFull = 6
}
