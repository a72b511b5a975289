/// <summary>
/// Tests a SignatureSubFilter for exactly the PKCS1 or PKCS7_SHA1 value.
/// </summary>
internal static class SignatureExtensions {
    public static bool IsPkcs1(this SignatureSubFilter value) {
        return value is SignatureSubFilter.PKCS1;
    }

    public static bool IsPkcs7Sha1(this SignatureSubFilter value) {
        return value is SignatureSubFilter.PKCS7_SHA1;
    }
}
