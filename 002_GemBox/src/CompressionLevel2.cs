/*
 * Numbers compression levels 0 to 9 and adds alias names that share values: NoCompression is 0,
 * BestSpeed 1, DefaultCompression 6 and BestCompression 9.
 */
using System.ComponentModel;

/// <summary>
/// EditorBrowsableState.Never hides the type from IntelliSense listings.
/// </summary>
[EditorBrowsable(EditorBrowsableState.Never)]
internal enum CompressionLevel2 : int
{
    Level0 = 0,
    NoCompression = Level0,
    Level1 = 1,
    BestSpeed = Level1,
    Level2 = 2,
    Level3 = 3,
    Level4 = 4,
    Level5 = 5,
    Level6 = 6,
    DefaultCompression = Level6,
    Level7 = 7,
    Level8 = 8,
    Level9 = 9,
    BestCompression = Level9,
}
