/*
 * Base for private asymmetric keys, with subclasses supplying the byte-processing operation.
 */
using Org.BouncyCastle.Crypto;

internal abstract class PrivateKeyParameter : AsymmetricKeyParameter
{
    protected PrivateKeyParameter()
        : base(true)
    {
    }

    public abstract byte[] ProcessBytes(byte[] data, string algorithm, object parameters);
}
