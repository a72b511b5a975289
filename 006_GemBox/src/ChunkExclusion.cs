/// <summary>
/// Image chunks to leave out when writing.
/// </summary>
internal enum ChunkExclusion
{
    /// <summary>
    /// The single values are powers of two, so they can be combined with bitwise or.
    /// </summary>
    None = 0,
    ExcludePhysicalChunk = 1,
    ExcludeGammaChunk = 2,
    ExcludeExifChunk = 4,
    ExcludeTextChunks = 8,
    /// <summary>
    /// -1 sets every bit, so it covers each single flag and any combination of them.
    /// </summary>
    ExcludeAll = -1
}
