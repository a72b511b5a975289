/// <summary>
/// Bit flags: Embedded is bit 0 and NotIndependent is bit 1. None, NotEmbedded and Independent all
/// equal zero, the absence of those bits.
/// </summary>
internal enum EmbeddingFlags : int
{
    None = 0,
    Embedded = 1,
    NotEmbedded = 0,
    NotIndependent = 2,
    Independent = 0,
}
