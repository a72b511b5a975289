using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using GemBox.Document;

internal static class CertificateKeyExtensions
{
    /// <summary>
    /// Holds the sign and verify callbacks; the static delegate fields let one delegate instance be
    /// created once and then reused.
    /// </summary>
    [Serializable]
    private sealed class SignatureInvoker
    {
        public static readonly SignatureInvoker Instance = new();

        public static Func<AsymmetricAlgorithm, ValueTuple<byte[], string, object>, byte[]> SignFunc;

        public static Func<AsymmetricAlgorithm, ValueTuple<byte[], byte[], string, object>, bool> VerifyFunc;

        /// <summary>
        /// The request holds the hash, the hash algorithm name and an RSA padding option. The name
        /// and padding are used only for RSA, because DSA and ECDsa sign the raw hash.
        /// </summary>
        internal byte[] Sign(AsymmetricAlgorithm algorithm, ValueTuple<byte[], string, object> request)
        {
            switch (algorithm)
            {
                case RSA rsa:
                {
                    // The padding may be an RSASignaturePadding or a value whose text matches one
                    // resource string, which selects PSS; anything else, null included, selects
                    // PKCS#1.
                    return rsa.SignHash(request.Item1, new HashAlgorithmName(request.Item2), request.Item3 as RSASignaturePadding ?? ((request.Item3?.ToString() == ResourceStrings.GetString(-1865305558)) ? RSASignaturePadding.Pss : RSASignaturePadding.Pkcs1));
                }
                case DSA dsa:
                {
                    return dsa.CreateSignature(request.Item1);
                }
                case ECDsa ecdsa:
                {
                    return ecdsa.SignHash(request.Item1);
                }
                default:
                {
                    // An algorithm this method cannot handle, or a null one, yields null rather
                    // than an exception.
                    return null;
                }
            }
        }

        /// <summary>
        /// The request holds the hash, the signature, the hash algorithm name and the padding;
        /// padding is resolved the same way as in Sign.
        /// </summary>
        internal bool Verify(AsymmetricAlgorithm algorithm, ValueTuple<byte[], byte[], string, object> request)
        {
            switch (algorithm)
            {
                case RSA rsa:
                {
                    return rsa.VerifyHash(request.Item1, request.Item2, new HashAlgorithmName(request.Item3), request.Item4 as RSASignaturePadding ?? ((request.Item4?.ToString() == ResourceStrings.GetString(-1865305558)) ? RSASignaturePadding.Pss : RSASignaturePadding.Pkcs1));
                }
                case DSA dsa:
                {
                    return dsa.VerifySignature(request.Item1, request.Item2);
                }
                case ECDsa ecdsa:
                {
                    return ecdsa.VerifyHash(request.Item1, request.Item2);
                }
                default:
                {
                    // An algorithm this method cannot handle, or a null one, counts as a failed
                    // verification.
                    return false;
                }
            }
        }
    }

    private static readonly Func<X509Certificate2, DSA> dsaPrivateKeyGetter;

    private static readonly Func<X509Certificate2, DSA> dsaPublicKeyGetter;

    static CertificateKeyExtensions()
    {
        BindExtensionMethods<DSA>(ResourceStrings.GetString(-1865309318), ResourceStrings.GetString(-1865309267), ResourceStrings.GetString(-1865309306), out dsaPrivateKeyGetter, out dsaPublicKeyGetter);
    }

    /// <summary>
    /// Looks up a type by name in the assembly that defines ECDsa and binds its static key getters
    /// that take an X509Certificate2, so DSA keys can be read where that type exists without a
    /// compile-time reference.
    /// </summary>
    private static void BindExtensionMethods<TAsymmetricAlgorithm>(string typeName, string privateKeyMethodName, string publicKeyMethodName, out Func<X509Certificate2, TAsymmetricAlgorithm> privateKeyGetter, out Func<X509Certificate2, TAsymmetricAlgorithm> publicKeyGetter) where TAsymmetricAlgorithm : AsymmetricAlgorithm
    {
        // Both outputs start null so callers can tell an unbound getter from a bound one and fall
        // back to another key source.
        privateKeyGetter = null;
        publicKeyGetter = null;
        var type = typeof(ECDsa).Assembly.GetType(typeName);
        if (type != null)
        {
            var parameterTypes = new Type[1] { typeof(X509Certificate2) };
            MethodInfo method = type.GetMethod(privateKeyMethodName, parameterTypes);
            // The method is bound only when it is static and returns exactly the requested
            // algorithm type, because Delegate.CreateDelegate would fail on any other signature.
            if ((object)method != null && method.IsStatic && method.ReturnType == typeof(TAsymmetricAlgorithm))
            {
                privateKeyGetter = (Func<X509Certificate2, TAsymmetricAlgorithm>)Delegate.CreateDelegate(typeof(Func<X509Certificate2, TAsymmetricAlgorithm>), method);
            }

            method = type.GetMethod(publicKeyMethodName, parameterTypes);
            if ((object)method != null && method.IsStatic && method.ReturnType == typeof(TAsymmetricAlgorithm))
            {
                publicKeyGetter = (Func<X509Certificate2, TAsymmetricAlgorithm>)Delegate.CreateDelegate(typeof(Func<X509Certificate2, TAsymmetricAlgorithm>), method);
            }
        }
    }

    /// <summary>
    /// Picks the private key by the public key algorithm OID and hands it to the action, disposing
    /// keys this method created once the action returns. An unknown OID passes null, so the action
    /// must handle a null algorithm.
    /// </summary>
    public static TResult WithPrivateKey<TParam, TResult>(this X509Certificate2 certificate, TParam state, Func<AsymmetricAlgorithm, TParam, TResult> action)
    {
        string oid = certificate.PublicKey.Oid.Value;
        if (oid == ResourceStrings.GetString(-1865305232))
        {
            using RSA rsa = certificate.GetRSAPrivateKey();
            return action(rsa, state);
        }

        if (oid == ResourceStrings.GetString(-1865305253))
        {
            if (dsaPrivateKeyGetter != null)
            {
                using DSA dsa = dsaPrivateKeyGetter(certificate);
                return action(dsa, state);
            }

            // Fallback when no DSA getter was bound; this key comes from the certificate and is
            // not disposed here.
            return action(certificate.PrivateKey, state);
        }

        if (oid == ResourceStrings.GetString(-1865305159))
        {
            using ECDsa ecdsa = certificate.GetECDsaPrivateKey();
            return action(ecdsa, state);
        }

        return action(null, state);
    }

    /// <summary>
    /// Same OID dispatch as WithPrivateKey but for the public key; an unknown OID again gives the
    /// action null.
    /// </summary>
    public static TResult WithPublicKey<TParam, TResult>(this X509Certificate2 certificate, TParam state, Func<AsymmetricAlgorithm, TParam, TResult> action)
    {
        string oid = certificate.PublicKey.Oid.Value;
        if (oid == ResourceStrings.GetString(-1865305232))
        {
            using RSA rsa = certificate.GetRSAPublicKey();
            return action(rsa, state);
        }

        if (oid == ResourceStrings.GetString(-1865305253))
        {
            if (dsaPublicKeyGetter != null)
            {
                using DSA dsa = dsaPublicKeyGetter(certificate);
                return action(dsa, state);
            }

            // Fallback when no DSA getter was bound; this key is not disposed here.
            return action(certificate.PublicKey.Key, state);
        }

        if (oid == ResourceStrings.GetString(-1865305159))
        {
            using ECDsa ecdsa = certificate.GetECDsaPublicKey();
            return action(ecdsa, state);
        }

        return action(null, state);
    }

    /// <summary>
    /// Gets a typed key from a bare PublicKey by calling a method found by name through reflection,
    /// because that method may not be present on every runtime. When it is missing, PublicKey.Key
    /// is used and is not disposed.
    /// </summary>
    public static TResult WithPublicKey<TParam, TResult>(this PublicKey publicKey, TParam state, Func<AsymmetricAlgorithm, TParam, TResult> action)
    {
        string oid = publicKey.Oid.Value;
        if (oid == ResourceStrings.GetString(-1865305232))
        {
            MethodInfo method = typeof(PublicKey).GetMethod(ResourceStrings.GetString(-1865309200));
            if ((object)method != null)
            {
                using RSA rsa = (RSA)method.Invoke(publicKey, null);
                return action(rsa, state);
            }

            return action(publicKey.Key, state);
        }

        if (oid == ResourceStrings.GetString(-1865305253))
        {
            MethodInfo method = typeof(PublicKey).GetMethod(ResourceStrings.GetString(-1865309306));
            if ((object)method != null)
            {
                using DSA dsa = (DSA)method.Invoke(publicKey, null);
                return action(dsa, state);
            }

            return action(publicKey.Key, state);
        }

        if (oid == ResourceStrings.GetString(-1865305159))
        {
            MethodInfo method = typeof(PublicKey).GetMethod(ResourceStrings.GetString(-1865309206));
            if ((object)method != null)
            {
                using ECDsa ecdsa = (ECDsa)method.Invoke(publicKey, null);
                return action(ecdsa, state);
            }

            return action(publicKey.Key, state);
        }

        return action(null, state);
    }
}
