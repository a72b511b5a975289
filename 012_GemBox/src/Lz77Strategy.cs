/// <summary>
/// LZ77 strategies standard, RLE and box, numbered 1, 2 and 4.
/// </summary>
internal enum Lz77Strategy
{
    Lz77Standard = 1,
    Lz77Rle = 2,
    Lz77Box = 4,
}
