// Stand-in for the managed ECDSA verifier that EcdsaVerifier falls back to where the platform has no ECDsa: that verifier is not part of this source, so it refuses every signature.
internal static class gob
{
    internal static bool bkjs(string data, string signature) => false;
}
