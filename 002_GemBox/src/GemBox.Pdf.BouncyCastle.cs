/*
 * Adapts the BouncyCastle library to the CryptoProvider contract. Each protected override first
 * reads a static flag, computed once when the type initializes, and returns a NotAvailable result
 * when the BouncyCastle assembly could not be loaded; otherwise it calls a private static Core
 * method. The Core methods convert between the program's own types (CertificateInfo, Recipient,
 * ParseResult, PageReference, ContentDescriptor and others) and BouncyCastle ASN.1, CMS, TSP, OCSP
 * and X.509 structures. With them the class builds and reads CMS signed data, time-stamp and OCSP
 * requests, signing-certificate attributes, certificates and signature-policy values. Certificates
 * are reached through SignerProvider.Wrap, whose KeyPair pairs a private key parameter with a
 * BouncyCastle certificate, and the nested SignedAttributeGenerator and CertificateStore plug into
 * BouncyCastle's CMS generator while signing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

/// <summary>
/// Instances hold no state of their own; the only field is static, and every operation lives in a
/// static Core method.
/// </summary>
internal sealed class CmsSignatureProvider2 : CryptoProvider
{
	public CmsSignatureProvider2()
	{
	}

	/// <summary>
	/// Evaluated once during type initialization. Any exception other than the filtered
	/// FileNotFoundException escapes the static initializer and surfaces as a
	/// TypeInitializationException on the first use of the class.
	/// </summary>
	private static readonly bool isLibraryAvailable = CheckAvailability();

	private static bool CheckAvailability()
	{
		// The typeof reference sits in a separate method, so resolving the BouncyCastle assembly
		// happens when IsLibraryLoaded is compiled or run and is observed by this try block. The
		// filter only matches a missing file whose name starts with the resolved resource prefix;
		// any other missing file still throws.
		try
		{
			return IsLibraryLoaded();
		}
		catch (FileNotFoundException ex) when (ex.FileName.StartsWith(ResourceStrings.ResolveString(1898328431), StringComparison.Ordinal))
		{
			return false;
		}
	}

	private static bool IsLibraryLoaded()
	{
		// typeof never yields null, so this returns true whenever the type resolves; a failed
		// resolution shows up as an exception instead of a false result.
		return typeof(Org.BouncyCastle.Cms.CmsSignedDataGenerator) != null;
	}

	/// <summary>
	/// Both descriptions come straight from the resource table and do not depend on whether the
	/// library loaded.
	/// </summary>
	[SpecialName]
	public override string Describe() => ResourceStrings.ResolveString(1898328449);

	[SpecialName]
	public override string DescribeCompact() => ResourceStrings.ResolveString(1898328481);

	/// <summary>
	/// Every override below has the same shape. Their bodies name no BouncyCastle type, so they can
	/// run without the library; only the Core method they call needs it, and that method is reached
	/// only after the flag check passes.
	/// </summary>
	protected override Result<ProfileEntry> CreateKeyHandle(ICryptoProvider rawData)
	{
		if (!isLibraryAvailable)
			return new Result<ProfileEntry>(ResultStatus.NotAvailable);

		return CreateKeyHandleCore(rawData);
	}

	protected override Result<CertificateInfo> ImportKey(ICryptoProvider rawData)
	{
		if (!isLibraryAvailable)
			return new Result<CertificateInfo>(ResultStatus.NotAvailable);

		return ImportKeyCore(rawData);
	}

	protected override Result<CertificateInfo[]> ImportKeys(byte[] rawData)
	{
		if (!isLibraryAvailable)
			return new Result<CertificateInfo[]>(ResultStatus.NotAvailable);

		return ImportKeysCore(rawData);
	}

	protected override Result<BinaryPayload> HashData(byte[] rawData)
	{
		if (!isLibraryAvailable)
			return new Result<BinaryPayload>(ResultStatus.NotAvailable);

		return HashDataCore(rawData);
	}

	protected override Result<OcspResponseData2> ParseEnvelope(byte[] rawData)
	{
		if (!isLibraryAvailable)
			return new Result<OcspResponseData2>(ResultStatus.NotAvailable);

		return ParseEnvelopeCore(rawData);
	}

	protected override Result<int> GetKeySize(ICryptoProvider rawData)
	{
		if (!isLibraryAvailable)
			return new Result<int>(ResultStatus.NotAvailable);

		return GetKeySizeCore(rawData);
	}

	protected override Result<byte[]> ExportKey(CertificateInfo certificate, string hashAlgorithmName, bool isV2)
	{
		if (!isLibraryAvailable)
			return new Result<byte[]>(ResultStatus.NotAvailable);

		return ExportKeyCore(certificate, hashAlgorithmName, isV2);
	}

	protected override Result<byte[]> SignStream(SignerInfo2 options, Stream contentStream, bool detachContent)
	{
		if (!isLibraryAvailable)
			return new Result<byte[]>(ResultStatus.NotAvailable);

		return SignStreamCore(options, contentStream, detachContent);
	}

	protected override Result<bool> VerifyStream(byte[] signature, Stream contentStream)
	{
		if (!isLibraryAvailable)
			return new Result<bool>(ResultStatus.NotAvailable);

		return VerifyStreamCore(signature, contentStream);
	}

	protected override Result<byte[]> EncryptForRecipients(byte[] signature, ICollection<Recipient> attributes)
	{
		if (!isLibraryAvailable)
			return new Result<byte[]>(ResultStatus.NotAvailable);

		return EncryptForRecipientsCore(signature, attributes);
	}

	protected override Result<ParseResult> DecodeBlock(byte[] signature, bool withExpensiveProperties, bool readOnlyDetached)
	{
		if (!isLibraryAvailable)
			return new Result<ParseResult>(ResultStatus.NotAvailable);

		return DecodeBlockCore(signature, withExpensiveProperties, readOnlyDetached);
	}

	protected override Result<AlgorithmIdentifier2> ParseRecord(byte[] rawData)
	{
		if (!isLibraryAvailable)
			return new Result<AlgorithmIdentifier2>(ResultStatus.NotAvailable);

		return ParseRecordCore(rawData);
	}

	/// <summary>
	/// CSP-based certificate loading is not offered by this provider at all, so NotSupported is
	/// returned even when the library is present.
	/// </summary>
	protected override Result<X509Certificate2> LoadCertificate(CspParameters cspParameters) => new Result<X509Certificate2>(ResultStatus.NotSupported);

	protected override Result<byte[]> ComputeMac(string hashAlgorithmName, byte[] digest)
	{
		if (!isLibraryAvailable)
			return new Result<byte[]>(ResultStatus.NotAvailable);

		return ComputeMacCore(hashAlgorithmName, digest);
	}

	protected override Result<byte[]> EncryptData(byte[] signature, byte[] order, DsaEncodingKind encoding)
	{
		if (!isLibraryAvailable)
			return new Result<byte[]>(ResultStatus.NotAvailable);

		return EncryptDataCore(signature, order, encoding);
	}

	protected override Result<object> DeserializeValue(byte[] rawData, Type type)
	{
		if (!isLibraryAvailable)
			return new Result<object>(ResultStatus.NotAvailable);

		return DeserializeValueCore(rawData, type);
	}

	protected override Result<byte[]> SerializeValue(object parameter, bool derOctetString)
	{
		if (!isLibraryAvailable)
			return new Result<byte[]>(ResultStatus.NotAvailable);

		return SerializeValueCore(parameter, derOctetString);
	}

	protected override Result<byte[]> CreateSignedMessage(SignerIdentity timestampClient, byte[] data, string hashAlgorithmName, string policyOid, byte[] nonce, bool requestCertificate, X509ExtensionCollection extensions)
	{
		if (!isLibraryAvailable)
			return new Result<byte[]>(ResultStatus.NotAvailable);

		return CreateSignedMessageCore(timestampClient, data, hashAlgorithmName, policyOid, nonce, requestCertificate, extensions);
	}

	protected override Result<byte[]> CreateEnvelope(IDataCipher ocspClient, string url, ICryptoProvider certificate, ICryptoProvider issuerCertificate, string hashAlgorithmName)
	{
		if (!isLibraryAvailable)
			return new Result<byte[]>(ResultStatus.NotAvailable);

		return CreateEnvelopeCore(ocspClient, url, certificate, issuerCertificate, hashAlgorithmName);
	}

	protected override Result<string> GetKeyName(ICryptoProvider certificate, string hashAlgorithmName)
	{
		if (!isLibraryAvailable)
			return new Result<string>(ResultStatus.NotAvailable);

		return GetKeyNameCore(certificate, hashAlgorithmName);
	}

	protected override Result<byte[]> WrapKey(byte[] data, ICryptoProvider certificate, string hashAlgorithmName, object signatureOptions)
	{
		if (!isLibraryAvailable)
			return new Result<byte[]>(ResultStatus.NotAvailable);

		return WrapKeyCore(data, certificate, hashAlgorithmName, signatureOptions);
	}

	protected override Result<bool> VerifyData(byte[] data, byte[] signature, ICryptoProvider certificate, string hashAlgorithmName, object signatureOptions)
	{
		if (!isLibraryAvailable)
			return new Result<bool>(ResultStatus.NotAvailable);

		return VerifyDataCore(data, signature, certificate, hashAlgorithmName, signatureOptions);
	}

	protected override Result<byte[]> IssueCertificate(string subjectDN, object publicKey, ICryptoProvider issuer, DateTimeOffset notBefore, DateTimeOffset notAfter, byte[] serialNumber, X509ExtensionCollection extensions, string hashAlgorithmName, object signatureOptions)
	{
		if (!isLibraryAvailable)
			return new Result<byte[]>(ResultStatus.NotAvailable);

		return IssueCertificateCore(subjectDN, publicKey, issuer, notBefore, notAfter, serialNumber, extensions, hashAlgorithmName, signatureOptions);
	}

	protected override Result<object> UnwrapValue(byte[] algorithmParameters, byte[] publicKeyData)
	{
		if (!isLibraryAvailable)
			return new Result<object>(ResultStatus.NotAvailable);

		return UnwrapValueCore(algorithmParameters, publicKeyData);
	}

	private static Result<ProfileEntry> CreateKeyHandleCore(ICryptoProvider rawData)
	{
		// Wrap gives a pair whose Key is the private key parameter, which may be null, and whose
		// Value is the BouncyCastle certificate.
		KeyValuePair<Org.BouncyCastle.Crypto.AsymmetricKeyParameter, Org.BouncyCastle.X509.X509Certificate> pair = SignerProvider.Wrap(rawData).KeyPair;
		// The ProfileEntry flag records only whether a private key came with the certificate; the
		// certificate half is converted as usual.
		return new Result<ProfileEntry>(new ProfileEntry(pair.Key != null, ToCertificateInfo(pair.Value)));
	}

	/// <summary>
	/// Only the certificate half of the wrapped pair is used here; any private key is ignored.
	/// </summary>
	private static Result<CertificateInfo> ImportKeyCore(ICryptoProvider rawData) => new Result<CertificateInfo>(ToCertificateInfo(SignerProvider.Wrap(rawData).KeyPair.Value));

	private static Result<CertificateInfo[]> ImportKeysCore(byte[] rawData)
	{
		// The parser reads every certificate in the buffer, and the loop below keeps the parser's
		// order in the result array.
		IList<Org.BouncyCastle.X509.X509Certificate> chain = new Org.BouncyCastle.X509.X509CertificateParser().ReadCertificates(rawData);
		CertificateInfo[] result = new CertificateInfo[chain.Count];

		int index = 0;
		foreach (Org.BouncyCastle.X509.X509Certificate certificateItem in chain)
		{
			result[index] = ToCertificateInfo(certificateItem);
			index++;
		}

		return new Result<CertificateInfo[]>(result);
	}

	/// <summary>
	/// The raw bytes are handed unchanged to the wrapper type; any parsing happens in that
	/// constructor, not here.
	/// </summary>
	private static Result<BinaryPayload> HashDataCore(byte[] rawData) => new Result<BinaryPayload>(new fee(rawData));

	/// <summary>
	/// Same pattern as HashDataCore: the response bytes go unchanged into an OcspResponseData.
	/// </summary>
	private static Result<OcspResponseData2> ParseEnvelopeCore(byte[] rawData) => new Result<OcspResponseData2>(new OcspResponseData(rawData));

	/// <summary>
	/// Flattens a BouncyCastle certificate into CertificateInfo, keeping both distinguished names
	/// in DER form and the full encoded certificate so that callers can rebuild it later.
	/// </summary>
	private static CertificateInfo ToCertificateInfo(Org.BouncyCastle.X509.X509Certificate certificateStructure)
	{
		// The OID comes from the SubjectPublicKeyInfo as processed by AlgorithmHelper.mdj, not
		// from the certificate's signature algorithm.
		string algorithmOid = AlgorithmHelper.mdj(certificateStructure.CertificateStructure.SubjectPublicKeyInfo).Algorithm.Id;
		Org.BouncyCastle.Asn1.X509.X509Extensions x509ExtensionStructure = certificateStructure.CertificateStructure.TbsCertificate.Extensions;
		var publicKeyExtensions = new List<X509Extension2>();

		// Extensions is null for a certificate without an extensions block, which leaves the
		// extension array empty instead of failing.
		if (x509ExtensionStructure != null)
		{
			foreach (Org.BouncyCastle.Asn1.DerObjectIdentifier oid in x509ExtensionStructure.ExtensionOids)
			{
				Org.BouncyCastle.Asn1.X509.X509Extension x509ExtensionItem = x509ExtensionStructure.GetExtension(oid);
				// Each entry keeps the OID as dotted text, the critical flag and the octets of the
				// extension value as stored in the certificate.
				publicKeyExtensions.Add(new X509Extension2(oid.Id, x509ExtensionItem.IsCritical, x509ExtensionItem.Value.GetOctets()));
			}
		}

		// The serial number goes out as hexadecimal text without leading zeros; for example a
		// serial of 4096 becomes "1000". When the OID lookup finds no known algorithm, an Oid is
		// built whose value and friendly name are both the dotted OID.
		return new CertificateInfo(
			new DistinguishedName(certificateStructure.SubjectDN.GetDerEncoded()),
			new DistinguishedName(certificateStructure.IssuerDN.GetDerEncoded()),
			certificateStructure.SerialNumber.ToString(16),
			certificateStructure.NotBefore,
			certificateStructure.NotAfter,
			DefaultTable.arkw.aufj(algorithmOid) ?? new Oid(algorithmOid, algorithmOid),
			publicKeyExtensions.ToArray(),
			new Org.BouncyCastle.Asn1.BerOctetString(certificateStructure.GetSignature()).GetEncoded(),
			certificateStructure.GetEncoded());
	}

	private static Result<int> GetKeySizeCore(ICryptoProvider rawData)
	{
		// The bit length is measured on the certificate's public key, not on the private key in
		// the pair.
		int keySize = GetKeyBitLength(SignerProvider.Wrap(rawData).KeyPair.Value.GetPublicKey());

		// A length of zero or less means GetKeyBitLength did not recognise the key type, which is
		// reported as NotSupported instead of an error.
		if (keySize <= 0)
			return new Result<int>(ResultStatus.NotSupported);

		return new Result<int>(keySize);
	}

	/// <summary>
	/// The length is taken from the value that defines each key's strength: the RSA modulus (2048
	/// for a 2048-bit key), the DSA prime P, or the EC group order N (256 for a P-256 key). Any
	/// other key type, and a null key, returns -1.
	/// </summary>
	internal static int GetKeyBitLength(Org.BouncyCastle.Crypto.AsymmetricKeyParameter publicKey)
	{
		switch (publicKey)
		{
			case Org.BouncyCastle.Crypto.Parameters.RsaKeyParameters rsaPublicKey:
				return rsaPublicKey.Modulus.BitLength;
			case Org.BouncyCastle.Crypto.Parameters.DsaPublicKeyParameters dsaPublicKey:
				return dsaPublicKey.Parameters.P.BitLength;
			case Org.BouncyCastle.Crypto.Parameters.ECPublicKeyParameters ecPublicKey:
				return ecPublicKey.Parameters.N.BitLength;
			default:
				return -1;
		}
	}

	/// <summary>
	/// The RSA case also matches RSA private key parameters, since they derive from
	/// RsaKeyParameters, but the DSA and EC cases only match the public key classes, so a DSA or EC
	/// private key returns null.
	/// </summary>
	internal static string GetKeyAlgorithmName(Org.BouncyCastle.Crypto.AsymmetricKeyParameter keyParameter)
	{
		switch (keyParameter)
		{
			case Org.BouncyCastle.Crypto.Parameters.RsaKeyParameters _:
				return ResourceStrings.ResolveString(1898331329);
			case Org.BouncyCastle.Crypto.Parameters.DsaPublicKeyParameters _:
				return ResourceStrings.ResolveString(1898331422);
			case Org.BouncyCastle.Crypto.Parameters.ECPublicKeyParameters _:
				return ResourceStrings.ResolveString(1898331448);
			default:
				return null;
		}
	}

	/// <summary>
	/// Builds the DER value of a SigningCertificateV2 attribute holding a single EssCertIDv2 for
	/// the given certificate.
	/// </summary>
	private static Result<byte[]> ExportKeyCore(CertificateInfo certificate, string hashAlgorithmName, bool isV2)
	{
		Org.BouncyCastle.Asn1.DerObjectIdentifier hashAlgorithmOid = Org.BouncyCastle.Security.DigestUtilities.GetObjectIdentifier(hashAlgorithmName);
		// The hash covers the complete DER encoding of the certificate, as returned by GetRawData,
		// and uses the same named algorithm as the identifier above.
		byte[] certificateHash = Org.BouncyCastle.Security.DigestUtilities.CalculateDigest(hashAlgorithmName, certificate.GetRawData());

		Org.BouncyCastle.Asn1.X509.IssuerSerial issuerSerial = null;
		// IssuerSerial is optional in EssCertIDv2; when isV2 is false it stays null and is left
		// out of the encoding. The flag does not change the attribute type, which is
		// SigningCertificateV2 in both cases.
		if (isV2)
		{
			Org.BouncyCastle.X509.X509Certificate x509Certificate = new Org.BouncyCastle.X509.X509CertificateParser().ReadCertificate(certificate.GetRawData());
			issuerSerial = new Org.BouncyCastle.Asn1.X509.IssuerSerial(new Org.BouncyCastle.Asn1.X509.GeneralNames(new Org.BouncyCastle.Asn1.X509.GeneralName(x509Certificate.IssuerDN)), new Org.BouncyCastle.Asn1.DerInteger(x509Certificate.SerialNumber));
		}

		Org.BouncyCastle.Asn1.Ess.SigningCertificateV2 signingCert = new Org.BouncyCastle.Asn1.Ess.SigningCertificateV2(new Org.BouncyCastle.Asn1.Ess.EssCertIDv2(new Org.BouncyCastle.Asn1.X509.AlgorithmIdentifier(hashAlgorithmOid), certificateHash, issuerSerial));
		return new Result<byte[]>(signingCert.GetDerEncoded());
	}

	/// <summary>
	/// Produces an encoded CMS SignedData for the content stream. The signer certificate comes from
	/// options.ajva(), the hash name from options.ajvd(), extra certificates from options.ajvc(),
	/// and signed and unsigned attributes from options.ajvh() and options.ajvi().
	/// </summary>
	private static Result<byte[]> SignStreamCore(SignerInfo2 options, Stream contentStream, bool detachContent)
	{
		SignerProvider identity = SignerProvider.Wrap(options.ajva());

		string algorithmOid;
		// A null hash name falls back to a default read from the resource table.
		string hashAlgorithmName = options.ajvd() ?? ResourceStrings.ResolveString(1898331565);
		Oid hashAlgorithm = BinaryText.ContentTypes.aufk(hashAlgorithmName);
		// An unknown hash name is returned as an error result carrying an
		// InvalidOperationException instead of being thrown. The message is formatted with the
		// name as the caller gave it, not with the default.
		if (hashAlgorithm == null)
			return new Result<byte[]>(new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, ResourceStrings.ResolveString(1898328545), options.ajvd())));

		var signedDataGenerator = new Org.BouncyCastle.Cms.CmsSignedDataGenerator();

		// A CspParameters certificate means the key is held by a CSP. The signer is then
		// identified by subject key identifier, and its own certificate is not added to the
		// output.
		bool usesCspParameters = options.ajva().GetCertificate() is CspParameters;
		// The certificate set is written only when there is something to put in it: the signer's
		// own certificate in the non-CSP case, and any extra certificates. For example, a CSP
		// signer with no extra certificates produces SignedData without certificates.
		if (!usesCspParameters || options.ajvc().Count > 0)
		{
			var certificateStore = new CertificateStore();

			if (!usesCspParameters)
				certificateStore.AddCertificateHolder(identity);

			foreach (ICryptoProvider item in options.ajvc())
				certificateStore.AddCertificateHolder(SignerProvider.Wrap(item));

			signedDataGenerator.AddCertificates(certificateStore);
		}

		// When there are signed attributes, SignedAttributeGenerator also adds the content-type
		// and message-digest attributes if the caller did not supply them. Unsigned attributes are
		// copied unchanged by BouncyCastle's simple generator.
		Org.BouncyCastle.Cms.CmsAttributeTableGenerator signedAttributesGenerator = options.ajvh().Count > 0 ? new SignedAttributeGenerator(ToAttributeTable(options.ajvh())) : null;
		Org.BouncyCastle.Cms.CmsAttributeTableGenerator unsignedAttributesGenerator = options.ajvi().Count > 0 ? new Org.BouncyCastle.Cms.SimpleAttributeTableGenerator(ToAttributeTable(options.ajvi())) : null;

		// When IsExportable is true, signing goes through the external
		// SignatureAndVerifierFactory. Otherwise the private key from the pair is handed to
		// BouncyCastle directly in the else branch.
		if (identity.IsExportable())
		{
			var signerInfoGeneratorBuilder = new Org.BouncyCastle.Cms.SignerInfoGeneratorBuilder();
			// With no signed attributes the signer is built as a direct signature, so the
			// signature covers the content itself instead of a signed-attributes block.
			if (signedAttributesGenerator == null)
				signerInfoGeneratorBuilder.SetDirectSignature(true);
			else
				signerInfoGeneratorBuilder.WithSignedAttributeGenerator(signedAttributesGenerator);

			if (unsignedAttributesGenerator != null)
				signerInfoGeneratorBuilder.WithUnsignedAttributeGenerator(unsignedAttributesGenerator);

			var externalSignatureFactory = new SignatureAndVerifierFactory(identity, null, hashAlgorithmName, options.ajvf());

			Org.BouncyCastle.Cms.SignerInfoGenerator signerInfoGenerator;
			// The signer identifier is issuer and serial number taken from the certificate, or,
			// for a CSP key, a subject key identifier from GetSubjectKeyIdentifier.
			if (!usesCspParameters)
				signerInfoGenerator = signerInfoGeneratorBuilder.Build(externalSignatureFactory, identity.KeyPair.Value);
			else
				signerInfoGenerator = signerInfoGeneratorBuilder.Build(externalSignatureFactory, GetSubjectKeyIdentifier(identity.KeyPair.Value));

			signedDataGenerator.AddSignerInfoGenerator(signerInfoGenerator);
		}
		else
		{
			var key = identity.KeyPair.Key;
			// The signature algorithm OID is derived by fhw.axol from the public key algorithm
			// OID, the hash OID and options.ajvf().
			algorithmOid = fhw.axol(AlgorithmHelper.mdj(identity.KeyPair.Value.CertificateStructure.SubjectPublicKeyInfo).Algorithm.Id, hashAlgorithm.Value, options.ajvf());

			// For one specific hash OID, two derived algorithm OIDs are replaced by the same
			// strings that GetKeyAlgorithmName returns for RSA and EC keys, which GetKeyNameCore
			// also compares against public key algorithm OIDs.
			if (hashAlgorithm.Value == ResourceStrings.ResolveString(1898328242))
			{
				if (algorithmOid == ResourceStrings.ResolveString(1898329654))
					algorithmOid = ResourceStrings.ResolveString(1898331329);
				else if (algorithmOid == ResourceStrings.ResolveString(1898329635))
					algorithmOid = ResourceStrings.ResolveString(1898331448);
			}

			// The CSP case again identifies the signer by subject key identifier, matching the
			// builder branch above.
			if (usesCspParameters)
				signedDataGenerator.AddSigner(key, GetSubjectKeyIdentifier(identity.KeyPair.Value), algorithmOid, hashAlgorithm.Value, signedAttributesGenerator, unsignedAttributesGenerator);
			else
				signedDataGenerator.AddSigner(key, identity.KeyPair.Value, algorithmOid, hashAlgorithm.Value, signedAttributesGenerator, unsignedAttributesGenerator);
		}

		Org.BouncyCastle.Cms.CmsProcessable contentStreamWrapper;
		// The streaming wrapper, which reads the caller's stream as it goes, is used only when the
		// content is detached and signed attributes exist. In every other case the whole stream is
		// first copied into a byte array.
		if (detachContent && options.ajvh().Count > 0)
			contentStreamWrapper = new Org.BouncyCastle.Cms.CmsProcessableInputStream(contentStream);
		else
			contentStreamWrapper = new Org.BouncyCastle.Cms.CmsProcessableByteArray(StreamExtensions3.ToByteArrayFast(contentStream));

		// The second argument asks BouncyCastle to embed the content unless it is detached. The
		// encoding name is the same one SerializeValueCore uses when derOctetString is true.
		return new Result<byte[]>(signedDataGenerator.Generate(contentStreamWrapper, !detachContent).GetEncoded(ResourceStrings.ResolveString(1898329672)));
	}

	private static Result<bool> VerifyStreamCore(byte[] signature, Stream contentStream)
	{
		// When content is given it is attached to the parsed message as detached content; with a
		// null stream the message must carry its own content for the check to work.
		var cms = LoadSignedData(signature, contentStream != null ? new Org.BouncyCastle.Cms.CmsProcessableByteArray(StreamExtensions3.ToByteArrayFast(contentStream)) : null);
		Org.BouncyCastle.Utilities.Collections.IStore<Org.BouncyCastle.X509.X509Certificate> certificates = cms.GetCertificates();

		// It is possible to have multiple signers but we use first one.
		Org.BouncyCastle.Cms.SignerInformation signer = cms.GetSignerInfos().GetSigners().Cast<Org.BouncyCastle.Cms.SignerInformation>().First();

		// SingleOrDefault yields null when no certificate in the message matches the signer
		// identifier, which makes the result false. It throws if more than one certificate
		// matches.
		Org.BouncyCastle.X509.X509Certificate x509Certificate = certificates.EnumerateMatches(signer.SignerID).OfType<Org.BouncyCastle.X509.X509Certificate>().SingleOrDefault();
		return new Result<bool>(x509Certificate != null && signer.Verify(x509Certificate));
	}

	/// <summary>
	/// Appends the given attributes to the first signer's unsigned attributes and re-encodes the
	/// message; the signature and the signed attributes are left as they were.
	/// </summary>
	private static Result<byte[]> EncryptForRecipientsCore(byte[] signature, ICollection<Recipient> attributes)
	{
		var sd = LoadSignedData(signature, null);

		// It is possible to have multiple signers but we use first one.
		Org.BouncyCastle.Cms.SignerInformation signer = sd.GetSignerInfos().GetSigners().Cast<Org.BouncyCastle.Cms.SignerInformation>().First();

		// Existing unsigned attributes are kept and the new ones are added after them; a signer
		// without any starts from an empty vector.
		Org.BouncyCastle.Asn1.Asn1EncodableVector unsignedAttributes = signer.UnsignedAttributes?.ToAsn1EncodableVector() ?? new Org.BouncyCastle.Asn1.Asn1EncodableVector();

		foreach (Recipient attributeItem in attributes)
			unsignedAttributes.Add(ToAttribute(attributeItem));

		// The rebuilt signer store holds only this signer, so any further signers in the input are
		// not carried into the output.
		signer = Org.BouncyCastle.Cms.SignerInformation.ReplaceUnsignedAttributes(signer, new Org.BouncyCastle.Asn1.Cms.AttributeTable(unsignedAttributes));
		sd = Org.BouncyCastle.Cms.CmsSignedData.ReplaceSigners(sd, new Org.BouncyCastle.Cms.SignerInformationStore(signer));

		return new Result<byte[]>(sd.GetEncoded(ResourceStrings.ResolveString(1898329672)));
	}

	/// <summary>
	/// Converts an encoded SignedData into a ParseResult: version, content type with the content
	/// bytes, distinct certificates, one PageReference per signer, and the encoding.
	/// </summary>
	private static Result<ParseResult> DecodeBlockCore(byte[] signature, bool withExpensiveProperties, bool readOnlyDetached)
	{
		Org.BouncyCastle.Cms.CmsSignedData cms = LoadSignedData(signature, null);

		byte[] contentHash;
		// Detached signatures have no SignedContent, so the content bytes become an empty array.
		// When content is present, the bytes are the content itself, not a digest of it.
		if (cms.SignedContent != null)
		{
			using (var stream = new MemoryStream())
			{
				cms.SignedContent.Write(stream);
				contentHash = stream.ToArray();
			}
		}
		else
		{
			contentHash = Array.Empty<byte>();
		}

		Org.BouncyCastle.Utilities.Collections.IStore<Org.BouncyCastle.X509.X509Certificate> certificateCollection = cms.GetCertificates();
		// A null selector matches every certificate in the message.
		IEnumerable<Org.BouncyCastle.X509.X509Certificate> allCertificates = certificateCollection.EnumerateMatches(null);
		// The dictionary removes certificates that compare equal and maps each to the single tq
		// instance created for it. ToPageReference looks signers up here so that a signer shares
		// the same object as the certificates array.
		var certificateLookup = new Dictionary<Org.BouncyCastle.X509.X509Certificate, ICryptoProvider>();
		foreach (Org.BouncyCastle.X509.X509Certificate certificate in allCertificates)
		{
			if (!certificateLookup.ContainsKey(certificate))
				certificateLookup.Add(certificate, new tq(certificate.GetEncoded()));
		}

		ICryptoProvider[] certificates = new ICryptoProvider[certificateLookup.Count];
		certificateLookup.Values.CopyTo(certificates, 0);

		IList<Org.BouncyCastle.Cms.SignerInformation> signers = cms.GetSignerInfos().GetSigners();
		// Signer data keeps the order in which BouncyCastle lists the signers.
		PageReference[] signerData = new PageReference[signers.Count];

		int signerIndex = 0;
		foreach (Org.BouncyCastle.Cms.SignerInformation signer in signers)
		{
			signerData[signerIndex] = ToPageReference(signer, certificateCollection, certificateLookup, readOnlyDetached);
			signerIndex++;
		}

		// With withExpensiveProperties the message is re-encoded through BouncyCastle; otherwise
		// the caller's original bytes are passed through unchanged.
		return new Result<ParseResult>(new ParseResult(cms.Version, new ObjectIdentifier(cms.SignedContentType.Id, contentHash), certificates, signerData, withExpensiveProperties ? cms.GetEncoded(ResourceStrings.ResolveString(1898329672)) : signature));
	}

	/// <summary>
	/// Parses a SignedData either with detached content supplied or with its own content. The
	/// constructor reads the whole stream, so disposing the read-only MemoryStream on return does
	/// not affect the result.
	/// </summary>
	private static Org.BouncyCastle.Cms.CmsSignedData LoadSignedData(byte[] cmsRawData, Org.BouncyCastle.Cms.CmsProcessable contentStream)
	{
		using (var input = new MemoryStream(cmsRawData, false))
		{
			return contentStream != null ? new Org.BouncyCastle.Cms.CmsSignedData(contentStream, input) : new Org.BouncyCastle.Cms.CmsSignedData(input);
		}
	}

	private static Result<AlgorithmIdentifier2> ParseRecordCore(byte[] rawData)
	{
		// The raw bytes must be a DER TSTInfo structure; only its message imprint algorithm OID
		// and digest are returned.
		var timeStampTokenInfo = new Org.BouncyCastle.Tsp.TimeStampTokenInfo(Org.BouncyCastle.Asn1.Tsp.TstInfo.GetInstance(Org.BouncyCastle.Asn1.Asn1Object.FromByteArray(rawData)));
		return new Result<AlgorithmIdentifier2>(new AlgorithmIdentifier2(timeStampTokenInfo.MessageImprintAlgOid, timeStampTokenInfo.GetMessageImprintDigest()));
	}

	private static Result<byte[]> ComputeMacCore(string hashAlgorithmName, byte[] digest)
	{
		// Builds a DigestInfo structure, the hash algorithm OID with NULL parameters followed by
		// the digest, as used inside PKCS #1 v1.5 signatures. The OID is looked up from the hash
		// name through BinaryText.ContentTypes.aufm.
		var digestInfo = new Org.BouncyCastle.Asn1.X509.DigestInfo(new Org.BouncyCastle.Asn1.X509.AlgorithmIdentifier(new Org.BouncyCastle.Asn1.DerObjectIdentifier(BinaryText.ContentTypes.aufm(hashAlgorithmName)), Org.BouncyCastle.Asn1.DerNull.Instance), digest);
		return new Result<byte[]>(digestInfo.GetDerEncoded());
	}

	/// <summary>
	/// Converts a DSA or ECDSA signature between the DER SEQUENCE of r and s and the plain
	/// fixed-width concatenation r||s. The target format chooses which encoding decodes and which
	/// encodes.
	/// </summary>
	private static Result<byte[]> EncryptDataCore(byte[] signature, byte[] order, DsaEncodingKind encoding)
	{
		Org.BouncyCastle.Crypto.Signers.IDsaEncoding decoder, encoder;
		switch (encoding)
		{
			case DsaEncodingKind.Plain:
				decoder = Org.BouncyCastle.Crypto.Signers.StandardDsaEncoding.Instance;
				encoder = Org.BouncyCastle.Crypto.Signers.PlainDsaEncoding.Instance;
				break;
			case DsaEncodingKind.Standard:
				decoder = Org.BouncyCastle.Crypto.Signers.PlainDsaEncoding.Instance;
				encoder = Org.BouncyCastle.Crypto.Signers.StandardDsaEncoding.Instance;
				break;
			default:
				decoder = encoder = null;
				break;
		}

		// The order is read as a signed big-endian number, so an order whose first byte has the
		// high bit set needs a leading zero byte to stay positive. Plain encoding pads r and s to
		// the byte length of the order; for a 256-bit order each becomes 32 bytes, giving a
		// 64-byte signature.
		Org.BouncyCastle.Math.BigInteger n = new Org.BouncyCastle.Math.BigInteger(order);
		Org.BouncyCastle.Math.BigInteger[] decodedSignature = decoder.Decode(n, signature);
		signature = encoder.Encode(n, decodedSignature[0], decodedSignature[1]);

		return new Result<byte[]>(signature);
	}

	/// <summary>
	/// Parses one ASN.1 object and converts it into the requested .NET type. A structure that does
	/// not match the requested type fails in the cast or GetInstance call, while an unsupported
	/// type becomes an error result.
	/// </summary>
	private static Result<object> DeserializeValueCore(byte[] rawData, Type type)
	{
		Org.BouncyCastle.Asn1.Asn1Object asn1Object;
		using (MemoryStream inputStream = new MemoryStream(rawData))
			asn1Object = Org.BouncyCastle.Asn1.Asn1Object.FromStream(inputStream);

		// For an Oid, the dotted value is used as both value and friendly name.
		if (type == typeof(Oid))
		{
			string oid = ((Org.BouncyCastle.Asn1.DerObjectIdentifier)asn1Object).Id;
			return new Result<object>(new Oid(oid, oid));
		}

		if (type == typeof(byte[]))
			return new Result<object>(((Org.BouncyCastle.Asn1.Asn1OctetString)asn1Object).GetOctets());

		if (type == typeof(DateTime))
			return new Result<object>(Org.BouncyCastle.Asn1.Cms.Time.GetInstance(asn1Object).ToDateTime());

		if (type == typeof(DateTimeOffset))
			return new Result<object>(new DateTimeOffset(Org.BouncyCastle.Asn1.Cms.Time.GetInstance(asn1Object).ToDateTime()));

		if (type == typeof(RawDataCollections))
			return new Result<object>(ToRawDataCollections(asn1Object));

		if (type == typeof(EmbeddedResource3))
			return new Result<object>(ToEmbeddedResource(asn1Object));

		if (type == typeof(BasicConstraintsExtension))
			return new Result<object>(ToBasicConstraints(asn1Object));

		if (type == typeof(StringArrayPair))
			return new Result<object>(ToStringArrayPair(asn1Object));

		if (type == typeof(OptionalString))
			return new Result<object>(ToOptionalString(asn1Object));

		return new Result<object>(new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, ResourceStrings.ResolveString(1898329666), type)));
	}

	/// <summary>
	/// Encodes the supported value types back to ASN.1, mirroring part of DeserializeValueCore.
	/// BasicConstraintsExtension, StringArrayPair and OptionalString have no case here, so they end
	/// up as error results.
	/// </summary>
	private static Result<byte[]> SerializeValueCore(object parameter, bool derOctetString)
	{
		Org.BouncyCastle.Asn1.Asn1Encodable asn1Encodable = null;
		switch (parameter)
		{
			case Oid oid:
				asn1Encodable = new Org.BouncyCastle.Asn1.DerObjectIdentifier(oid.Value);
				break;
			case byte[] octetString:
				// derOctetString selects both the octet string class here and the encoding name
				// passed to GetEncoded below.
				asn1Encodable = !derOctetString ? new Org.BouncyCastle.Asn1.BerOctetString(octetString) : new Org.BouncyCastle.Asn1.DerOctetString(octetString);
				break;
			case DateTime dateTime:
				// DateTime values are converted to UTC before encoding. A value of Unspecified
				// kind is treated as local time by ToUniversalTime.
				asn1Encodable = new Org.BouncyCastle.Asn1.Cms.Time(dateTime.ToUniversalTime());
				break;
			case DateTimeOffset dateTimeOffset:
				asn1Encodable = new Org.BouncyCastle.Asn1.Cms.Time(dateTimeOffset.UtcDateTime);
				break;
			case RawDataCollections commitmentTypeIndication:
				asn1Encodable = ToDerSequence(commitmentTypeIndication);
				break;
			case EmbeddedResource3 policyIdentifier:
				asn1Encodable = ToSignaturePolicyId(policyIdentifier);
				break;
		}

		// A null parameter, or one of any other type, matches no case and leaves the encodable
		// null, which produces the error result.
		if (asn1Encodable != null)
			return new Result<byte[]>(asn1Encodable.GetEncoded(derOctetString ? ResourceStrings.ResolveString(1898329672) : ResourceStrings.ResolveString(1898329732)));

		return new Result<byte[]>(new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, ResourceStrings.ResolveString(1898329790), parameter)));
	}

	/// <summary>
	/// Builds a time-stamp request for the digest of data, sends it through the timestamp client,
	/// checks the response against the request, and returns the encoded token.
	/// </summary>
	private static Result<byte[]> CreateSignedMessageCore(SignerIdentity timestampClient, byte[] data, string hashAlgorithmName, string policyOid, byte[] nonce, bool requestCertificate, X509ExtensionCollection extensions)
	{
		Org.BouncyCastle.Tsp.TimeStampResponse tspResponse;

		var tspRequestGenerator = new Org.BouncyCastle.Tsp.TimeStampRequestGenerator();
		if (policyOid != null)
			tspRequestGenerator.SetReqPolicy(policyOid);

		tspRequestGenerator.SetCertReq(requestCertificate);
		if (extensions != null)
		{
			foreach (X509Extension extensionItem in extensions)
				tspRequestGenerator.AddExtension(new Org.BouncyCastle.Asn1.DerObjectIdentifier(extensionItem.Oid.Value), extensionItem.Critical, extensionItem.RawData);
		}

		// A null nonce sends no nonce, an empty array makes one from the clock, and otherwise the
		// bytes are read as an unsigned big-endian number; for example {0x01, 0x00} gives 256.
		Org.BouncyCastle.Math.BigInteger tspNonce = nonce != null ? nonce.Length != 0 ? new Org.BouncyCastle.Math.BigInteger(1, nonce) : Org.BouncyCastle.Math.BigInteger.ValueOf(DateTime.Now.Ticks + Environment.TickCount) : null;

		// The digest is computed here with the named algorithm, so callers pass the data itself,
		// not its hash.
		Org.BouncyCastle.Tsp.TimeStampRequest tspRequestStructure = tspRequestGenerator.Generate(BinaryText.ContentTypes.aufm(hashAlgorithmName), Org.BouncyCastle.Security.DigestUtilities.CalculateDigest(hashAlgorithmName, data), tspNonce);
		tspResponse = new Org.BouncyCastle.Tsp.TimeStampResponse(timestampClient.__n895243a598633c9123b1fc99(tspRequestStructure.GetEncoded()));
		// Validate throws when the response does not correspond to the request, for example a
		// different message imprint or nonce, so a mismatched token is never returned.
		tspResponse.Validate(tspRequestStructure);

		Org.BouncyCastle.Tsp.TimeStampToken token = tspResponse.TimeStampToken;

		// A missing token means the authority did not grant the request; status, status text and
		// failure info go into the error message, formatted with the current culture because the
		// provider is null.
		if (token == null)
			return new Result<byte[]>(new CryptographicException(string.Format(null, ResourceStrings.ResolveString(1898329797), tspResponse.Status, tspResponse.GetStatusString(), tspResponse.GetFailInfo())));

		return new Result<byte[]>(token.GetEncoded());
	}

	private static Result<byte[]> CreateEnvelopeCore(IDataCipher ocspClient, string url, ICryptoProvider certificate, ICryptoProvider issuerCertificate, string hashAlgorithmName)
	{
		var ocspRequestGenerator = new Org.BouncyCastle.Ocsp.OcspReqGenerator();

		// Request nonce to prevent replay.
		Org.BouncyCastle.Asn1.X509.X509Extension nonceExtension = new Org.BouncyCastle.Asn1.X509.X509Extension(false, new Org.BouncyCastle.Asn1.DerOctetString(new Org.BouncyCastle.Asn1.DerOctetString(Org.BouncyCastle.Math.BigInteger.ValueOf(DateTime.Now.Ticks + Environment.TickCount).ToByteArray()).GetEncoded()));
		ocspRequestGenerator.SetRequestExtensions(new Org.BouncyCastle.Asn1.X509.X509Extensions(new Dictionary<Org.BouncyCastle.Asn1.DerObjectIdentifier, Org.BouncyCastle.Asn1.X509.X509Extension>() { { Org.BouncyCastle.Asn1.Ocsp.OcspObjectIdentifiers.PkixOcspNonce, nonceExtension } }));

		// Request certificate status using the issuer certificate and serial number.
		Org.BouncyCastle.Asn1.X509.AlgorithmIdentifier certificateHashAlgorithmIdentifier = new Org.BouncyCastle.Asn1.X509.AlgorithmIdentifier(new Org.BouncyCastle.Asn1.DerObjectIdentifier(BinaryText.ContentTypes.aufm(hashAlgorithmName)), Org.BouncyCastle.Asn1.DerNull.Instance);
		Org.BouncyCastle.X509.X509Certificate issuer = SignerProvider.Wrap(issuerCertificate).KeyPair.Value;
		// The certificate ID hashes the issuer's name and public key with the chosen algorithm and
		// pairs them with the serial number of the checked certificate.
		Org.BouncyCastle.Ocsp.CertificateID certificateId = new Org.BouncyCastle.Ocsp.CertificateID(certificateHashAlgorithmIdentifier, issuer, SignerProvider.Wrap(certificate).KeyPair.Value.SerialNumber);
		ocspRequestGenerator.AddRequest(certificateId);

		Org.BouncyCastle.Ocsp.OcspReq ocspRequest = ocspRequestGenerator.Generate();
		// The encoded request goes to the OCSP client with the URL, and its reply bytes are
		// returned as received, without parsing.
		return new Result<byte[]>(ocspClient.ApplyCipher(url, ocspRequest.GetEncoded()));
	}

	/// <summary>
	/// Maps the certificate's public key algorithm and the hash OID to a signature algorithm name
	/// from the resource table. RSA and EC each accept three hash OIDs, DSA two; any other
	/// combination returns NotSupported.
	/// </summary>
	private static Result<string> GetKeyNameCore(ICryptoProvider certificate, string hashAlgorithmName)
	{
		string algorithmOid = AlgorithmHelper.mdj(SignerProvider.Wrap(certificate).KeyPair.Value.CertificateStructure.SubjectPublicKeyInfo).Algorithm.Id;
		string hashAlgorithmOid = BinaryText.ContentTypes.aufm(hashAlgorithmName);

		if (algorithmOid == ResourceStrings.ResolveString(1898331329))
		{
			if (hashAlgorithmOid == ResourceStrings.ResolveString(1898328285))
				return new Result<string>(ResourceStrings.ResolveString(1898329939));
			if (hashAlgorithmOid == ResourceStrings.ResolveString(1898328265))
				return new Result<string>(ResourceStrings.ResolveString(1898330012));
			if (hashAlgorithmOid == ResourceStrings.ResolveString(1898328339))
				return new Result<string>(ResourceStrings.ResolveString(1898330020));
		}
		else if (algorithmOid == ResourceStrings.ResolveString(1898331422))
		{
			if (hashAlgorithmOid == ResourceStrings.ResolveString(1898328285))
				return new Result<string>(ResourceStrings.ResolveString(1898330092));
			if (hashAlgorithmOid == ResourceStrings.ResolveString(1898328265))
				return new Result<string>(ResourceStrings.ResolveString(1898329149));
		}
		else if (algorithmOid == ResourceStrings.ResolveString(1898331448))
		{
			if (hashAlgorithmOid == ResourceStrings.ResolveString(1898328285))
				return new Result<string>(ResourceStrings.ResolveString(1898329167));
			if (hashAlgorithmOid == ResourceStrings.ResolveString(1898328265))
				return new Result<string>(ResourceStrings.ResolveString(1898329239));
			if (hashAlgorithmOid == ResourceStrings.ResolveString(1898328339))
				return new Result<string>(ResourceStrings.ResolveString(1898329305));
		}

		return new Result<string>(ResultStatus.NotSupported);
	}

	private static Result<byte[]> WrapKeyCore(byte[] data, ICryptoProvider certificate, string hashAlgorithmName, object signatureOptions)
	{
		SignerProvider identity = SignerProvider.Wrap(certificate);

		// The BouncyCastle signer name is derived from the key, the hash and the options. If it
		// ends with a particular suffix, the last occurrence of that suffix is replaced with
		// another resource string before the signer is created.
		string signerAlgorithmName = AlgorithmHelper.mdi(AlgorithmHelper.mdf(identity, (Org.BouncyCastle.Crypto.AsymmetricKeyParameter)null, hashAlgorithmName, signatureOptions));
		if (signerAlgorithmName.EndsWith(ResourceStrings.ResolveString(1898329315), StringComparison.Ordinal))
			signerAlgorithmName = signerAlgorithmName.Substring(0, signerAlgorithmName.LastIndexOf(ResourceStrings.ResolveString(1898329315), StringComparison.Ordinal)) + ResourceStrings.ResolveString(1898329367);

		// The first argument true creates the signer for signing; the data is signed directly,
		// without any CMS structure.
		Org.BouncyCastle.Crypto.ISigner signer = identity.CreateSigner(true, null, hashAlgorithmName, signatureOptions, signerAlgorithmName);
		signer.BlockUpdate(data, 0, data.Length);

		return new Result<byte[]>(signer.GenerateSignature());
	}

	private static Result<bool> VerifyDataCore(byte[] data, byte[] signature, ICryptoProvider certificate, string hashAlgorithmName, object signatureOptions)
	{
		SignerProvider identity = SignerProvider.Wrap(certificate);

		// The name is derived and rewritten exactly as in WrapKeyCore; the two must stay
		// identical, or signatures made there will not verify here.
		string signerAlgorithmName = AlgorithmHelper.mdi(AlgorithmHelper.mdf(identity, (Org.BouncyCastle.Crypto.AsymmetricKeyParameter)null, hashAlgorithmName, signatureOptions));
		if (signerAlgorithmName.EndsWith(ResourceStrings.ResolveString(1898329315), StringComparison.Ordinal))
			signerAlgorithmName = signerAlgorithmName.Substring(0, signerAlgorithmName.LastIndexOf(ResourceStrings.ResolveString(1898329315), StringComparison.Ordinal)) + ResourceStrings.ResolveString(1898329367);

		// False creates the same kind of signer in verification mode.
		Org.BouncyCastle.Crypto.ISigner signatureVerifier = identity.CreateSigner(false, null, hashAlgorithmName, signatureOptions, signerAlgorithmName);
		signatureVerifier.BlockUpdate(data, 0, data.Length);

		return new Result<bool>(signatureVerifier.VerifySignature(signature));
	}

	/// <summary>
	/// Creates and signs an X.509 v3 certificate for the given subject and public key, signed by
	/// the issuer identity, and returns its DER encoding.
	/// </summary>
	private static Result<byte[]> IssueCertificateCore(string subjectDN, object publicKey, ICryptoProvider issuer, DateTimeOffset notBefore, DateTimeOffset notAfter, byte[] serialNumber, X509ExtensionCollection extensions, string hashAlgorithmName, object signatureOptions)
	{
		// A BouncyCastle key is used as given; otherwise the switch below converts one of five
		// other key representations, and anything else leads to NotSupported.
		var keyParameter = publicKey as Org.BouncyCastle.Crypto.AsymmetricKeyParameter;

		if (keyParameter == null)
		{
			switch (publicKey)
			{
				case PublicKey typicalPublicKey:
					// The SubjectPublicKeyInfo is rebuilt from the key's algorithm OID, its
					// optional encoded parameters and its encoded key value.
					keyParameter = Org.BouncyCastle.Security.PublicKeyFactory.CreateKey(new Org.BouncyCastle.Asn1.X509.SubjectPublicKeyInfo(new Org.BouncyCastle.Asn1.X509.AlgorithmIdentifier(new Org.BouncyCastle.Asn1.DerObjectIdentifier(typicalPublicKey.Oid.Value), typicalPublicKey.EncodedParameters != null ? Org.BouncyCastle.Asn1.Asn1Object.FromByteArray(typicalPublicKey.EncodedParameters.RawData) : null), typicalPublicKey.EncodedKeyValue.RawData));
					break;
				case byte[] rawPublicKey:
					keyParameter = Org.BouncyCastle.Security.PublicKeyFactory.CreateKey(rawPublicKey);
					break;
				case RSAParameters rsaPublicKey:
					keyParameter = Org.BouncyCastle.Security.DotNetUtilities.GetRsaPublicKey(rsaPublicKey);
					break;
				case DSAParameters dsaPublicKey:
					keyParameter = Org.BouncyCastle.Security.DotNetUtilities.GetDsaPublicKey(dsaPublicKey);
					break;
				case ECParameters ecPublicKey:
					keyParameter = Org.BouncyCastle.Security.DotNetUtilities.GetECPublicKey(ResourceStrings.ResolveString(1898329345), ecPublicKey);
					break;
			}
		}

		if (keyParameter == null)
			return new Result<byte[]>(ResultStatus.NotSupported);

		var certificateGenerator = new Org.BouncyCastle.X509.X509V3CertificateGenerator();
		// The true flag makes BouncyCastle reverse the order of the components parsed from the
		// string before they are encoded.
		var subjectDNStructure = new Org.BouncyCastle.Asn1.X509.X509Name(true, subjectDN);
		certificateGenerator.SetSubjectDN(subjectDNStructure);
		certificateGenerator.SetPublicKey(keyParameter);
		certificateGenerator.SetNotBefore(notBefore.UtcDateTime);
		certificateGenerator.SetNotAfter(notAfter.UtcDateTime);

		Org.BouncyCastle.Math.BigInteger serialNumberInteger;
		// A supplied serial is read as a signed big-endian number, so a first byte of 0x80 or
		// higher yields a negative serial. Without one, 160 random bits are drawn, which gives a
		// non-negative serial of at most 20 bytes.
		if (serialNumber != null)
			serialNumberInteger = new Org.BouncyCastle.Math.BigInteger(serialNumber);
		else
			serialNumberInteger = new Org.BouncyCastle.Math.BigInteger(160, new Org.BouncyCastle.Security.SecureRandom());

		certificateGenerator.SetSerialNumber(serialNumberInteger);

		if (extensions != null && extensions.Count > 0)
		{
			foreach (X509Extension extensionItem in extensions)
				certificateGenerator.AddExtension(extensionItem.Oid.Value, extensionItem.Critical, Org.BouncyCastle.Asn1.Asn1Object.FromByteArray(extensionItem.RawData));
		}

		SignerProvider signerIdentity = SignerProvider.Wrap(issuer);
		// When the issuer carries a certificate, its subject becomes the issuer name; otherwise
		// the certificate is self-issued and reuses the subject name.
		certificateGenerator.SetIssuerDN(issuer.GetCertificate() != null ? signerIdentity.KeyPair.Value.SubjectDN : subjectDNStructure);

		// The factory signs with the issuer identity and also receives the subject's public key
		// and the hash and signature options.
		return new Result<byte[]>(certificateGenerator.Generate(new SignatureAndVerifierFactory(signerIdentity, keyParameter, hashAlgorithmName, signatureOptions)).GetEncoded());
	}

	/// <summary>
	/// Turns EC algorithm parameters and an encoded public point into a key: .NET ECParameters for
	/// a named curve, a BouncyCastle ECPublicKeyParameters for explicit parameters.
	/// </summary>
	private static Result<object> UnwrapValueCore(byte[] algorithmParameters, byte[] publicKeyData)
	{
		var x962Parameters = Org.BouncyCastle.Asn1.X9.X962Parameters.GetInstance(algorithmParameters);

		// Note that oid is null when not using named curves.
		Org.BouncyCastle.Asn1.DerObjectIdentifier oid = null;
		// Explicit parameters are read from the sequence and leave oid null. For a named curve,
		// oid is assigned inside the expression and BouncyCastle's custom curves are tried before
		// the standard table; an unknown curve leaves the result null and leads to NotSupported.
		Org.BouncyCastle.Asn1.X9.X9ECParameters x9EcParameters = !x962Parameters.IsNamedCurve ? new Org.BouncyCastle.Asn1.X9.X9ECParameters((Org.BouncyCastle.Asn1.Asn1Sequence)x962Parameters.Parameters) : Org.BouncyCastle.Crypto.EC.CustomNamedCurves.GetByOid(oid = (Org.BouncyCastle.Asn1.DerObjectIdentifier)x962Parameters.Parameters) ?? Org.BouncyCastle.Asn1.X9.ECNamedCurveTable.GetByOid(oid);

		if (x9EcParameters != null)
		{
			// "publicKeyData" is converted to Q - an encoded point.
			Org.BouncyCastle.Math.EC.ECPoint encodedPoint = new Org.BouncyCastle.Asn1.X9.X9ECPoint(x9EcParameters.Curve, (Org.BouncyCastle.Asn1.DerOctetString)Org.BouncyCastle.Asn1.Asn1Object.FromByteArray(publicKeyData)).Point;

			// The coordinates are encoded at the field's byte length, so for a P-256 point X and Y
			// are each 32 bytes.
			if (oid != null)
			{
				return new Result<object>(new ECParameters()
				{
					Curve = ECCurve.CreateFromOid(new Oid(oid.Id)),
					Q = new System.Security.Cryptography.ECPoint()
					{
						X = encodedPoint.XCoord.GetEncoded(),
						Y = encodedPoint.YCoord.GetEncoded(),
					},
				});
			}

			return new Result<object>(new Org.BouncyCastle.Crypto.Parameters.ECPublicKeyParameters(encodedPoint, new Org.BouncyCastle.Crypto.Parameters.ECDomainParameters(x9EcParameters)));
		}

		return new Result<object>(ResultStatus.NotSupported);
	}

	/// <summary>
	/// Builds the description of one signer. Its certificate is taken from the lookup built in
	/// DecodeBlockCore, so it is the same instance that appears in the certificates array.
	/// </summary>
	private static PageReference ToPageReference(Org.BouncyCastle.Cms.SignerInformation signerInformation, Org.BouncyCastle.Utilities.Collections.IStore<Org.BouncyCastle.X509.X509Certificate> certificateCollection, Dictionary<Org.BouncyCastle.X509.X509Certificate, ICryptoProvider> certificateLookup, bool readOnlyDetached)
	{
		Org.BouncyCastle.X509.X509Certificate certificate = certificateCollection.EnumerateMatches(signerInformation.SignerID).OfType<Org.BouncyCastle.X509.X509Certificate>().SingleOrDefault();

		// The boolean records whether the signer is identified by subject key identifier rather
		// than issuer and serial. With readOnlyDetached, the encoded signed attributes, the bytes
		// that the signature covers, are also kept.
		return new PageReference(
			signerInformation.Version,
			signerInformation.SignerID.SubjectKeyIdentifier != null,
			certificate != null ? certificateLookup[certificate] : null,
			signerInformation.DigestAlgorithmID.Algorithm.Id,
			ToRecipients(signerInformation.SignedAttributes),
			signerInformation.EncryptionAlgorithmID.Algorithm.Id,
			signerInformation.GetSignature(),
			ToRecipients(signerInformation.UnsignedAttributes),
			readOnlyDetached ? signerInformation.GetEncodedSignedAttributes() : null);
	}

	/// <summary>
	/// Keeps the attribute type as dotted OID text and each value as its own DER encoding.
	/// </summary>
	private static Recipient ToRecipient(Org.BouncyCastle.Asn1.Cms.Attribute attributeStructure)
	{
		byte[][] attributeValueArray = new byte[attributeStructure.AttrValues.Count][];

		for (int i = 0; i < attributeValueArray.Length; i++)
			attributeValueArray[i] = attributeStructure.AttrValues[i].GetDerEncoded();

		return new Recipient(attributeStructure.AttrType.Id, attributeValueArray);
	}

	/// <summary>
	/// The inverse of ToRecipient: each stored value is parsed back and collected into a DER set.
	/// DER orders the elements of a set by their encodings, so values may come out in a different
	/// order.
	/// </summary>
	private static Org.BouncyCastle.Asn1.Cms.Attribute ToAttribute(Recipient attribute)
	{
		Org.BouncyCastle.Asn1.Asn1EncodableVector values = new Org.BouncyCastle.Asn1.Asn1EncodableVector(attribute.bdvd().Count);

		for (int i = 0; i < attribute.bdvd().Count; i++)
			values.Add(Org.BouncyCastle.Asn1.Asn1Object.FromByteArray(attribute.bdvd()[i]));

		return new Org.BouncyCastle.Asn1.Cms.Attribute(new Org.BouncyCastle.Asn1.DerObjectIdentifier(attribute.bdvc().Value), new Org.BouncyCastle.Asn1.DerSet(values));
	}

	private static Recipient[] ToRecipients(Org.BouncyCastle.Asn1.Cms.AttributeTable attributesSet)
	{
		// A missing table and an empty one both give an empty array, so callers never see null.
		if (attributesSet == null || attributesSet.Count == 0)
			return Array.Empty<Recipient>();

		Org.BouncyCastle.Asn1.Asn1EncodableVector values = attributesSet.ToAsn1EncodableVector();
		Recipient[] result = new Recipient[values.Count];

		for (int i = 0; i < result.Length; i++)
			result[i] = ToRecipient((Org.BouncyCastle.Asn1.Cms.Attribute)values[i]);

		return result;
	}

	/// <summary>
	/// Converts the caller's attributes in list order into the table that the CMS generators read.
	/// </summary>
	private static Org.BouncyCastle.Asn1.Cms.AttributeTable ToAttributeTable(IList<Recipient> attributes)
	{
		Org.BouncyCastle.Asn1.Asn1EncodableVector values = new Org.BouncyCastle.Asn1.Asn1EncodableVector(attributes.Count);

		for (int i = 0; i < attributes.Count; i++)
			values.Add(ToAttribute(attributes[i]));

		return new Org.BouncyCastle.Asn1.Cms.AttributeTable(values);
	}

	/// <summary>
	/// Uses the certificate's own subject key identifier extension when present; otherwise a
	/// 20-byte SHA-1 identifier is computed from the public key.
	/// </summary>
	private static byte[] GetSubjectKeyIdentifier(Org.BouncyCastle.X509.X509Certificate certificate)
	{
		var subjectKeyIdentifier = certificate.GetExtensionValue(Org.BouncyCastle.Asn1.X509.X509Extensions.SubjectKeyIdentifier);
		if (subjectKeyIdentifier != null)
			return subjectKeyIdentifier.GetOctets();

		return Org.BouncyCastle.Asn1.X509.SubjectKeyIdentifier.CreateSha1KeyIdentifier(Org.BouncyCastle.X509.SubjectPublicKeyInfoFactory.CreateSubjectPublicKeyInfo(certificate.GetPublicKey())).GetKeyIdentifier();
	}

	/// <summary>
	/// Reads a sequence of tagged items into two lists: tag 0 fills the primary blobs and tag 1 the
	/// secondary blobs, with each element stored as DER. Tag 2 and any other tag are skipped, and
	/// an untagged element fails the cast.
	/// </summary>
	private static RawDataCollections ToRawDataCollections(Org.BouncyCastle.Asn1.Asn1Object rawData)
	{
		var claimedAttributes = new RawDataCollections();

		foreach (Org.BouncyCastle.Asn1.Asn1Encodable itemEncodable in (Org.BouncyCastle.Asn1.Asn1Sequence)rawData)
		{
			var item = (Org.BouncyCastle.Asn1.Asn1TaggedObject)itemEncodable;
			switch (item.TagNo)
			{
				case 0:
					foreach (Org.BouncyCastle.Asn1.Asn1Object attribute in AlgorithmHelper.mdk(item))
						claimedAttributes.GetPrimaryBlobs().Add(attribute.GetDerEncoded());
					break;
				case 1:
					foreach (Org.BouncyCastle.Asn1.Asn1Object attribute in AlgorithmHelper.mdk(item))
						claimedAttributes.GetSecondaryBlobs().Add(attribute.GetDerEncoded());
					break;
				case 2:
					break;
			}
		}

		return claimedAttributes;
	}

	/// <summary>
	/// Reads a SignaturePolicyId into policy OID, hash algorithm OID and hash value. The qualifiers
	/// stay null when the structure has none, which ToSignaturePolicyId expects on the way back.
	/// </summary>
	private static EmbeddedResource3 ToEmbeddedResource(Org.BouncyCastle.Asn1.Asn1Object rawData)
	{
		var signaturePolicyId = Org.BouncyCastle.Asn1.Esf.SignaturePolicyId.GetInstance(rawData);
		Org.BouncyCastle.Asn1.Esf.SigPolicyQualifierInfo[] qualifierInfos = signaturePolicyId.GetSigPolicyQualifiers();
		ContentDescriptor[] qualifiers = qualifierInfos != null ? Array.ConvertAll(qualifierInfos, ToSignaturePolicyQualifier) : null;

		return new EmbeddedResource3(signaturePolicyId.SigPolicyIdentifier.Id, signaturePolicyId.SigPolicyHash.HashAlgorithm.Algorithm.Id, signaturePolicyId.SigPolicyHash.GetHashValue(), qualifiers);
	}

	/// <summary>
	/// The GeneralName must carry an implicitly tagged IA5String; callers only pass names with tag
	/// 6, the uniformResourceIdentifier choice.
	/// </summary>
	private static string GetIA5String(Org.BouncyCastle.Asn1.X509.GeneralName generalName) => Org.BouncyCastle.Asn1.DerIA5String.GetInstance((Org.BouncyCastle.Asn1.Asn1TaggedObject)generalName.ToAsn1Object(), false).GetString();

	/// <summary>
	/// Despite the return type's name, the input is a CRL distribution points value, and the result
	/// holds the URIs found in it.
	/// </summary>
	private static BasicConstraintsExtension ToBasicConstraints(Org.BouncyCastle.Asn1.Asn1Object rawData)
	{
		var collection = new List<string>();

		foreach (Org.BouncyCastle.Asn1.X509.DistributionPoint distributionPoint in Org.BouncyCastle.Asn1.X509.CrlDistPoint.GetInstance(rawData).GetDistributionPoints())
		{
			var distributionPointName = distributionPoint.DistributionPointName;
			// Only the fullName form (type 0) is read; distribution points named relative to the
			// CRL issuer add nothing.
			if (distributionPointName.Type == 0)
			{
				var generalName = (Org.BouncyCastle.Asn1.X509.GeneralNames)distributionPointName.Name;
				foreach (Org.BouncyCastle.Asn1.X509.GeneralName generalNameItem in generalName.GetNames())
				{
					// Non-URI general names such as directory names are skipped.
					if (generalNameItem.TagNo == 6)
						collection.Add(GetIA5String(generalNameItem));
				}
			}
		}

		return BasicConstraintsExtension.attb(collection.ToArray());
	}

	/// <summary>
	/// Reads an authority information access value and sorts each URI location by access method
	/// into collectionCAIssuers or collectionOCSP. Locations that are not URIs, and methods
	/// matching neither resource OID, are dropped.
	/// </summary>
	private static StringArrayPair ToStringArrayPair(Org.BouncyCastle.Asn1.Asn1Object rawData)
	{
		var collectionCAIssuers = new List<string>();
		var collectionOCSP = new List<string>();

		foreach (Org.BouncyCastle.Asn1.X509.AccessDescription accessDescription in Org.BouncyCastle.Asn1.X509.AuthorityInformationAccess.GetInstance(rawData).GetAccessDescriptions())
		{
			Org.BouncyCastle.Asn1.X509.GeneralName generalName = accessDescription.AccessLocation;
			if (generalName.TagNo != 6)
				continue;

			string accessMethod = accessDescription.AccessMethod.Id;
			if (accessMethod == ResourceStrings.ResolveString(1898329402))
				collectionCAIssuers.Add(GetIA5String(generalName));
			else if (accessMethod == ResourceStrings.ResolveString(1898329379))
				collectionOCSP.Add(GetIA5String(generalName));
		}

		return StringArrayPair.Create(collectionCAIssuers.ToArray(), collectionOCSP.ToArray());
	}

	/// <summary>
	/// The name is kept only when it is a URI; otherwise OptionalString.Create receives null.
	/// </summary>
	private static OptionalString ToOptionalString(Org.BouncyCastle.Asn1.Asn1Object rawData)
	{
		string uri = null;
		Org.BouncyCastle.Asn1.X509.GeneralName generalName = Org.BouncyCastle.Asn1.X509.GeneralName.GetInstance(rawData);

		if (generalName.TagNo == 6)
			uri = GetIA5String(generalName);

		return OptionalString.Create(uri);
	}

	/// <summary>
	/// The inverse of ToRawDataCollections: non-empty lists are written as explicit tags 0 and 1,
	/// and when both are empty the result is an empty sequence.
	/// </summary>
	private static Org.BouncyCastle.Asn1.DerSequence ToDerSequence(RawDataCollections commitmentTypeIndication)
	{
		var itemVector = new Org.BouncyCastle.Asn1.Asn1EncodableVector();

		if (commitmentTypeIndication.GetPrimaryBlobs().Count > 0)
			itemVector.Add(new Org.BouncyCastle.Asn1.DerTaggedObject(true, 0, new Org.BouncyCastle.Asn1.DerSequence(commitmentTypeIndication.GetPrimaryBlobs().Select(attribute => Org.BouncyCastle.Asn1.Asn1Object.FromByteArray(attribute)).ToArray())));

		if (commitmentTypeIndication.GetSecondaryBlobs().Count > 0)
			itemVector.Add(new Org.BouncyCastle.Asn1.DerTaggedObject(true, 1, new Org.BouncyCastle.Asn1.DerSequence(commitmentTypeIndication.GetSecondaryBlobs().Select(attribute => Org.BouncyCastle.Asn1.Asn1Object.FromByteArray(attribute)).ToArray())));

		return new Org.BouncyCastle.Asn1.DerSequence(itemVector);
	}

	private static Org.BouncyCastle.Asn1.Esf.SignaturePolicyId ToSignaturePolicyId(EmbeddedResource3 policyIdentifier)
	{
		// Null glyphs write a policy without qualifiers, matching the null produced when reading.
		var qualifiers = policyIdentifier.GetGlyphs() != null ? Array.ConvertAll(policyIdentifier.GetGlyphs(), ToQualifierInfo) : null;
		// The hash algorithm identifier is written without parameters, and the hash value as a DER
		// octet string.
		return new Org.BouncyCastle.Asn1.Esf.SignaturePolicyId(new Org.BouncyCastle.Asn1.DerObjectIdentifier(policyIdentifier.GetKey()), new Org.BouncyCastle.Asn1.Esf.OtherHashAlgAndValue(new Org.BouncyCastle.Asn1.X509.AlgorithmIdentifier(new Org.BouncyCastle.Asn1.DerObjectIdentifier(policyIdentifier.GetLabel())), new Org.BouncyCastle.Asn1.DerOctetString(policyIdentifier.GetData())), qualifiers);
	}

	/// <summary>
	/// Three qualifier OIDs from the resource table become text, indexed and localized descriptors;
	/// any other qualifier is kept as its OID plus raw DER.
	/// </summary>
	private static ContentDescriptor ToSignaturePolicyQualifier(Org.BouncyCastle.Asn1.Esf.SigPolicyQualifierInfo qualifierInfo)
	{
		string policyQualifierId = qualifierInfo.SigPolicyQualifierId.Id;
		if (policyQualifierId == ResourceStrings.ResolveString(1898328092))
			return ContentDescriptor.CreateText(((Org.BouncyCastle.Asn1.DerIA5String)qualifierInfo.SigQualifierData).GetString());
		else if (policyQualifierId == ResourceStrings.ResolveString(1898328124))
		{
			Org.BouncyCastle.Asn1.Asn1Sequence sequence = (Org.BouncyCastle.Asn1.Asn1Sequence)qualifierInfo.SigQualifierData;

			// The notice reference is the optional first element, and explicit text follows it
			// when present.
			Org.BouncyCastle.Asn1.Asn1Sequence noticeRef = sequence.Count > 0 ? sequence[0] as Org.BouncyCastle.Asn1.Asn1Sequence : null;
			string noticeRefOrg = noticeRef != null ? Org.BouncyCastle.Asn1.X509.DisplayText.GetInstance(noticeRef[0]).GetString() : null;
			// IntValueExact throws when a notice number does not fit in an int.
			int[] noticeRefStructure = noticeRef != null ? ((Org.BouncyCastle.Asn1.Asn1Sequence)noticeRef[1]).Cast<Org.BouncyCastle.Asn1.DerInteger>().Select(index => index.IntValueExact).ToArray() : null;

			int explicitTextIndex = noticeRef != null ? 1 : 0;
			string explicitText = sequence.Count > explicitTextIndex ? Org.BouncyCastle.Asn1.X509.DisplayText.GetInstance(sequence[explicitTextIndex]).GetString() : null;

			return ContentDescriptor.CreateIndexed(noticeRefOrg, noticeRefStructure, explicitText);
		}
		else if (policyQualifierId == ResourceStrings.ResolveString(1898328156))
		{
			string qualifierIdText = null;
			string qualifierIdDesc = null;

			// The qualifier data is either an OID, stored in the first slot, or an IA5String,
			// stored in the second; ToQualifierInfo reverses this through GetLocale and
			// GetDescription.
			if (qualifierInfo.SigQualifierData is Org.BouncyCastle.Asn1.DerObjectIdentifier qualifierData)
				qualifierIdText = qualifierData.Id;
			else
				qualifierIdDesc = ((Org.BouncyCastle.Asn1.DerIA5String)qualifierInfo.SigQualifierData).GetString();

			return ContentDescriptor.CreateLocalized(qualifierIdText, qualifierIdDesc);
		}

		return ContentDescriptor.CreateBinary(policyQualifierId, qualifierInfo.SigQualifierData.GetDerEncoded());
	}

	/// <summary>
	/// The inverse of ToSignaturePolicyQualifier. The descriptor's kind is written as the qualifier
	/// OID, so it must be dotted OID text.
	/// </summary>
	private static Org.BouncyCastle.Asn1.Esf.SigPolicyQualifierInfo ToQualifierInfo(ContentDescriptor qualifier)
	{
		string kind = qualifier.GetKind();
		if (kind == ResourceStrings.ResolveString(1898328092))
		{
			// The true flag validates the text, so characters outside IA5 cause an exception
			// instead of a wrong encoding.
			return new Org.BouncyCastle.Asn1.Esf.SigPolicyQualifierInfo(new Org.BouncyCastle.Asn1.DerObjectIdentifier(qualifier.GetKind()), new Org.BouncyCastle.Asn1.DerIA5String(qualifier.GetText(), true));
		}
		else if (kind == ResourceStrings.ResolveString(1898328124))
		{
			var vector = new Org.BouncyCastle.Asn1.Asn1EncodableVector();
			// The notice reference is written only when a name is set, and GetIndices must then
			// return an array, since ConvertAll rejects null.
			if (qualifier.GetName() != null)
			{
				Org.BouncyCastle.Asn1.Asn1Encodable[] indices = Array.ConvertAll(qualifier.GetIndices(), index => new Org.BouncyCastle.Asn1.DerInteger(index));
				vector.Add(new Org.BouncyCastle.Asn1.DerSequence(new Org.BouncyCastle.Asn1.X509.DisplayText(qualifier.GetName()), new Org.BouncyCastle.Asn1.DerSequence(indices)));
			}

			if (qualifier.GetPath() != null)
				vector.Add(new Org.BouncyCastle.Asn1.X509.DisplayText(qualifier.GetPath()));

			return new Org.BouncyCastle.Asn1.Esf.SigPolicyQualifierInfo(new Org.BouncyCastle.Asn1.DerObjectIdentifier(qualifier.GetKind()), new Org.BouncyCastle.Asn1.DerSequence(vector));
		}
		else if (kind == ResourceStrings.ResolveString(1898328156))
		{
			return new Org.BouncyCastle.Asn1.Esf.SigPolicyQualifierInfo(
				new Org.BouncyCastle.Asn1.DerObjectIdentifier(qualifier.GetKind()),
				qualifier.GetLocale() == null ? new Org.BouncyCastle.Asn1.DerIA5String(qualifier.GetDescription(), true) : (Org.BouncyCastle.Asn1.Asn1Encodable)new Org.BouncyCastle.Asn1.DerObjectIdentifier(qualifier.GetLocale()));
		}

		// Unrecognised kinds write back their stored raw data, which must hold a complete DER
		// value.
		return new Org.BouncyCastle.Asn1.Esf.SigPolicyQualifierInfo(new Org.BouncyCastle.Asn1.DerObjectIdentifier(qualifier.GetKind()), Org.BouncyCastle.Asn1.Asn1Object.FromByteArray(qualifier.GetData()));
	}

	/// <summary>
	/// Supplies the caller's signed attributes and adds the content-type and message-digest
	/// attributes that CMS requires when signed attributes are present.
	/// </summary>
	private sealed class SignedAttributeGenerator : Org.BouncyCastle.Cms.CmsAttributeTableGenerator
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Org.BouncyCastle.Asn1.Cms.AttributeTable attributes;

		public SignedAttributeGenerator(Org.BouncyCastle.Asn1.Cms.AttributeTable attributes)
		{
			this.attributes = attributes;
		}

		public Org.BouncyCastle.Asn1.Cms.AttributeTable GetAttributes(IDictionary<Org.BouncyCastle.Cms.CmsAttributeTableParameter, object> parameters)
		{
			// Attributes supplied by the caller take precedence: the two checks below only fill in
			// missing entries and never overwrite them.
			IDictionary<Org.BouncyCastle.Asn1.DerObjectIdentifier, object> attributeTable = attributes == null ? new Dictionary<Org.BouncyCastle.Asn1.DerObjectIdentifier, object>() : attributes.ToDictionary();

			// Content type is added only when the generator passes one in the parameters.
			if (!attributeTable.ContainsKey(Org.BouncyCastle.Asn1.Cms.CmsAttributes.ContentType) && parameters.TryGetValue(Org.BouncyCastle.Cms.CmsAttributeTableParameter.ContentType, out object contentType))
			{
				Org.BouncyCastle.Asn1.Cms.Attribute contentTypeAttribute = new Org.BouncyCastle.Asn1.Cms.Attribute(Org.BouncyCastle.Asn1.Cms.CmsAttributes.ContentType, new Org.BouncyCastle.Asn1.DerSet((Org.BouncyCastle.Asn1.DerObjectIdentifier)contentType));
				attributeTable[contentTypeAttribute.AttrType] = contentTypeAttribute;
			}

			if (!attributeTable.ContainsKey(Org.BouncyCastle.Asn1.Cms.CmsAttributes.MessageDigest))
			{
				// The digest parameter must be present; the dictionary indexer throws if the CMS
				// generator did not supply it.
				byte[] messageDigest = (byte[])parameters[Org.BouncyCastle.Cms.CmsAttributeTableParameter.Digest];
				Org.BouncyCastle.Asn1.Cms.Attribute messageDigestAttribute = new Org.BouncyCastle.Asn1.Cms.Attribute(Org.BouncyCastle.Asn1.Cms.CmsAttributes.MessageDigest, new Org.BouncyCastle.Asn1.DerSet(new Org.BouncyCastle.Asn1.DerOctetString(messageDigest)));
				attributeTable[messageDigestAttribute.AttrType] = messageDigestAttribute;
			}

			return new Org.BouncyCastle.Asn1.Cms.AttributeTable(attributeTable);
		}
	}

	/// <summary>
	/// Gives the CMS generator the certificates of the collected signer identities. The HashSet
	/// keeps each identity once by SignerProvider equality, and enumeration order follows the set,
	/// not insertion.
	/// </summary>
	internal sealed class CertificateStore : Org.BouncyCastle.Utilities.Collections.IStore<Org.BouncyCastle.X509.X509Certificate>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly HashSet<SignerProvider> identities = new HashSet<SignerProvider>();

		public CertificateStore()
		{
		}

		public void AddCertificateHolder(SignerProvider identity)
		{
			identities.Add(identity);
		}

		/// <summary>
		/// A null selector returns every certificate; otherwise only those the selector matches. A
		/// new list is built on each call.
		/// </summary>
		public IEnumerable<Org.BouncyCastle.X509.X509Certificate> EnumerateMatches(Org.BouncyCastle.Utilities.Collections.ISelector<Org.BouncyCastle.X509.X509Certificate> selector)
		{
			List<Org.BouncyCastle.X509.X509Certificate> result = new List<Org.BouncyCastle.X509.X509Certificate>();

			foreach (SignerProvider identity in identities)
			{
				Org.BouncyCastle.X509.X509Certificate certificate = identity.KeyPair.Value;
				if (selector == null || selector.Match(certificate))
					result.Add(certificate);
			}

			return result;
		}
	}
}
