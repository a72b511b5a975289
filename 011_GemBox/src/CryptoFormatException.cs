/*
 * CryptographicException subtype that only passes its message to the base.
 */
using System.Security.Cryptography;

internal class CryptoFormatException : CryptographicException
{
	public CryptoFormatException(string message) : base(message)
	{
	}
}
