/*
 * Cryptographic exception subtype that carries only a caller-supplied message.
 */
using System.Security.Cryptography;

internal class CryptoFailureException : CryptographicException
{
    public CryptoFailureException(string message) : base(message)
    {
    }
}
