/// <summary>
/// Chooses RC4 or AES; RC4 is zero and so the default.
/// </summary>
internal enum EncryptionAlgorithm : int
{
    RC4 = 0,
    AES = 1,
}
