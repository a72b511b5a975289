/*
 * Pairs a nonnegative scalar with an elliptic curve and derives an encoded point from a hash or
 * number. The input is reduced by the curve, then handed with a nonce to Compute, which may
 * produce no point. Overloads that take a nonce return that possibly empty result; the others draw
 * random nonces below the curve order until a point comes back.
 */
using System;
using System.Numerics;
using GemBox.Email;

internal sealed partial class BlindingContext
{
  public readonly EllipticCurve Key;
  public readonly BigInteger Value;

  public BlindingContext(BigInteger value, EllipticCurve key)
  {
    // Zero is accepted; only negative values are rejected.
    if (value < 0)
      throw new ArgumentOutOfRangeException("key", value, "Private key must be a nonnegative integer.");
    Value = value;
    Key = key;
  }

  public EncodedPoint Resolve(byte[] hash)
  {
    BigInteger number = BigIntegerMath.FromBigEndianBytes(hash);
    return Resolve(number);
  }

  public EncodedPoint? Resolve(byte[] hash, BigInteger nonce)
  {
    BigInteger number = BigIntegerMath.FromBigEndianBytes(hash);
    return Resolve(number, nonce);
  }

  public EncodedPoint Resolve(BigInteger number)
  {
    BigInteger reduced = Key.Reduce(number);
    EncodedPoint? result;

    do
    {
      BigInteger nonce = BigIntegerMath.RandomBelow(Key.Order);

      result = Compute(reduced, nonce);
    }
    while (!result.HasValue);

    return result.Value;
  }

  public EncodedPoint? Resolve(BigInteger number, BigInteger nonce)
  {
    BigInteger reduced = Key.Reduce(number);

    return Compute(reduced, nonce);
  }

  public static BlindingContext FromKey(EllipticCurve curve)
  {
    return new BlindingContext(BigIntegerMath.RandomBelow(curve.Order), curve);
  }

  public static BlindingContext FromText(string text, EllipticCurve curve) => new BlindingContext(BigIntegerMath.ParseHex(text), curve);
}
