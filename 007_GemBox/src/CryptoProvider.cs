/*
 * Defines an abstract provider contract in which each operation returns an OperationResult whose
 * status is success, not supported, not available or error. It also defines two shared provider
 * instances and a composite built from them. GetResultValue turns one provider's result into a
 * value or an exception. The composite's FollowUniversalPattern calls the inner providers in array
 * order and returns the first success. Only when none succeeds does it choose which exception to
 * throw.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Diagnostics.CodeAnalysis;

#region CryptoProvider

[SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "_")]
[SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Shortened.")]
internal abstract partial class CryptoProvider
{
    /// <summary>
    /// ToString returns this value, and the composite joins the display names of its inner
    /// providers.
    /// </summary>
    public abstract string GetDisplayName();

    public abstract string GetShortName();

    #region Operations

    /// <summary>
    /// Implementations report their outcome through the result status. If one of these throws
    /// instead, the composite records the exception as an error result for that provider and keeps
    /// going.
    /// </summary>
    protected abstract OperationResult<SecurityOption> TryGetKeyPair(ICertificateSource keyHandle);

    protected abstract OperationResult<CertificateInfo2> TryGetSecretKey(ICertificateSource keyHandle);

    protected abstract OperationResult<CertificateInfo2[]> DecodeSlotArray(byte[] data);

    protected abstract OperationResult<BinaryEncodable> DecodePublicKey(byte[] keyData);

    protected abstract OperationResult<ContentProvider> DecodeKeyInfo(byte[] data);

    protected abstract OperationResult<int> GetKeySize(ICertificateSource keyHandle);

    protected abstract OperationResult<byte[]> EncryptKey(CertificateInfo2 handle, string name, bool flag);

    protected abstract OperationResult<byte[]> ExportStream(RecordInfo source, Stream stream, bool flag);

    protected abstract OperationResult<bool> VerifyStream(byte[] signature, Stream stream);

    protected abstract OperationResult<byte[]> EncryptForRecipients(byte[] data, ICollection<CmsAttribute> recipients);

    protected abstract OperationResult<ParsedRecord> ParseHeader(byte[] data, bool flagOne, bool flagTwo);

    protected abstract OperationResult<AlgorithmIdentifier2> DecodeBlob(byte[] blob);

    protected abstract OperationResult<X509Certificate2> CreateCertificate(CspParameters parameters);

    protected abstract OperationResult<byte[]> DeriveKey(string name, byte[] salt);

    protected abstract OperationResult<byte[]> AgreeSecret(byte[] secret, byte[] peer, DsaEncodingKind parameters);

    protected abstract OperationResult<object> DeserializeValue(byte[] data, Type type);

    protected abstract OperationResult<byte[]> SerializeValue(object value, bool flag);

    protected abstract OperationResult<byte[]> SignData(TimeStampRequestSource algorithm, byte[] data, string name, string hashName, byte[] signature, bool flag, X509ExtensionCollection extensions);

    protected abstract OperationResult<byte[]> ExportKeyPair(OcspRequestSource keyPair, string label, ICertificateSource keyHandle, ICertificateSource wrappingKey, string format);

    protected abstract OperationResult<string> GetKeyLabel(ICertificateSource keyHandle, string name);

    protected abstract OperationResult<byte[]> WrapKey(byte[] wrappedData, ICertificateSource keyHandle, string label, object parameters);

    protected abstract OperationResult<bool> VerifySignature(byte[] data, byte[] signature, ICertificateSource keyHandle, string name, object parameters);

    protected abstract OperationResult<byte[]> CreateSignedCertificate(string subject, object key, ICertificateSource keyHandle, DateTimeOffset notBefore, DateTimeOffset notAfter, byte[] serial, X509ExtensionCollection extensions, string name, object parameters);

    protected abstract OperationResult<object> DeriveSharedSecret(byte[] privateKey, byte[] publicKey);

    #endregion

    protected CryptoProvider()
    {
    }

    #region Data

    /// <summary>
    /// Static initializers run in textual order. These two fields must stay above providers, and
    /// providers must stay above Composite; otherwise the array and the composite would receive
    /// nulls.
    /// </summary>
    public static readonly CryptoProvider ManagedProvider = new PkcsSignatureProvider();
    public static readonly CryptoProvider NativeProvider = new BouncyCastleSignatureProvider();

    /// <summary>
    /// Array order decides which provider the composite tries first.
    /// </summary>
    internal static readonly CryptoProvider[] providers = { ManagedProvider, NativeProvider };
    public static readonly CryptoProvider Composite = new CompositeProvider(providers);

    #endregion

    /// <summary>
    /// NotSupported becomes a CryptographicException with a pooled message. NotAvailable becomes a
    /// ProviderAggregateException naming only this provider. Error becomes a CryptographicException
    /// that wraps the stored error. Any other status returns the value.
    /// </summary>
    private T GetResultValue<T>(OperationResult<T> result)
    {
        switch (result.GetStatus())
        {
            case OperationStatus.NotSupported:
                throw new CryptographicException(StringPool.GetString(-1530269916));
            case OperationStatus.NotAvailable:
                throw new ProviderAggregateException(this);
            case OperationStatus.Error:
                throw new CryptographicException(StringPool.GetString(-1530270029), result.GetError());
            default:
                return result.GetValue();
        }
    }

    #region Object Methods

    /// <summary>
    /// Being sealed, this method cannot be overridden, so a subclass changes its text only through
    /// GetDisplayName.
    /// </summary>
    public sealed override string ToString()
    {
        return GetDisplayName();
    }

    #endregion

    internal partial class CompositeProvider : CryptoProvider
    {
        #region Data

        /// <summary>
        /// Holds the same array reference passed to the constructor, so later writes to that array
        /// change which providers are tried.
        /// </summary>
        private readonly CryptoProvider[] _instances;

        #endregion

        #region Constructors

        internal CompositeProvider(CryptoProvider[] instances)
        {
            _instances = instances;
        }

        #endregion

        [SpecialName]
        public sealed override string GetDisplayName() => MessageFormatter.JoinWithConjunction(Array.ConvertAll(_instances, provider => provider.GetDisplayName()), StringPool.GetString(-1530270022), false);

        [SpecialName]
        public sealed override string GetShortName() => MessageFormatter.JoinWithConjunction(Array.ConvertAll(_instances, provider => provider.GetShortName()), StringPool.GetString(-1530270022), false);

        /// <summary>
        /// These two virtual factories let a subclass change the exception types that
        /// FollowUniversalPattern throws.
        /// </summary>
        protected virtual Exception CreateProvidersException(CryptoProvider[] providers) => new ProviderAggregateException(providers);

        protected virtual Exception CreateFailureException(string message, Exception innerException) => new CryptographicException(message, innerException);

        private T FollowUniversalPattern<T>(Func<CryptoProvider, OperationResult<T>> operation)
        {
            // Stays null while every provider answers NotSupported, and is allocated only when the
            // first result worth keeping appears.
            OperationResult<T>[] results = null;

            for (int i = 0; i < _instances.Length; i++)
            {
                try
                {
                    var result = operation.Invoke(_instances[i]);
                    var resultStatus = result.GetStatus();

                    if (resultStatus != OperationStatus.NotSupported)
                    {
                        // The first Success ends the search, so later providers are not invoked.
                        if (resultStatus == OperationStatus.Success)
                            return result.GetValue();

                        results ??= new OperationResult<T>[_instances.Length];
                        results[i] = result;
                    }
                }
                catch (ProviderAggregateException providerAggregateException)
                {
                    // A ProviderAggregateException from an inner provider, such as one thrown by
                    // its GetResultValue, stops the loop at once and is rethrown with the same
                    // provider list.
                    throw CreateProvidersException(providerAggregateException.GetProviders());
                }
                catch (Exception exception)
                {
                    // Any other exception is stored as an error result at that provider's index,
                    // and the next provider is still tried.
                    results ??= new OperationResult<T>[_instances.Length];
                    results[i] = new OperationResult<T>(exception);
                }
            }

            // Reached when every provider returned NotSupported, or when there are no providers at
            // all.
            if (results == null)
                throw CreateFailureException(StringPool.GetString(-1530269916), null);

            // Find error results.
            var errorResults = Array.FindAll(results, result => result.GetStatus() == OperationStatus.Error);

            // Errors take precedence over NotAvailable. A single error becomes the inner exception
            // directly, while two or more are wrapped in an AggregateException. For example, if
            // the managed provider fails and the native one is not available, the thrown exception
            // wraps the managed error.
            if (errorResults.Length != 0)
                throw CreateFailureException(StringPool.GetString(-1530270029), errorResults.Length > 1 ? new AggregateException(Array.ConvertAll(errorResults, result => result.GetError())) : errorResults[0].GetError());

            // Collect not-available providers.
            var notAvailableProviders = new List<CryptoProvider>();

            // Indexes in results match _instances, so each NotAvailable result maps back to the
            // provider that produced it.
            for (int i = 0; i < results.Length; i++)
            {
                if (results[i].GetStatus() == OperationStatus.NotAvailable)
                    notAvailableProviders.Add(_instances[i]);
            }

            throw CreateProvidersException(notAvailableProviders.ToArray());
        }
    }
}

#endregion
