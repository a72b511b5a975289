/// <summary>
/// Compression levels 0 to 6, where Fastest, Default and BestQuality alias 0, 4 and 6.
/// </summary>
internal enum DeflateLevel
{
  Level0 = 0,
  Fastest = Level0, // 0x00000000
  Level1 = 1,
  Level2 = 2,
  Level3 = 3,
  Level4 = 4,
  Default = Level4, // 0x00000004
  Level5 = 5,
  Level6 = 6,
  BestQuality = Level6, // 0x00000006
}
