/*
 * A CryptographicException subtype that only passes its message to the base constructor.
 */
using System.Security.Cryptography;

internal class EncryptionException2 : CryptographicException
{
    public EncryptionException2(string message)
		: base(message)
	{
	}
}
