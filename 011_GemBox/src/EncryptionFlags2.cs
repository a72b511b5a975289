/// <summary>
/// Encryption flag bits. The two low bits are Reserved1 and Reserved2, and the higher bits are the
/// f-prefixed flags.
/// </summary>
internal enum EncryptionFlags2
{
	None = 0,
	Reserved1 = 1,
	Reserved2 = 2,
	fCryptoAPI = 4,
	fDocProps = 8,
	fExternal = 16,
	fAES = 32,
	fAgile = 64,
}
