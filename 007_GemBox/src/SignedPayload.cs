sealed partial class SignedPayload
{
    public readonly EllipticCurve Info;
    public readonly CurvePoint Payload;

    /// <summary>
    /// Info is taken from the point's own curve, so the two fields describe the same curve.
    /// </summary>
    public SignedPayload(in CurvePoint info)
    {
        Payload = info;
        Info = info.Curve;
    }

    /// <summary>
    /// Reads the hash bytes as a big-endian integer and delegates to the Verify overload that takes
    /// that integer.
    /// </summary>
    public bool Verify(byte[] hash, in EncodedPoint point)
    {
        return Verify(BigIntegerMath.FromBigEndianBytes(hash), in point);
    }

    public override string ToString()
    {
        return Payload.Encode(true);
    }
}
