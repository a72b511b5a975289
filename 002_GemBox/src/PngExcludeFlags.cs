/// <summary>
/// Chunk exclusion bit flags 1, 2, 4 and 8 that combine with OR; ExcludeAll is -1, which sets every
/// bit.
/// </summary>
internal enum PngExcludeFlags : int
{
    None = 0,
    ExcludePhysicalChunk = 1,
    ExcludeGammaChunk = 2,
    ExcludeExifChunk = 4,
    ExcludeTextChunks = 8,
    ExcludeAll = -1,
}
