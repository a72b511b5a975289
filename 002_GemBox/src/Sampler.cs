internal sealed partial class Sampler
{
    /// <summary>
    /// Curve whose subgroup order bounds random nonces and which truncates each hash before
    /// drawing.
    /// </summary>
    public readonly EllipticCurve Domain;
    public readonly System.Numerics.BigInteger Secret;

    /// <summary>
    /// Only negative secrets are rejected, with ArgumentOutOfRangeException; zero is accepted.
    /// </summary>
    public Sampler(System.Numerics.BigInteger secret, EllipticCurve domain)
    {
        if (secret < 0L)
        {
            throw new System.ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898178200), secret, ResourceStrings.ResolveString(1898178195));
        }

        Secret = secret;
        Domain = domain;
    }

    public FieldElementPair Draw(byte[] hash)
    {
        System.Numerics.BigInteger integer = BigIntegerBytes.FromBytes(hash);
        return Draw(integer);
    }

    public System.Nullable<FieldElementPair> Draw(byte[] hash, System.Numerics.BigInteger nonce)
    {
        System.Numerics.BigInteger integer = BigIntegerBytes.FromBytes(hash);
        return Draw(integer, nonce);
    }

    /// <summary>
    /// Retries with a fresh random nonce below the subgroup order until TryDraw returns a value, so
    /// the result is never null but the loop runs as long as TryDraw keeps failing.
    /// </summary>
    public FieldElementPair Draw(System.Numerics.BigInteger hash)
    {
        System.Numerics.BigInteger truncated = Domain.TruncateHash(hash);

        System.Nullable<FieldElementPair> output;

        do
        {
            System.Numerics.BigInteger nonce = BigIntegerBytes.RandomBelow(Domain.SubgroupOrder);
            output = TryDraw(truncated, nonce);
        }
        while (!output.HasValue);

        return output.Value;
    }

    /// <summary>
    /// With a caller-supplied nonce there is no retry: a null result from TryDraw is returned as
    /// is.
    /// </summary>
    public System.Nullable<FieldElementPair> Draw(System.Numerics.BigInteger hash, System.Numerics.BigInteger nonce)
    {
        System.Numerics.BigInteger truncated = Domain.TruncateHash(hash);
        return TryDraw(truncated, nonce);
    }

    /// <summary>
    /// FromDomain draws a random secret below the subgroup order; FromText parses the secret from
    /// text instead.
    /// </summary>
    public static Sampler FromDomain(EllipticCurve domain) => new(BigIntegerBytes.RandomBelow(domain.SubgroupOrder), domain);

    public static Sampler FromText(string text, EllipticCurve domain) => new(BigIntegerBytes.Parse(text), domain);
}
