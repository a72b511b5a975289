/*
 * Abstract BouncyCastle key parameter, always flagged as private, whose subclasses transform data
 * for a named algorithm.
 */
using Org.BouncyCastle.Crypto;

#nullable enable

internal abstract class KeyParameterBase : AsymmetricKeyParameter
{
    public abstract byte[] Transform(byte[] data, string algorithm, object? parameters);

    protected KeyParameterBase() : base(true)
    {
    }
}
