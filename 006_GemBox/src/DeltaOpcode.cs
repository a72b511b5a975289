/// <summary>
/// Opcodes of a delta encoding.
/// </summary>
internal enum DeltaOpcode : byte
{
    /// <summary>
    /// Byte-backed. None is 3, not 0, so the default value is Literal.
    /// </summary>
    Literal = 0,
    CacheIdx = 1,
    Copy = 2,
    None = 3
}
