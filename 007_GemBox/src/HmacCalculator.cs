/*
 * Builds digests with HashAlgorithms2.ComputeSha1Hash: a keyed digest of one 64-byte block, a hash
 * of data followed by a UTF-16 password, and hashes of a 24-byte buffer holding an int and a nonce
 * in either order.
 */
using System.Text;

internal
sealed
class HmacCalculator
{
	private int BlockSizeValue = 128;
	private int HashSizeValue = 20;

	public HmacCalculator()
	{
	}

	public byte[] ComputeDigest(byte[] data)
	{
		byte[] block = new byte[64];
		// Only the first 64 bytes of data are used; shorter data is padded with zeros before the
		// XOR with 0x36.
		for (int i = 0; i < block.Length; ++i)
			block[i] = (byte) (0x36 ^ ((i < data.Length) ? data[i] : 0x00));

		byte[] hash = HashAlgorithms2.ComputeSha1Hash(block);

		// With the field values set here, 20 > 128 / 8 = 16 holds, so the method returns the first
		// hash and the code below does not run.
		if (this.HashSizeValue > this.BlockSizeValue / 8)
			return hash;

		for (int i = 0; i < block.Length; ++i)
			block[i] = (byte) (0x5C ^ ((i < data.Length) ? data[i] : 0x00));

		byte[] hash2 = HashAlgorithms2.ComputeSha1Hash(block);

		byte[] result = new byte[hash.Length + hash2.Length];

		System.Array.Copy(hash, 0, result, 0, hash.Length);
		System.Array.Copy(hash, 0, result, hash.Length, hash2.Length);

		return result;
	}

	public static byte[] ComputeHash(byte[] data, string password)
	{
		return HashAlgorithms2.ComputeSha1Hash(Concatenate(data, password));
	}

	public static byte[] Concatenate(byte[] data, string password)
	{
		// Encoding.Unicode yields UTF-16 little-endian, two bytes per char, so 2 bytes of data and
		// password "ab" give a 6-byte key.
		byte[] passwordBytes = Encoding.Unicode.GetBytes(password);

		byte[] keyBytes = new byte[data.Length + passwordBytes.Length];

		System.Array.Copy(data, keyBytes, data.Length);
		System.Array.Copy(passwordBytes, 0, keyBytes, data.Length, passwordBytes.Length);

		return keyBytes;
	}

	public static byte[] ComputeHash(int tic, byte[] nonce)
	{
		var data = new byte[24];
		// BitConverter writes the int in the machine's byte order. A nonce longer than 20 bytes
		// does not fit and Array.Copy throws; a shorter one leaves trailing zeros.
		System.Array.Copy(System.BitConverter.GetBytes(tic), data, 4);
		System.Array.Copy(nonce, 0, data, 4, nonce.Length);
		return HashAlgorithms2.ComputeSha1Hash(data);
	}

	public static byte[] ComputeHash(byte[] nonce, int tic)
	{
		var data = new byte[24];
		// Same layout reversed: nonce first, then the four tic bytes at the nonce's length, with
		// any remaining bytes zero.
		System.Array.Copy(nonce, data, nonce.Length);
		System.Array.Copy(System.BitConverter.GetBytes(tic), 0, data, nonce.Length, 4);
		return HashAlgorithms2.ComputeSha1Hash(data);
	}
}
