/*
 * Cryptographic exception that keeps the provider array it was created with and returns that array
 * unchanged from GetProviders.
 */
using System.Diagnostics;
using System.Security.Cryptography;

internal sealed class CryptoProviderException : CryptographicException
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly CryptoProvider[] providers;

    /// <summary>
    /// Because of params, a call with no arguments stores an empty array.
    /// </summary>
    internal CryptoProviderException(params CryptoProvider[] providers)
    {
        this.providers = providers;
    }

    public CryptoProvider[] GetProviders()
    {
        return providers;
    }
}
