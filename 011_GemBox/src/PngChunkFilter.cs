/// <summary>
/// Chunk exclusions as powers of two so they can be combined; ExcludeAll is -1, every bit set, so
/// it covers all of them.
/// </summary>
internal enum PngChunkFilter
{
    None = 0,
    ExcludePhysicalChunk = 1,
    ExcludeGammaChunk = 2,
    ExcludeExifChunk = 4,
    ExcludeTextChunks = 8,
    ExcludeAll = -1,
}
