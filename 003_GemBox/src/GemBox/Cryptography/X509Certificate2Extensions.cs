/*
 * Runs a caller-supplied function against the asymmetric key of a certificate or public key,
 * picking RSA, DSA or ECDsa from the key algorithm OID. Each Execute method obtains the matching
 * key object and passes it, along with the parameter, to the function. The key is disposed when
 * the function returns, so the function must finish all use of it before then. For any other
 * algorithm the function receives null.
 */
using System;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace GemBox.Cryptography {

	static class X509Certificate2Extensions {

		/// <summary>
		/// Looks up typeName in the assembly that defines ECDsa and binds the two named static
		/// methods when each takes one X509Certificate2 and returns exactly TAsymmetricAlgorithm;
		/// each out delegate stays null if the type or that method is missing or mismatched.
		/// </summary>
		static void GetPrivateAndPublicKeyMethods<TAsymmetricAlgorithm>(string typeName, string getPrivateKeyName, string getPublicKeyName, out Func<X509Certificate2, TAsymmetricAlgorithm> getPrivateKey, out Func<X509Certificate2, TAsymmetricAlgorithm> getPublicKey) where TAsymmetricAlgorithm : AsymmetricAlgorithm {
			getPrivateKey = null;
			getPublicKey = null;
			if (typeof(ECDsa).Assembly.GetType(typeName) is Type extensionsType) {
				Type[] parameterTypes = new[] { typeof(X509Certificate2) };

				MethodInfo methodInfo = extensionsType.GetMethod(getPrivateKeyName, parameterTypes);
				if ((methodInfo != null) && methodInfo.IsStatic && (methodInfo.ReturnType == typeof(TAsymmetricAlgorithm)))
					getPrivateKey = (Func<X509Certificate2, TAsymmetricAlgorithm>)Delegate.CreateDelegate(typeof(Func<X509Certificate2, TAsymmetricAlgorithm>), methodInfo);

				methodInfo = extensionsType.GetMethod(getPublicKeyName, parameterTypes);
				if ((methodInfo != null) && methodInfo.IsStatic && (methodInfo.ReturnType == typeof(TAsymmetricAlgorithm)))
					getPublicKey = (Func<X509Certificate2, TAsymmetricAlgorithm>)Delegate.CreateDelegate(typeof(Func<X509Certificate2, TAsymmetricAlgorithm>), methodInfo);
			}
		}

		public static TResult ExecuteOnPrivateKey<TParam, TResult>(this X509Certificate2 certificate, TParam parameter, Func<AsymmetricAlgorithm, TParam, TResult> func) {
			switch (certificate.PublicKey.Oid.Value) {
				case AsymmetricAlgorithmOids.RSA:
					// GetRSAPrivateKey returns null when the certificate has no RSA private key,
					// so func may receive null here as well.
					using (RSA rsa = certificate.GetRSAPrivateKey())
						return func(rsa, parameter);

				case AsymmetricAlgorithmOids.DSA:
					using (DSA dsa = certificate.GetDSAPrivateKey())
						return func(dsa, parameter);

				case AsymmetricAlgorithmOids.ECDsa:
					using (ECDsa ecDsa = certificate.GetECDsaPrivateKey())
						return func(ecDsa, parameter);

				default:
					return func(null, parameter);
			}
		}

		public static TResult ExecuteOnPublicKey<TParam, TResult>(this X509Certificate2 certificate, TParam parameter, Func<AsymmetricAlgorithm, TParam, TResult> func) {
			switch (certificate.PublicKey.Oid.Value) {
				case AsymmetricAlgorithmOids.RSA:
					using (RSA rsa = certificate.GetRSAPublicKey())
						return func(rsa, parameter);

				case AsymmetricAlgorithmOids.DSA:
					using (DSA dsa = certificate.GetDSAPublicKey())
						return func(dsa, parameter);

				case AsymmetricAlgorithmOids.ECDsa:
					using (ECDsa ecDsa = certificate.GetECDsaPublicKey())
						return func(ecDsa, parameter);

				default:
					// The result of func is returned unchanged, and there is no key to dispose.
					return func(null, parameter);
			}
		}

		/// <summary>
		/// Uses the same dispatch as the certificate overload but reads only the public key, so no
		/// certificate is needed.
		/// </summary>
		public static TResult ExecuteOnPublicKey<TParam, TResult>(this PublicKey publicKey, TParam parameter, Func<AsymmetricAlgorithm, TParam, TResult> func) {
			switch (publicKey.Oid.Value) {
				case AsymmetricAlgorithmOids.RSA:
					using (RSA rsa = publicKey.GetRSAPublicKey())
						return func(rsa, parameter);

				case AsymmetricAlgorithmOids.DSA:
					using (DSA dsa = publicKey.GetDSAPublicKey())
						return func(dsa, parameter);

				case AsymmetricAlgorithmOids.ECDsa:
					using (ECDsa ecDsa = publicKey.GetECDsaPublicKey())
						return func(ecDsa, parameter);

				default:
					return func(null, parameter);
			}
		}
	}
}
