/// <summary>
/// Values act as bits: EncryptContent (3) equals EncryptStrings | EncryptStreams, and EncryptAll
/// (15) covers all four bits.
/// </summary>
internal enum EncryptionFlags : int {
    None = 0,
    EncryptStrings = 1,
    EncryptStreams = 2,
    EncryptContent = 3,
    EncryptEmbeddedFiles = 4,
    EncryptMetadata = 8,
    EncryptAll = 15,
}
