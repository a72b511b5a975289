/*
 * Runs a caller's function against the asymmetric key of an X.509 certificate or a PublicKey. It
 * picks RSA, DSA or ECDsa by comparing the key's OID value with labels from StringTable, and
 * passes null when none of them matches. The static constructor first looks up DSA key accessors
 * by reflection in the assembly that defines ECDsa. WithPrivateKey and WithPublicKey use those
 * accessors when they exist and fall back to older key properties when they don't. Keys opened in
 * a using block are disposed as soon as the function returns. SignatureHelpers supplies sign and
 * verify routines shaped to be passed as that function.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System;

internal static class CertificateKeyExtensions
{
    /// <summary>
    /// Set once by the static constructor. The field is null when the reflected method is absent or
    /// does not match, which sends the DSA branches to their fallback.
    /// </summary>
    private static readonly System.Func<X509Certificate2, DSA> getDsaPrivateKey;
    private static readonly System.Func<X509Certificate2, DSA> getDsaPublicKey;

    static CertificateKeyExtensions()
    {
        // Runs before any static member is used, so the DSA branches always see these fields
        // already resolved, possibly to null.
        LoadKeyAccessors(StringTable.GetLabel(-535780068), StringTable.GetLabel(-535780023), StringTable.GetLabel(-535779984), out getDsaPrivateKey, out getDsaPublicKey);
    }

    /// <summary>
    /// Wraps a static method that takes one X509Certificate2 as a typed delegate. Both outs start
    /// null, and each is set only when its method exists, is static and returns exactly
    /// TAsymmetricAlgorithm. A method returning a subclass or a base type is rejected.
    /// </summary>
    static void LoadKeyAccessors<TAsymmetricAlgorithm>(
        string typeName,
        string privateKeyMethodName,
        string publicKeyMethodName,
        out System.Func<X509Certificate2, TAsymmetricAlgorithm> privateKeyAccessor,
        out System.Func<X509Certificate2, TAsymmetricAlgorithm> publicKeyAccessor)
        where TAsymmetricAlgorithm : AsymmetricAlgorithm
    {
        privateKeyAccessor = null;
        publicKeyAccessor = null;

        // Assembly.GetType returns null for an unknown name, which leaves both accessors null.
        System.Type extensionsType = typeof(ECDsa).Assembly.GetType(typeName);

        if (extensionsType != null)
        {
            System.Type[] parameterTypes = new System.Type[] { typeof(X509Certificate2) };

            System.Reflection.MethodInfo method = extensionsType.GetMethod(privateKeyMethodName, parameterTypes);

            if (method != null && method.IsStatic && method.ReturnType == typeof(TAsymmetricAlgorithm))
            {
                privateKeyAccessor = (System.Func<X509Certificate2, TAsymmetricAlgorithm>)System.Delegate.CreateDelegate(
                    typeof(System.Func<X509Certificate2, TAsymmetricAlgorithm>), method);
            }

            method = extensionsType.GetMethod(publicKeyMethodName, parameterTypes);

            if (method != null && method.IsStatic && method.ReturnType == typeof(TAsymmetricAlgorithm))
            {
                publicKeyAccessor = (System.Func<X509Certificate2, TAsymmetricAlgorithm>)System.Delegate.CreateDelegate(
                    typeof(System.Func<X509Certificate2, TAsymmetricAlgorithm>), method);
            }
        }
    }

    /// <summary>
    /// Returns whatever action returns, handing it the certificate's private key for the matched
    /// algorithm. Each GetXPrivateKey result is disposed after action returns, so action must
    /// finish using the key before it returns. When the certificate has no such key, action
    /// receives null, because a using on null does not throw.
    /// </summary>
    public static TResult WithPrivateKey<TParam, TResult>(
        this X509Certificate2 certificate,
        TParam argument,
        System.Func<AsymmetricAlgorithm, TParam, TResult> action)
    {
        string oid = certificate.PublicKey.Oid.Value;

        if (oid == StringTable.GetLabel(-535784074))
        {
            using (RSA rsa = certificate.GetRSAPrivateKey())
            {
                return action(rsa, argument);
            }
        }

        if (oid == StringTable.GetLabel(-535784303))
        {
            if (getDsaPrivateKey != null)
            {
                using (DSA dsa = getDsaPrivateKey(certificate))
                {
                    return action(dsa, argument);
                }
            }
            else
            {
                // Without the reflected accessor, the PrivateKey property is passed as is, with no
                // using block around it.
                return action(certificate.PrivateKey, argument);
            }
        }

        if (oid == StringTable.GetLabel(-535784269))
        {
            using (ECDsa ecdsa = certificate.GetECDsaPrivateKey())
            {
                return action(ecdsa, argument);
            }
        }

        // An OID matching none of the labels still calls action, with a null key.
        return action(null, argument);
    }

    /// <summary>
    /// Mirrors WithPrivateKey with public keys: the same OID labels, the same disposal, and
    /// PublicKey.Key as the DSA fallback.
    /// </summary>
    public static TResult WithPublicKey<TParam, TResult>(
        this X509Certificate2 certificate,
        TParam argument,
        System.Func<AsymmetricAlgorithm, TParam, TResult> action)
    {
        string oid = certificate.PublicKey.Oid.Value;

        if (oid == StringTable.GetLabel(-535784074))
        {
            using (RSA rsa = certificate.GetRSAPublicKey())
            {
                return action(rsa, argument);
            }
        }

        if (oid == StringTable.GetLabel(-535784303))
        {
            if (getDsaPublicKey != null)
            {
                using (DSA dsa = getDsaPublicKey(certificate))
                {
                    return action(dsa, argument);
                }
            }
            else
            {
                return action(certificate.PublicKey.Key, argument);
            }
        }

        if (oid == StringTable.GetLabel(-535784269))
        {
            using (ECDsa ecdsa = certificate.GetECDsaPublicKey())
            {
                return action(ecdsa, argument);
            }
        }

        return action(null, argument);
    }

    /// <summary>
    /// Does the same dispatch for a bare PublicKey. Each key getter is found by name on PublicKey
    /// through reflection on every call and invoked with no arguments. When the lookup fails,
    /// PublicKey.Key is passed without a using block.
    /// </summary>
    public static TResult WithPublicKeyInfo<TParam, TResult>(
        this PublicKey publicKey,
        TParam argument,
        System.Func<AsymmetricAlgorithm, TParam, TResult> action)
    {
        string oid = publicKey.Oid.Value;

        if (oid == StringTable.GetLabel(-535784074))
        {
            System.Reflection.MethodInfo rsaMethod = typeof(PublicKey).GetMethod(StringTable.GetLabel(-535779994));

            if (rsaMethod != null)
            {
                using (RSA rsa = (RSA)rsaMethod.Invoke(publicKey, null))
                {
                    return action(rsa, argument);
                }
            }
            else
            {
                return action(publicKey.Key, argument);
            }
        }

        if (oid == StringTable.GetLabel(-535784303))
        {
            // This is the same label the static constructor uses as the public-key DSA method
            // name.
            System.Reflection.MethodInfo dsaMethod = typeof(PublicKey).GetMethod(StringTable.GetLabel(-535779984));

            if (dsaMethod != null)
            {
                using (AsymmetricAlgorithm dsa = (AsymmetricAlgorithm)dsaMethod.Invoke(publicKey, null))
                {
                    return action(dsa, argument);
                }
            }
            else
            {
                return action(publicKey.Key, argument);
            }
        }

        if (oid == StringTable.GetLabel(-535784269))
        {
            System.Reflection.MethodInfo ecdsaMethod = typeof(PublicKey).GetMethod(StringTable.GetLabel(-535780212));

            if (ecdsaMethod != null)
            {
                using (AsymmetricAlgorithm ecdsa = (AsymmetricAlgorithm)ecdsaMethod.Invoke(publicKey, null))
                {
                    return action(ecdsa, argument);
                }
            }
            else
            {
                return action(publicKey.Key, argument);
            }
        }

        return action(null, argument);
    }

    /// <summary>
    /// Sign and Verify take the algorithm first and a tuple second, which matches the With methods'
    /// action shape, so the tuple travels through as the argument.
    /// </summary>
    [Serializable]
    sealed class SignatureHelpers
    {
        internal byte[] Sign(AsymmetricAlgorithm algorithm, System.ValueTuple<byte[], string, object> request)
        {
            switch (algorithm)
            {
                case RSA rsa:
                    // Item1 is the hash and Item2 the hash algorithm name. The padding is Item3
                    // when it already is an RSASignaturePadding. Otherwise PSS is chosen only when
                    // Item3's text equals one label, and anything else, null included, gives
                    // PKCS#1.
                    return rsa.SignHash(request.Item1, new HashAlgorithmName(request.Item2), request.Item3 as RSASignaturePadding ?? (request.Item3?.ToString() == StringTable.GetLabel(-535784416) ? RSASignaturePadding.Pss : RSASignaturePadding.Pkcs1));

                case DSA dsa:
                    // DSA and ECDsa ignore the hash name and padding.
                    return dsa.CreateSignature(request.Item1);

                case ECDsa ecdsa:
                    return ecdsa.SignHash(request.Item1);

                default:
                    // Also reached for a null algorithm, because type patterns never match null.
                    return null;
            }
        }

        /// <summary>
        /// Item1 is the hash, Item2 the signature, Item3 the hash name and Item4 the padding, which
        /// is chosen as in Sign. Unmatched or null algorithms return false.
        /// </summary>
        internal bool Verify(AsymmetricAlgorithm algorithm, System.ValueTuple<byte[], byte[], string, object> request)
        {
            switch (algorithm)
            {
                case RSA rsa:
                    return rsa.VerifyHash(request.Item1, request.Item2, new HashAlgorithmName(request.Item3), request.Item4 as RSASignaturePadding ?? (request.Item4?.ToString() == StringTable.GetLabel(-535784416) ? RSASignaturePadding.Pss : RSASignaturePadding.Pkcs1));

                case DSA dsa:
                    return dsa.VerifySignature(request.Item1, request.Item2);

                case ECDsa ecdsa:
                    return ecdsa.VerifyHash(request.Item1, request.Item2);

                default:
                    return false;
            }
        }

        public static readonly SignatureHelpers Instance = new SignatureHelpers();

        public static System.Func<AsymmetricAlgorithm, System.ValueTuple<byte[], string, object>, byte[]> SignFunction;

        public static System.Func<AsymmetricAlgorithm, System.ValueTuple<byte[], byte[], string, object>, bool> VerifyFunction;
    }
}
