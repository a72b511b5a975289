/*
 * Builds and reads the X.509 AlgorithmIdentifier for a signature. The key algorithm comes from the
 * certificate's public key info when the key pair has one, and otherwise from the key parameter
 * type. SignatureNames turns that algorithm and the hash OID into a signature OID, and the string
 * overload of CreateAlgorithmIdentifier then attaches the matching parameters. GetSignatureName
 * works the other way, from an identifier back to a signature name.
 */
using System;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.X509;

internal static class AlgorithmIdentifiers
{
	public static AlgorithmIdentifier CreateAlgorithmIdentifier(Pkcs12KeyPair keyPair, AsymmetricKeyParameter key, string hashAlgorithm, object parameters)
	{
		X509Certificate certificate = keyPair.KeyPair.Value;
		string keyAlgorithm;
		if (certificate == null)
			keyAlgorithm = null;
		else
			keyAlgorithm = GetAlgorithm(certificate.CertificateStructure.SubjectPublicKeyInfo).Algorithm.Id;

		// This branch runs only when there is no certificate. An unrecognized key type leaves null
		// here, and the string overload then returns null as well.
		if (keyAlgorithm == null)
			keyAlgorithm = GetKeyAlgorithm(key);

		string signatureOid = SignatureNames.GetSignatureOid(keyAlgorithm, HashAlgorithms.OidMap.GetValueByName(hashAlgorithm), parameters);
		return CreateAlgorithmIdentifier(keyAlgorithm, hashAlgorithm, signatureOid);
	}

	private static string GetKeyAlgorithm(AsymmetricKeyParameter key)
	{
		if (key is RsaKeyParameters)
			return StringPool.GetString(-1530273755);
		if (key is DsaPublicKeyParameters)
			return StringPool.GetString(-1530273726);
		if (key is ECPublicKeyParameters)
			return StringPool.GetString(-1530273668);
		return null;
	}

	public static AlgorithmIdentifier CreateAlgorithmIdentifier(string keyAlgorithm, string hashAlgorithm, string signatureOid)
	{
		// The values GetKeyAlgorithm returns for DSA and EC keys get the OID with no parameters
		// field. RSA signatures get either PSS parameters or an explicit DER NULL.
		if (keyAlgorithm == StringPool.GetString(-1530273726) || keyAlgorithm == StringPool.GetString(-1530273668))
			return new AlgorithmIdentifier(new DerObjectIdentifier(signatureOid));

		if (keyAlgorithm == StringPool.GetString(-1530273755))
		{
			if (signatureOid == StringPool.GetString(-1530271544))
				return new AlgorithmIdentifier(new DerObjectIdentifier(signatureOid), CreatePssParameters(HashAlgorithms.OidMap.GetValueByName(hashAlgorithm), HashAlgorithms.GetHashSize(hashAlgorithm)));
			return new AlgorithmIdentifier(new DerObjectIdentifier(signatureOid), DerNull.Instance);
		}

		return null;
	}

	private static RsassaPssParameters CreatePssParameters(string hashOid, int saltLength)
	{
		AlgorithmIdentifier hashIdentifier = new AlgorithmIdentifier(new DerObjectIdentifier(hashOid), DerNull.Instance);
		// The same hash is used for the digest and for MGF1, the salt length comes from
		// HashAlgorithms.GetHashSize, and the trailer field is 1.
		return new RsassaPssParameters(hashIdentifier, new AlgorithmIdentifier(PkcsObjectIdentifiers.IdMgf1, hashIdentifier), new DerInteger(saltLength), new DerInteger(1));
	}

	public static string GetSignatureName(AlgorithmIdentifier identifier)
	{
		// With this OID the hash is carried inside the parameters, so the name is the hash name
		// taken from them plus a fixed suffix. The cast assumes the parameters are RSASSA-PSS.
		if (identifier.Algorithm.Id == StringPool.GetString(-1530271544))
			return HashAlgorithms.OidMap.GetNameByValue(((RsassaPssParameters)identifier.Parameters).HashAlgorithm.Algorithm.Id) + StringPool.GetString(-1530271508);

		string name = SignatureNames.OidNames.GetName(identifier.Algorithm.Id);
		if (name.EndsWith(StringPool.GetString(-1530271495), StringComparison.Ordinal))
			name = name.Substring(0, name.LastIndexOf(StringPool.GetString(-1530271479), StringComparison.Ordinal)) + StringPool.GetString(-1530271460);
		return name;
	}

	public static AlgorithmIdentifier GetAlgorithm(this SubjectPublicKeyInfo publicKeyInfo)
	{
		return publicKeyInfo.Algorithm;
	}

	public static Asn1Sequence ToSequence(this Asn1TaggedObject taggedObject)
	{
		return (Asn1Sequence)taggedObject.GetBaseObject().ToAsn1Object();
	}
}
