/*
 * Single-bit values 0x1 to 0x40, one per member after None, combinable with bitwise OR.
 */
#nullable disable

enum EncryptionFlags : int
{
	None = 0x0,
	Reserved1 = 0x1,
	Reserved2 = 0x2,
	fCryptoAPI = 0x00000004,
	fDocProps = 0x00000008,
	fExternal = 0x00000010,
	fAES = 0x00000020,
	fAgile = 0x00000040,
}
