/// <summary>
/// Compression levels 0 to 6, where Fastest, Default and BestQuality alias levels 0, 4 and 6.
/// </summary>
internal enum CompressionLevel2
{
	Level0,
	Fastest = 0,
	Level1,
	Level2,
	Level3,
	Level4,
	Default = 4,
	Level5,
	Level6,
	BestQuality = 6
}
