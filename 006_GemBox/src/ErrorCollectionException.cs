/*
 * A CryptographicException that carries the DigestInput values given to it and returns that same
 * array from GetErrors.
 */
using System.Diagnostics;

#pragma warning disable 1591

internal sealed class ErrorCollectionException(params DigestInput[] refs) : System.Security.Cryptography.CryptographicException
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly DigestInput[] errors = refs;

    public DigestInput[] GetErrors() => errors;
}

#pragma warning restore 1591
