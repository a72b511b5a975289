/// <summary>
/// PNG chunk kinds to leave out, as bit values, where ExcludeAll (-1) sets every bit.
/// </summary>
internal enum PngChunkExclusion
{
    None = 0,
    ExcludePhysicalChunk = 1,
    ExcludeGammaChunk = 2,
    ExcludeExifChunk = 4,
    ExcludeTextChunks = 8,
    ExcludeAll = -1,
}
