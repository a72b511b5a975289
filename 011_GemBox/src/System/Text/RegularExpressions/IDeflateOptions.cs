internal interface IDeflateOptions
{
    CompressionMode3? GetCompressionMode();
    int GetWindowBits();
    CompressionLevel GetLevel();
    bool IsEnabled();
    int GetMemoryLevel();
    int GetStrategy();
    int GetChunkSize();
    DisposalMethod GetOutputStream();
    bool HasHeader();
    int GetBufferSize();
}
