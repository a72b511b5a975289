/*
 * Finds a certificate's or public key's asymmetric key object by the key algorithm OID and passes
 * it, with a caller-supplied parameter, to a processor delegate. The key is disposed as soon as
 * the processor returns, so processors must finish with it inside the call and not keep it. The
 * nested SignatureCreator and SignatureVerifier methods have the shape of such processors. They
 * take the resolved AsymmetricAlgorithm plus a tuple of hash bytes, hash name and padding hint,
 * and branch on the runtime key type. Algorithms the switch does not recognise reach the processor
 * as a null key.
 */
using System;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

/// <summary>
/// Internal class that has .NET Standard 2.0+ cryptography code.
/// </summary>
internal static class CertificateKeyExtensions
{
    //  Returns an `AsymmetricAlgorithm` provider for certificate's private key.
    public static TResult WithPrivateKey<TParam, TResult>(this X509Certificate2 certificate, TParam param, Func<AsymmetricAlgorithm, TParam, TResult> processor)
    {
        // The OID is read from the public key even when the private key is fetched, because both
        // halves of a key pair share one algorithm.
        var privateKeyAlgorithm = certificate.PublicKey.Oid.Value;

        switch (privateKeyAlgorithm)
        {
            case "1.2.840.113549.1.1.1":
                // The using block disposes the key right after the processor returns, so a result
                // that still refers to the key object is unusable afterward. If the certificate
                // carries no private key, the getter returns null and the processor receives null.
                using (var rsaKey = certificate.GetRSAPrivateKey())
                    return processor(rsaKey, param);

            case "1.2.840.10040.4.1":
                using (var dsaKey = certificate.GetDSAPrivateKey())
                    return processor(dsaKey, param);

            case "1.2.840.10045.2.1":
                using (var eccKey = certificate.GetECDsaPrivateKey())
                    return processor(eccKey, param);
        }

        // Any other OID sends the processor a null key, so every processor must handle null.
        return processor(null, param);
    }

    //  Returns an `AsymmetricAlgorithm` provider for certificate's public key.
    public static TResult WithPublicKey<TParam, TResult>(this X509Certificate2 certificate, TParam param, Func<AsymmetricAlgorithm, TParam, TResult> processor)
    {
        var publicKeyAlgorithm = certificate.PublicKey.Oid.Value;

        switch (publicKeyAlgorithm)
        {
            case "1.2.840.113549.1.1.1":
                using (var rsaKey = certificate.GetRSAPublicKey())
                    return processor(rsaKey, param);

            case "1.2.840.10040.4.1":
                using (var dsaKey = certificate.GetDSAPublicKey())
                    return processor(dsaKey, param);

            case "1.2.840.10045.2.1":
                using (var eccKey = certificate.GetECDsaPublicKey())
                    return processor(eccKey, param);
        }

        return processor(null, param);
    }

    //  Returns an `AsymmetricAlgorithm` provider for public key inside `X509Certificate`.
    public static TResult WithPublicKey<TParam, TResult>(this PublicKey publicKey, TParam param, Func<AsymmetricAlgorithm, TParam, TResult> processor)
    {
        // This overload works from a bare PublicKey with no certificate. The typed getters are
        // looked up by reflection, and the code handles both the case where PublicKey exposes them
        // and the case where it does not.
        var publicKeyAlgorithm = publicKey.Oid.Value;

        switch (publicKeyAlgorithm)
        {
            case "1.2.840.113549.1.1.1":
                var getRsaMethod = typeof(PublicKey).GetMethod("GetRSAPublicKey");
                // When the getter exists, its key is disposed after processing. Otherwise
                // PublicKey.Key is passed without a using block, so it is not disposed here.
                if (getRsaMethod != null)
                {
                    using (var rsaKey = (RSA)getRsaMethod.Invoke(publicKey, null))
                        return processor(rsaKey, param);
                }

                return processor(publicKey.Key, param);

            case "1.2.840.10040.4.1":
                var getDsaMethod = typeof(PublicKey).GetMethod("GetDSAPublicKey");
                if (getDsaMethod != null)
                {
                    using (var dsaKey = (DSA)getDsaMethod.Invoke(publicKey, null))
                        return processor(dsaKey, param);
                }

                return processor(publicKey.Key, param);

            case "1.2.840.10045.2.1":
                var getEccMethod = typeof(PublicKey).GetMethod("GetECDsaPublicKey");
                if (getEccMethod != null)
                {
                    using (var eccKey = (ECDsa)getEccMethod.Invoke(publicKey, null))
                        return processor(eccKey, param);
                }

                return processor(publicKey.Key, param);
        }

        // Unrecognised OIDs again reach the processor as null.
        return processor(null, param);
    }

    //  Converts provided CSP RSA key instance to a new instance by extracting its container.
    private static RSACryptoServiceProvider ClonePrivateRSACryptoServiceProvider(this RSACryptoServiceProvider rsa)
    {
        // Copy CSP key to have info in container.
        CspParameters cspParams;

        // This temporary provider exists only to read the default provider type and name. It is
        // disposed before the clone is built.
        using (var rsaTemp = new RSACryptoServiceProvider())
        {
            var cspInfo = rsaTemp.CspKeyContainerInfo;
            // The parameters point at the source key's container name and key number with
            // UseExistingKey. The new provider therefore opens the same stored key instead of
            // generating one, and opening throws if no such container exists.
            cspParams = new CspParameters(cspInfo.ProviderType, cspInfo.ProviderName, rsa.CspKeyContainerInfo.KeyContainerName)
            {
                KeyNumber = (int)rsa.CspKeyContainerInfo.KeyNumber,
                Flags = CspProviderFlags.UseExistingKey,
            };
        }

        // The caller owns the returned provider; both callers dispose it through a using block.
        return new RSACryptoServiceProvider(cspParams);
    }

    private sealed class SignatureCreator
    {
        public string PaddingName;

        /// <summary>
        /// The tuple carries the hash bytes, S as a hash name or OID, and V as a padding hint.
        /// RSACryptoServiceProvider is itself an RSA, so it must be tested before the general RSA
        /// branch to reach the CSP-specific path.
        /// </summary>
        internal byte[] SignHash(AsymmetricAlgorithm asymmetricAlgorithm, (byte[] Hash, string S, object V) tuple)
        {
            var csp = asymmetricAlgorithm as RSACryptoServiceProvider;
            if (csp != null)
            {
                // For this one OID the CSP signs directly with the mapped name. Any other hash
                // goes through a provider reopened on the same container, and if the map has no
                // entry, the raw S is passed instead.
                if (tuple.S == "1.3.14.3.2.26")
                    return csp.SignHash(tuple.Hash, HashAlgorithms.OidMap.GetValueByName(tuple.S));
                else
                    using (var ext = ClonePrivateRSACryptoServiceProvider(csp))
                        return ext.SignHash(tuple.Hash, HashAlgorithms.OidMap.GetValueByName(tuple.S) ?? tuple.S);
            }

            var rsa = asymmetricAlgorithm as RSA;
            if (rsa != null)
            {
                var rsaTuple = tuple.V as RSASignaturePadding;
                // A V that is an RSASignaturePadding is used as is. Otherwise a V whose text is
                // "PSS" selects PSS, and anything else selects PKCS#1: V = "PSS" gives Pss, and V
                // = null gives Pkcs1.
                return rsa.SignHash(tuple.Hash, new HashAlgorithmName(tuple.S), rsaTuple ?? (tuple.V?.ToString() == "PSS" ? RSASignaturePadding.Pss : RSASignaturePadding.Pkcs1));
            }

            var dsa = asymmetricAlgorithm as DSA;
            // DSA and ECDsa ignore S and V and sign the given hash bytes directly.
            if (dsa != null)
                return dsa.CreateSignature(tuple.Hash);

            var ecc = asymmetricAlgorithm as ECDsa;
            if (ecc != null)
                return ecc.SignHash(tuple.Hash);

            // Reached for a null key, for example when WithPrivateKey found no matching OID, or
            // for any other key type.
            return null;
        }
    }

    private sealed class SignatureVerifier
    {
        public string PaddingName;

        /// <summary>
        /// Follows the same branch order and padding choice as SignHash, adding the signature to
        /// check. It returns false rather than null for a null or unsupported key.
        /// </summary>
        internal bool VerifyHash(AsymmetricAlgorithm asymmetricAlgorithm, (byte[] Hash, byte[] Signature, string S, object V) tuple)
        {
            var csp = asymmetricAlgorithm as RSACryptoServiceProvider;
            if (csp != null)
            {
                if (tuple.S == "1.3.14.3.2.26")
                    return csp.VerifyHash(tuple.Hash, HashAlgorithms.OidMap.GetValueByName(tuple.S), tuple.Signature);
                else
                    using (var ext = ClonePrivateRSACryptoServiceProvider(csp))
                        return ext.VerifyHash(tuple.Hash, HashAlgorithms.OidMap.GetValueByName(tuple.S) ?? tuple.S, tuple.Signature);
            }

            var rsa = asymmetricAlgorithm as RSA;
            if (rsa != null)
            {
                var rsaTuple = tuple.V as RSASignaturePadding;
                return rsa.VerifyHash(tuple.Hash, tuple.Signature, new HashAlgorithmName(tuple.S), rsaTuple ?? (tuple.V?.ToString() == "PSS" ? RSASignaturePadding.Pss : RSASignaturePadding.Pkcs1));
            }

            var dsa = asymmetricAlgorithm as DSA;
            if (dsa != null)
                return dsa.VerifySignature(tuple.Hash, tuple.Signature);

            var ecc = asymmetricAlgorithm as ECDsa;
            if (ecc != null)
                return ecc.VerifyHash(tuple.Hash, tuple.Signature);

            return false;
        }
    }
}
