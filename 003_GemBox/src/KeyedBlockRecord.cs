/// <summary>
/// Holds key material for a record. The reading constructor takes, in order, a 16-byte key, a
/// 16-byte salt, an int kept as blockValue, and a verifier hash sized by the entry's hash function.
/// Both constructors set the iteration count to 50000. The other constructor builds the record from
/// an explicit hash algorithm and cipher instead of from input.
/// </summary>
class KeyedBlockRecord : BinaryRecordBase, IPostWriter
{
	private readonly int blockValue;

    protected KeyedBlockRecord(IBinaryReader input, NameTableEntry proxyDataType)
    {
        //Set the key.
        if (proxyDataType.GetEntryIndex() != 16)
            throw new ChainException(StringTable.GetLabel(-535710145));

        byte[] key = new byte[16];
        input.ReadFully(key);
        SetKey(key);

        //Set the salt.
        byte[] salt = new byte[16];
        input.ReadFully(salt);
        SetSalt(salt);

        blockValue = input.ReadInt();

        //Set the hash.
        byte[] hash = new byte[proxyDataType.GetFunction().HashSize];
        input.ReadFully(hash);
        SetVerifierHash(hash);

        // The iteration count is not stored in the stream, so it is always DefaultIterationCount
        // (50000).
        SetIterationCount(DefaultIterationCount);
        SetHashAlgorithm(proxyDataType.GetFunction());
        SetFlags(proxyDataType.GetExtend());
        SetHeader(null);
        SetCipher(proxyDataType.GetColorSpace());
    }

    protected KeyedBlockRecord(HashAlgorithmInfo hashAlgorithm, CipherInfo cipher, int keyBits, int seed, BoxFlags? identifier)
    {
        SetHashAlgorithm(hashAlgorithm);
        SetCipher(cipher);
        SetFlags(identifier);
        SetIterationCount(DefaultIterationCount);

		// Here blockValue comes from the cipher's Precedence rather than from a stream.
		blockValue = cipher.Precedence;
	}

    private static readonly int DefaultIterationCount = 50000;

    [System.Runtime.CompilerServices.SpecialName]
    public override byte[] GetFirstPart()
    {
        return base.GetFirstPart();
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override void SetKey(byte[] value)
    {
        // Null or any length other than 16 is rejected. The reading constructor always passes
        // exactly 16 bytes.
        if (value == null || value.Length != 16)
            throw new EncryptionException(StringTable.GetLabel(-535711599));

        base.SetKey(value);
    }

    /// <summary>
    /// Writes the binary representation of the record to the specified binary stream.
    /// </summary>
    public void Write(BinaryWriter2 output)
    {
        // The layout is: an int length prefix, the first-part bytes, the salt, the int 20, then
        // the verifier hash.
        byte[] key = GetFirstPart();
        output.WriteInt(key.Length);
        output.Write(key);
        byte[] salt = GetSalt();
        output.Write(salt);
        // This is always the constant 20, whatever the hash length or blockValue.
        output.WriteInt(20);
        byte[] hash = GetVerifierHash();
        output.Write(hash);
    }

    protected int GetBlockValue()
    {
        return blockValue;
    }
}
