/// <summary>
/// Signature padding schemes.
/// </summary>
internal enum SignaturePadding
{
    /// <summary>
    /// Pkcs1 is 0, so an unset padding means PKCS #1 padding, not PSS.
    /// </summary>
    Pkcs1 = 0,
    Pss = 1
}
