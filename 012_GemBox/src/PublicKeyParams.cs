/// <summary>
/// Holds two signature integers together with a curve context. ToBytes writes them as two
/// fixed-width unsigned big-endian halves, r followed by s, and ToText gives that byte array in
/// Base64.
/// </summary>
internal readonly struct PublicKeyParams
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public readonly System.Numerics.BigInteger SignatureR;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public readonly System.Numerics.BigInteger SignatureS;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public readonly CryptoContext Curve;
	public PublicKeyParams(System.Numerics.BigInteger signatureR, System.Numerics.BigInteger signatureS, CryptoContext curve)
	{
		this.SignatureR = signatureR;
		this.SignatureS = signatureS;
		this.Curve = curve;
	}

	public byte[] ToBytes()
	{
		// Each half is the curve's bit length rounded up to whole bytes; for example, 521 bits
		// gives (521 + 7) / 8 = 65 bytes.
		long length = (this.Curve.BitLength + 7L) / 8L;
		byte[] result;
		byte[] rBytes = BigIntMath.ToUnsignedBytes(this.SignatureR), sBytes = BigIntMath.ToUnsignedBytes(this.SignatureS);
		// A negative offset pads on the left. A positive offset skips that many leading bytes so
		// that only the low-order length bytes are kept. For example, with length 32 and a 31-byte
		// r, the offset is -1, so result[0] is 0 and result[1] is rBytes[0].
		long rOffset = rBytes.Length - length, sOffset = sBytes.Length - length;
		result = new byte[length * 2L];
		for (int i = 0; i < length; i++)
		{
			// A value shorter than length gets leading zero bytes.
			result[i] = (rOffset + i < 0) ? (byte)0 : rBytes[rOffset + i];
			result[i + length] = (sOffset + i < 0) ? (byte)0 : sBytes[sOffset + i];
		}

		return result;
	}

	public string ToText()
	{
		return Base64Encoder.Encode(this.ToBytes());
	}
}
