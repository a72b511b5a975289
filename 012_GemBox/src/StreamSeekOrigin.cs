/// <summary>
/// Seek origin: start of the stream or current position, numbered 0 and 1.
/// </summary>
internal enum StreamSeekOrigin
{
    Begin = 0,
    Current = 1,
}
