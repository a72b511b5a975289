/*
 * BitWriter packs bit fields into a byte array, most significant bit first. byteIndex points at
 * the byte being filled and bitsLeft counts its free low-order positions. The array grows in
 * 16-byte steps when it fills up. Writes combine with OR, so the buffer must be zeroed before it
 * is reused, which is what Clear does. After each completed byte, the next byte gets 7 usable bits
 * instead of 8 when the completed byte equals (byte)FormatLexer.Normalize(255L).
 */
using System;

internal sealed class BitWriter
{
	internal byte[] buffer;

	internal int byteIndex;

	internal int bitsLeft = 8;

	public BitWriter()
	{
		buffer = new byte[32];
	}

	/// <summary>
	/// Counts a partly filled byte as a whole byte. A writer left at bitsLeft 3 with byteIndex 4
	/// reports 5.
	/// </summary>
	public int GetByteCount()
	{
		if (bitsLeft == 8)
		{
			return byteIndex;
		}
		return byteIndex + 1;
	}

	/// <summary>
	/// Returns the live internal array, not a copy. It is usually longer than GetByteCount, and a
	/// later write that grows the buffer replaces it.
	/// </summary>
	public byte[] GetEncodedData()
	{
		return buffer;
	}

	public void Clear()
	{
		byteIndex = 0;
		bitsLeft = 8;
		// Zeroing is needed because the write methods OR bits into the existing bytes. Stale bits
		// from an earlier run would otherwise mix into the new output.
		ArrayFiller.FillBytes(buffer, 0);
	}

	public void WriteBit(int bit)
	{
		// The bit lands at position bitsLeft-1, so from a fresh byte the first bit written becomes
		// the top bit.
		buffer[byteIndex] |= (byte)(bit << --bitsLeft);
		if (bitsLeft > 0)
		{
			return;
		}
		if (buffer[byteIndex] != (byte)FormatLexer.Normalize(255L))
		{
			bitsLeft = 8;
		}
		else
		{
			bitsLeft = 7;
		}
		byteIndex++;
		// The buffer grows as soon as byteIndex reaches the end, so buffer[byteIndex] is always a
		// valid index for the next write.
		if (byteIndex == buffer.Length)
		{
			byte[] array = buffer;
			buffer = new byte[array.Length + 16];
			Array.Copy(array, 0, buffer, 0, array.Length);
		}
	}

	public void WriteBits(int bits, int numBits)
	{
		// The free space is (Length - byteIndex)*8 - 8 + bitsLeft bits. With Length 32, byteIndex
		// 30 and bitsLeft 8, that is 16, so a 14-bit write (14+2 <= 16) grows the buffer once by
		// 16 bytes.
		if ((buffer.Length - byteIndex << 3) - 8 + bitsLeft <= numBits + 2)
		{
			byte[] array = buffer;
			buffer = new byte[array.Length + 16];
			Array.Copy(array, 0, buffer, 0, array.Length);
		}
		// The top bits finish the current byte; any whole bytes follow in the loop. With bitsLeft
		// 3, bits 26 and numBits 5, the value 26>>2 = 6 fills the low 3 bits, then (26&3)<<6 =
		// 0x80 starts the next byte.
		if (numBits >= bitsLeft)
		{
			numBits -= bitsLeft;
			buffer[byteIndex] |= (byte)(bits >> numBits);
			if (buffer[byteIndex] != (byte)FormatLexer.Normalize(255L))
			{
				bitsLeft = 8;
			}
			else
			{
				bitsLeft = 7;
			}
			byteIndex++;
			while (numBits >= bitsLeft)
			{
				numBits -= bitsLeft;
				buffer[byteIndex] |= (byte)((bits >> numBits) & ~(1 << bitsLeft));
				if (buffer[byteIndex] != (byte)FormatLexer.Normalize(255L))
				{
					bitsLeft = 8;
				}
				else
				{
					bitsLeft = 7;
				}
				byteIndex++;
			}
		}
		// Leftover bits, fewer than bitsLeft, are masked to numBits and placed just below the
		// already-used positions.
		if (numBits > 0)
		{
			bitsLeft -= numBits;
			buffer[byteIndex] |= (byte)((bits & ((1 << numBits) - 1)) << bitsLeft);
		}
		if (bitsLeft != 0)
		{
			return;
		}
		if (buffer[byteIndex] != (byte)FormatLexer.Normalize(255L))
		{
			bitsLeft = 8;
		}
		else
		{
			bitsLeft = 7;
		}
		byteIndex++;
	}

	/// <summary>
	/// When a caller supplies an array, it must hold GetByteCount bytes, or Array.Copy throws.
	/// </summary>
	public byte[] CopyBytes(byte[] data)
	{
		if (data == null)
		{
			data = new byte[((bitsLeft == 8) ? byteIndex : (byteIndex + 1))];
		}
		Array.Copy(buffer, 0, data, 0, (bitsLeft == 8) ? byteIndex : (byteIndex + 1));
		return data;
	}

	public override string ToString()
	{
		// The first number is the total bits written, byteIndex*8 + (8 - bitsLeft).
		return StringTable.GetLabel(-535672963) + ((byteIndex << 3) + (8 - bitsLeft)) + StringTable.GetLabel(-535672989) + byteIndex + StringTable.GetLabel(-535673194) + bitsLeft;
	}
}
