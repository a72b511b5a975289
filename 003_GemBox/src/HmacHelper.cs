/*
 * Builds fixed-size byte blocks from a password, a counter or appended UTF-16 text, and returns
 * what fgo.bagu makes of them.
 */
#pragma warning disable
using System;
using System.Text;

internal sealed class HmacHelper
{
	public HmacHelper()
	{
	}

	public byte[] ComputeHmac(byte[] password)
	{
		byte[] block = new byte[64];
		for (int i = 0; i < block.Length; i++)
		{
			// Each of the 64 bytes is the password byte XORed with 54, or 54 alone past the
			// password's end; password bytes beyond 64 are ignored.
			block[i] = (byte)((i < password.Length) ? (54 ^ password[i]) : 54);
		}
		byte[] inner = fgo.bagu(block);
		// With the initial field values (20 against 128 / 8 = 16) this condition holds, so only
		// the first result is returned.
		if (this.hashSize > this.keySizeBits / 8)
		{
			return inner;
		}
		for (int i = 0; i < block.Length; i++)
		{
			block[i] = (byte)((i < password.Length) ? (92 ^ password[i]) : 92);
		}
		byte[] outer = fgo.bagu(block);
		byte[] result = new byte[inner.Length + outer.Length];
		Array.Copy(inner, 0, result, 0, inner.Length);
		Array.Copy(inner, 0, result, inner.Length, outer.Length);
		return result;
	}

	public static byte[] ComputeKeyedHash(byte[] data, string text)
	{
		return fgo.bagu(HmacHelper.AppendUnicodeBytes(data, text));
	}

	public static byte[] AppendUnicodeBytes(byte[] data, string text)
	{
		byte[] bytes = Encoding.Unicode.GetBytes(text);
		byte[] result = new byte[data.Length + bytes.Length];
		Array.Copy(data, result, data.Length);
		Array.Copy(bytes, 0, result, data.Length, bytes.Length);
		return result;
	}

	public static byte[] ComputeKeyedHash(int counter, byte[] data)
	{
		byte[] buffer = new byte[24];
		// The counter fills the first 4 bytes and the data follows. Data over 20 bytes makes
		// Array.Copy throw, and shorter data leaves trailing zeros.
		Array.Copy(BitConverter.GetBytes(counter), buffer, 4);
		Array.Copy(data, 0, buffer, 4, data.Length);
		return fgo.bagu(buffer);
	}

	public static byte[] ComputeKeyedHash(byte[] data, int counter)
	{
		byte[] buffer = new byte[24];
		// The data comes first and the counter's 4 bytes follow right after it; data over 20 bytes
		// throws here too.
		Array.Copy(data, buffer, data.Length);
		Array.Copy(BitConverter.GetBytes(counter), 0, buffer, data.Length, 4);
		return fgo.bagu(buffer);
	}

	private int keySizeBits = 128;

	private int hashSize = 20;
}
