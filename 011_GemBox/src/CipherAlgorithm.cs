/// <summary>
/// Selects RC4 or AES; RC4 is 0 and therefore the default.
/// </summary>
internal enum CipherAlgorithm : int
{
    RC4 = 0,

    AES = 1,
}
