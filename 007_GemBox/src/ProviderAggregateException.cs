/*
 * A CryptographicException that carries the providers reported as not available. GetResultValue
 * creates one naming a single provider, and the composite provider reads the list back through
 * GetProviders to rethrow it.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography;

[SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Shortened.")]
internal sealed class ProviderAggregateException : CryptographicException
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly CryptoProvider[] _providers;

    internal ProviderAggregateException(params CryptoProvider[] providers) : base()
    {
        _providers = providers;
    }

    public CryptoProvider[] GetProviders() => _providers;
}
