/*
 * Abstract BouncyCastle key parameter, always marked private, whose Derive method subclasses
 * implement.
 */
using Org.BouncyCastle.Crypto;

internal abstract class KeyParameterBase : AsymmetricKeyParameter
{
    public abstract byte[] Derive(byte[] data, string algorithm, object parameters);

    protected KeyParameterBase()
        : base(privateKey: true)
    {
    }
}
