/// <summary>
/// Levels run from 0 to 6. Fastest, Default and BestQuality are aliases of 0, 4 and 6, and
/// Enum.ToString may print either name for a shared value.
/// </summary>
internal enum CompressionLevel : int
{
    Level0 = 0,
    Fastest = 0,

    Level1 = 1,
    Level2 = 2,
    Level3 = 3,

    Level4 = 4,
    Default = 4,

    Level5 = 5,
    Level6 = 6,
    BestQuality = 6,
}
