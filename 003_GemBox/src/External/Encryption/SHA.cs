/*
 * Builds SHA-1 inputs from salts, passwords and 32-bit counters, hashes them, and derives a key
 * from a final hash using the 0x36 and 0x5c pad constants over a 64-byte block. HashPassword joins
 * the salt and the UTF-16 password bytes, and the counter overloads place a 4-byte integer before
 * or after a hash in a 24-byte buffer. All paths end in the single-argument SHA1Hash, which
 * creates a fresh SHA1 instance per call.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace External.Encryption
{
	sealed class SHA
	{
		int hashSizeInBits = 128;
		int hashSizeInBytes = 20;

		public SHA()
		{
		}

		public byte[] DeriveKey(byte[] hashFinal)
		{
			byte[] innerPad = new byte[64];
			// Positions past the end of hashFinal keep the bare pad byte, so a 20-byte hash fills
			// indexes 0 to 19 and leaves 44 bytes of 0x36.
			for (int i = 0; i < innerPad.Length; i++) innerPad[i] = (i < hashFinal.Length) ? (byte)(0x36 ^ hashFinal[i]) : (byte)0x36;
			var innerHash = SHA1Hash(innerPad);
			// With the field values, 20 > 128 / 8 = 16 holds, so the 20-byte inner hash is
			// returned here.
			if (hashSizeInBytes > hashSizeInBits / 8) return innerHash;

			byte[] outerPad = new byte[innerPad.Length];
			for (int i = 0; i < outerPad.Length; i++) outerPad[i] = (i < hashFinal.Length) ? (byte)(0x5c ^ hashFinal[i]) : (byte)0x5c;
			var outerHash = SHA1Hash(outerPad);

			var derivedKey = new byte[innerHash.Length + outerHash.Length];
			Array.Copy(innerHash, 0, derivedKey, 0, innerHash.Length);
			Array.Copy(innerHash, 0, derivedKey, innerHash.Length, outerHash.Length);
			return derivedKey;
		}

		public static byte[] SHA1Hash(byte[] salt, string password)
		{
			return SHA1Hash(HashPassword(salt, password));
		}

		public static byte[] HashPassword(byte[] salt, string password)
		{
			var passwordBytes = Encoding.Unicode.GetBytes(password);
			var data = new byte[salt.Length + passwordBytes.Length];
			Array.Copy(salt, data, salt.Length);
			Array.Copy(passwordBytes, 0, data, salt.Length, passwordBytes.Length);
			return data;
		}

		public static byte[] SHA1Hash(int n, byte[] data)
		{
			// The buffer is 4 counter bytes plus room for 20 data bytes. Longer data makes
			// Array.Copy throw, and shorter data leaves trailing zeros.
			var xdata = new byte[24];
			// BitConverter writes the int in the machine's byte order.
			Array.Copy(BitConverter.GetBytes(n), xdata, 4);
			Array.Copy(data, 0, xdata, 4, data.Length);
			return SHA1Hash(xdata);
		}

		public static byte[] SHA1Hash(byte[] data, int n)
		{
			var xdata = new byte[24];
			Array.Copy(data, xdata, data.Length);
			Array.Copy(BitConverter.GetBytes(n), 0, xdata, data.Length, 4);
			return SHA1Hash(xdata);
		}

		public static byte[] SHA1Hash(byte[] data)
		{
			using (SHA1 sha = SHA1.Create()) return sha.ComputeHash(data);
		}
	}
}
