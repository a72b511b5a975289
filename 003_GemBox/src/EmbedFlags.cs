/// <summary>
/// Two bits; NotEmbedded and Independent equal None (zero), so only Embedded and NotIndependent can
/// be tested as set bits.
/// </summary>
internal enum EmbedFlags
{
    None = 0,
    Embedded = 0x00000001,
    NotEmbedded = 0x00000000,
    NotIndependent = 0x00000002,
    Independent = 0x00000000
}
