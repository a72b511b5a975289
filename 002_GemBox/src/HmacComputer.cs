/*
 * Joins a byte array with a UTF-16 password or a 4-byte integer and hashes the result with
 * HashHelper3.jyh. ComputeHmac instead XORs a key into a 64-byte padded block before hashing it.
 */
using System;
using System.Text;

internal sealed class HmacComputer
{
    int keySizeBits = 128, hashSize = 20;

    public HmacComputer()
    {
    }

    public byte[] ComputeHmac(byte[] key)
    {
        // The key is XORed byte by byte with 0x36 into a 64-byte block. Positions past the key's
        // end hold plain 0x36, and key bytes beyond the 64th are ignored.
        var ipad = new byte[64];

        for (var i = 0; i < ipad.Length; i++)
            ipad[i] = (byte) (i < key.Length ? 0x36 ^ key[i] : 0x36);

        var hashedKey = HashHelper3.jyh(ipad);

        if (this.hashSize > this.keySizeBits / 8)
            return hashedKey;

        for (var i = 0; i < ipad.Length; i++)
            ipad[i] = (byte) (i < key.Length ? 0x5c ^ key[i] : 0x5c);

        var opad = HashHelper3.jyh(ipad);

        var concatenated = new byte[hashedKey.Length + opad.Length];

        Array.Copy(hashedKey, 0, concatenated, 0, hashedKey.Length);
        Array.Copy(hashedKey, 0, concatenated, hashedKey.Length, opad.Length);

        return concatenated;
    }

    public static byte[] ComputeHashFromString(byte[] data, string password)
    {
        return HashHelper3.jyh(BuildKeyBytes(data, password));
    }

    public static byte[] BuildKeyBytes(byte[] data, string password)
    {
        // Encoding.Unicode is UTF-16 little-endian, so a password "ab" adds 4 bytes after data.
        var passwordBytes = Encoding.Unicode.GetBytes(password);
        var concatenated = new byte[data.Length + passwordBytes.Length];

        Array.Copy(data, concatenated, data.Length);
        Array.Copy(passwordBytes, 0, concatenated, data.Length, passwordBytes.Length);

        return concatenated;
    }

    public static byte[] ComputeHashPrefixed(int key, byte[] data)
    {
        // Four bytes of key in the machine's byte order come first, then data. Data longer than 20
        // bytes makes Array.Copy throw, and shorter data leaves zero bytes at the end.
        var concatenated = new byte[24];

        Array.Copy(BitConverter.GetBytes(key), concatenated, 4);
        Array.Copy(data, 0, concatenated, 4, data.Length);

        return HashHelper3.jyh(concatenated);
    }

    public static byte[] ComputeHashSuffixed(byte[] key, int data)
    {
        // The integer goes right after key, so a 16-byte key puts it at bytes 16 to 19 and leaves
        // 20 to 23 zero.
        var concatenated = new byte[24];

        Array.Copy(key, concatenated, key.Length);
        Array.Copy(BitConverter.GetBytes(data), 0, concatenated, key.Length, 4);

        return HashHelper3.jyh(concatenated);
    }
}
