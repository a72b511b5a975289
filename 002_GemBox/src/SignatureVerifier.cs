/*
 * Verifies signatures with a key held on a PKCS#11 token, choosing the mechanism from the key type
 * returned by avly(). RSA, ECDSA and DSA keys are supported; any other type throws
 * NotSupportedException. Each check creates a mechanism through the session's factories, calls the
 * session's Verify with the key handle from aqkx(), and returns the reported validity. Mechanisms
 * and PSS parameters are disposed after use.
 */
using System.Security.Cryptography;
using Net.Pkcs11Interop.Common;
using Net.Pkcs11Interop.HighLevelAPI;
using Net.Pkcs11Interop.HighLevelAPI.MechanismParams;
using Net.Pkcs11Interop.LowLevelAPI81;

internal sealed class SignatureVerifier : SigningKeyBase
{
	internal SignatureVerifier(IObjectHandle handle, Token token) : base(handle, token) { }

	internal bool Verify2(byte[] data, byte[] signature, string hashAlgorithm, object padding)
	{
		switch (avly())
		{
			case CKK.CKK_RSA:
				return VerifyRsa(data, signature, hashAlgorithm, padding);
			case CKK.CKK_ECDSA:
				return VerifyEcdsa(data, signature);
			case CKK.CKK_DSA:
				return VerifyDsa(data, signature);
			default:
				throw new System.NotSupportedException(string.Format(null, ResourceStrings.ResolveString(1898326365), avly()));
		}
	}

	private bool VerifyRsa(byte[] data, byte[] signature, string hashAlgorithm, object padding)
	{
		Guard.ThrowIfNull(hashAlgorithm, ResourceStrings.ResolveString(1898326388));
		// avmc checks the data length against the hash algorithm before any padding is looked at.
		SigningKeyBase.avmc(data.Length, hashAlgorithm);

		string paddingName = padding != null ? padding.ToString() : null;

		// A null padding, or the first named padding, hashes the data locally with avmd and lets
		// CKM_RSA_PKCS check that hash.
		if (paddingName == null || paddingName == ResourceStrings.ResolveString(1898326368))
		{
			byte[] hash = SigningKeyBase.avmd(data, hashAlgorithm);

			using (IMechanism mechanism = aqky().Session().Factories.MechanismFactory.Create(CKM.CKM_RSA_PKCS))
			{
				aqky().Session().Verify(mechanism, aqkx(), hash, signature, out bool isValid);
				return isValid;
			}
		}

		// The PSS branch passes the raw data, not a local hash, together with PSS parameters built
		// for the same hash algorithm.
		if (paddingName == ResourceStrings.ResolveString(1898331554))
		{
			using (ICkRsaPkcsPssParams rsaPkcsPssParams = PkcsExtensions.CreateRsaPssParams(aqky().Session().Factories.MechanismParamsFactory, hashAlgorithm))
			using (IMechanism mechanism = aqky().Session().Factories.MechanismFactory.Create(CKM.CKM_RSA_PKCS_PSS, rsaPkcsPssParams))
			{
				aqky().Session().Verify(mechanism, aqkx(), data, signature, out bool isValid);
				return isValid;
			}
		}

		// Any other padding name throws NotSupportedException.
		throw new System.NotSupportedException(string.Format(null, ResourceStrings.ResolveString(1898326420), padding));
	}

	private bool VerifyEcdsa(byte[] data, byte[] signature)
	{
		// ECDSA and DSA pass the data exactly as given and use neither hashAlgorithm nor padding.
		using (IMechanism mechanism = aqky().Session().Factories.MechanismFactory.Create(CKM.CKM_ECDSA))
		{
			aqky().Session().Verify(mechanism, aqkx(), data, signature, out bool isValid);
			return isValid;
		}
	}

	private bool VerifyDsa(byte[] data, byte[] signature)
	{
		using (IMechanism mechanism = aqky().Session().Factories.MechanismFactory.Create(CKM.CKM_DSA))
		{
			aqky().Session().Verify(mechanism, aqkx(), data, signature, out bool isValid);
			return isValid;
		}
	}
}
