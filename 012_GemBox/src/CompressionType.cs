/// <summary>
/// Compression kind: None is zero and the default, RunLength is one.
/// </summary>
internal enum CompressionType
{
    None = 0,
    RunLength = 1,
}
