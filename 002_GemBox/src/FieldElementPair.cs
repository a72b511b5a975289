/*
 * Holds two curve field elements and writes them as one fixed-width byte string, x then y, each
 * sized from the curve's order bit length; ToText encodes that string.
 */
using System.Diagnostics;
using System.Numerics;

internal readonly struct FieldElementPair
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly BigInteger CoordinateX;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly BigInteger CoordinateY;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly EllipticCurve Field;

	public FieldElementPair(BigInteger x, BigInteger y, EllipticCurve field)
	{
		CoordinateX = x;
		CoordinateY = y;
		Field = field;
	}

	public byte[] ToBytes()
	{
		// Bits round up to whole bytes: 256 bits give 32 bytes and 521 give 66, so the result is
		// 64 or 132 bytes.
		long size = (Field.OrderBitLength + 7L) / 8L;
		byte[] xBytes = BigIntegerBytes.GetBytes(CoordinateX);
		byte[] yBytes = BigIntegerBytes.GetBytes(CoordinateY);
		// A positive offset drops leading bytes; a coordinate shorter than size gives a negative
		// offset and is padded with leading zero bytes.
		long xOffset = xBytes.Length - size;
		long yOffset = yBytes.Length - size;
		byte[] result = new byte[size * 2L];
		for (int i = 0; i < size; i++)
		{
			result[i] = (xOffset + i < 0) ? (byte)0 : xBytes[xOffset + i];
			result[i + size] = (yOffset + i < 0) ? (byte)0 : yBytes[yOffset + i];
		}
		return result;
	}

	public string ToText()
	{
		return ByteStringEncoder.Encode(ToBytes());
	}
}
