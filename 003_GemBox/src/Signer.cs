/*
 * Produces ECDSA-style signatures from a private key on a given elliptic curve. Message bytes
 * become a BigInteger, pass through Curve.TruncateHash, and go to TrySign together with a nonce,
 * and TrySign may return no signature. The random-nonce path keeps retrying with fresh nonces
 * until one succeeds, while the caller-nonce path returns the possibly empty result.
 */
using System;
using System.Numerics;

internal sealed partial class Signer
{
	public readonly EllipticCurve Curve;
	public readonly BigInteger PrivateKey;

	public Signer(BigInteger privateKey, EllipticCurve curve)
	{
		// Only negative keys are rejected here; zero and values at or above the curve order pass
		// this check.
		if (privateKey < 0)
			throw new ArgumentOutOfRangeException(StringTable.GetLabel(-535494549), privateKey, StringTable.GetLabel(-535494554));
		PrivateKey = privateKey;
		Curve = curve;
	}

	public EcdsaSignature Sign(byte[] message)
	{
		BigInteger hash = BigIntegerUtil.FromBytes(message);
		return Sign(hash);
	}

	public EcdsaSignature? Sign(byte[] message, BigInteger nonce)
	{
		BigInteger hash = BigIntegerUtil.FromBytes(message);
		return Sign(hash, nonce);
	}

	public EcdsaSignature Sign(BigInteger hash)
	{
		BigInteger truncatedHash = Curve.TruncateHash(hash);
		EcdsaSignature? signature;
		do
		{
			BigInteger nonce = BigIntegerUtil.RandomBelow(Curve.Order);
			signature = TrySign(truncatedHash, nonce);
		} while (!signature.HasValue);
		return signature.Value;
	}

	public EcdsaSignature? Sign(BigInteger hash, BigInteger nonce)
	{
		BigInteger truncatedHash = Curve.TruncateHash(hash);
		return TrySign(truncatedHash, nonce);
	}

	public static Signer Create(EllipticCurve curve)
	{
		// The key is drawn by RandomBelow on the curve order, the same source Sign uses for
		// nonces.
		return new Signer(BigIntegerUtil.RandomBelow(curve.Order), curve);
	}

	public static Signer Parse(string privateKey, EllipticCurve curve)
	{
		return new Signer(BigIntegerUtil.Parse(privateKey), curve);
	}
}
