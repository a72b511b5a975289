/// <summary>
/// Two options: no compression, which is zero and the default, or run-length.
/// </summary>
internal enum CompressionMode : int
{
    None = 0,
    RunLength = 1,
}
