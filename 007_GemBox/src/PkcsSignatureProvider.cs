/*
 * Maps the abstract CryptoProvider operations onto the platform's SignedCms, CmsSigner and
 * X509Certificate2 types. Operations it implements wrap each ICertificateSource in a
 * CertificateWrapper inside a using block or try/finally, and report results and failures as
 * OperationResult values. Operations it does not implement return NotSupported or NotAvailable.
 * Signing builds a CmsSigner from a digest, certificates and attributes; verifying and parsing
 * decode a SignedCms; helper methods convert attributes between CmsAttribute and
 * CryptographicAttributeObject. Two SignerInfo accessors are bound by reflection in the static
 * constructor, and ParseHeader checks them before DecodeSignInfo relies on them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;

internal sealed class PkcsSignatureProvider : CryptoProvider
{
	/// <summary>
	/// Maps a digest algorithm name to the byte prefix that DeriveKey places in front of the
	/// supplied data. A name missing from this table makes DeriveKey fail with
	/// NotSupportedException.
	/// </summary>
	private static readonly Dictionary<string, byte[]> DigestAlgorithmPrefixes = new Dictionary<string, byte[]>
	{
		{StringPool.GetString(-1530269785), new byte[] { 48, 32, 48, 12, 6, 8, 42, 134, 72, 134, 247, 13, 2, 5, 5, 0, 4, 16 } },
		{StringPool.GetString(-1530269751), new byte[] { 48, 33, 48, 9, 6, 5, 43, 14, 3, 2, 26, 5, 0, 4, 20 } },
		{StringPool.GetString(-1530273551), new byte[] { 48, 49, 48, 13, 6, 9, 96, 134, 72, 1, 101, 3, 4, 2, 1, 5, 0, 4, 32 } },
		{StringPool.GetString(-1530269732), new byte[] { 48, 65, 48, 13, 6, 9, 96, 134, 72, 1, 101, 3, 4, 2, 2, 5, 0, 4, 48 } },
		{StringPool.GetString(-1530269743), new byte[] { 48, 81, 48, 13, 6, 9, 96, 134, 72, 1, 101, 3, 4, 2, 3, 5, 0, 4, 64 } },
	};

	/// <summary>
	/// ExportStream, VerifySignature and CreateCertificate check this flag and return NotAvailable
	/// when it is false.
	/// </summary>
	private static readonly bool IsSupported = true;

	/// <summary>
	/// Set in the static constructor only when SignerInfo exposes a public, Oid-typed
	/// SignatureAlgorithm property. Otherwise it stays null, and ParseHeader then reports
	/// NotSupported.
	/// </summary>
	private static readonly Func<SignerInfo, Oid>? GetDigestAlgorithmOid;
	/// <summary>
	/// Set only when SignerInfo has a public parameterless GetSignature method; a null value also
	/// makes ParseHeader report NotSupported.
	/// </summary>
	private static readonly Func<SignerInfo, byte[]>? GetSignatureValue;

	/// <summary>
	/// Calling these members through delegates found by reflection lets the class run where
	/// SignerInfo lacks them. The delegates are open-instance: the SignerInfo is passed as their
	/// first argument.
	/// </summary>
	static PkcsSignatureProvider()
	{
		var signerInfoType = typeof(SignerInfo);

		var digestAlgorithmProperty = signerInfoType.GetProperty("SignatureAlgorithm", BindingFlags.Instance | BindingFlags.Public, null, typeof(Oid), Type.EmptyTypes, null);

		if (digestAlgorithmProperty is object)
			GetDigestAlgorithmOid = (Func<SignerInfo, Oid>)Delegate.CreateDelegate(typeof(Func<SignerInfo, Oid>), digestAlgorithmProperty.GetGetMethod());

		var getSignatureMethod = signerInfoType.GetMethod("GetSignature", BindingFlags.Instance | BindingFlags.Public, null, Type.EmptyTypes, null);

		if (getSignatureMethod is object)
			GetSignatureValue = (Func<SignerInfo, byte[]>)Delegate.CreateDelegate(typeof(Func<SignerInfo, byte[]>), getSignatureMethod);
	}

	public override string GetDisplayName()
	{
		return StringPool.GetString(-1530271298);
	}

	public override string GetShortName()
	{
		return StringPool.GetString(-1530271274);
	}

	/// <summary>
	/// Reads HasPrivateKey and the certificate details while the wrapper is still open; the using
	/// block disposes the wrapper once the result has been built.
	/// </summary>
	protected override OperationResult<SecurityOption> TryGetKeyPair(ICertificateSource source)
	{
		using (var certificate = new CertificateWrapper(source))
			return new OperationResult<SecurityOption>(new SecurityOption(certificate.GetCertificate().HasPrivateKey, GetCertificateFileInfo(certificate.GetCertificate())));
	}

	protected override OperationResult<CertificateInfo2> TryGetSecretKey(ICertificateSource source)
	{
		using (var certificate = new CertificateWrapper(source))
			return new OperationResult<CertificateInfo2>(GetCertificateFileInfo(certificate.GetCertificate()));
	}

	/// <summary>
	/// Imports every certificate from the collection bytes and converts each one, in import order,
	/// to a CertificateInfo2. Each certificate is then Reset to release its resources, because only
	/// the converted info is returned.
	/// </summary>
	protected override OperationResult<CertificateInfo2[]> DecodeSlotArray(byte[] collectionData)
	{
		var certificateCollection = new X509Certificate2Collection();

		certificateCollection.Import(collectionData);

		var fileInfos = new CertificateInfo2[certificateCollection.Count];

		for (var i = 0; i < fileInfos.Length; i++)
		{
			var certificate = certificateCollection[i];
			fileInfos[i] = GetCertificateFileInfo(certificate);
			certificate.Reset();
		}

		return new OperationResult<CertificateInfo2[]>(fileInfos);
	}

	protected override OperationResult<BinaryEncodable> DecodePublicKey(byte[] fileData)
	{
		return new OperationResult<BinaryEncodable>(OperationStatus.NotSupported);
	}

	protected override OperationResult<ContentProvider> GetPrivateKeyFileInfo(byte[] fileData)
	{
		return new OperationResult<ContentProvider>(OperationStatus.NotSupported);
	}

	protected override OperationResult<byte[]> EncryptKey(CertificateInfo2 fileInfo, string password, bool isNativeFormat)
	{
		return new OperationResult<byte[]>(OperationStatus.NotAvailable);
	}

	/// <summary>
	/// Returns NotSupported when the primary entry reports CanSerialize, and this check comes
	/// before the IsSupported check. Otherwise the private SignData overload builds the CMS.
	/// </summary>
	protected override OperationResult<byte[]> ExportStream(RecordInfo options, Stream dataStream, bool isDetachedSignature)
	{
		if (options.GetPrimaryEntry().CanSerialize())
			return new OperationResult<byte[]>(OperationStatus.NotSupported);

		if (!IsSupported)
			return new OperationResult<byte[]>(OperationStatus.NotAvailable);

		return SignData(options, dataStream, isDetachedSignature);
	}

	protected override OperationResult<bool> VerifySignature(byte[] fileData, Stream dataStream)
	{
		if (!IsSupported)
			return new OperationResult<bool>(OperationStatus.NotAvailable);

		return VerifySignatureCMS(fileData, dataStream);
	}

	protected override OperationResult<byte[]> EncryptForRecipients(byte[] fileData, ICollection<CmsAttribute> unsignedAttributes)
	{
		return new OperationResult<byte[]>(OperationStatus.NotSupported);
	}

	/// <summary>
	/// Signing-certificate parsing is not offered. Decoding also needs both reflected SignerInfo
	/// delegates, because ReadSignerInfo calls them with the null-forgiving operator.
	/// </summary>
	protected override OperationResult<ParsedRecord> ParseHeader(byte[] fileData, bool reencode, bool parseSigningCertificates)
	{
		if (parseSigningCertificates)
			return new OperationResult<ParsedRecord>(OperationStatus.NotSupported);

		if (GetDigestAlgorithmOid is null || GetSignatureValue is null)
			return new OperationResult<ParsedRecord>(OperationStatus.NotSupported);

		return DecodeSignInfo(fileData, reencode);
	}

	protected override OperationResult<AlgorithmIdentifier2> DecodeBlob(byte[] encodedData)
	{
		return new OperationResult<AlgorithmIdentifier2>(OperationStatus.NotSupported);
	}

	protected override OperationResult<X509Certificate2> CreateCertificate(CspParameters cardParameters)
	{
		if (!IsSupported)
			return new OperationResult<X509Certificate2>(OperationStatus.NotAvailable);

		return ReadCertificateFromCard(cardParameters);
	}

	/// <summary>
	/// Copies the table prefix and then the data into a new array. For example, a 4-byte prefix and
	/// 3 bytes of data give 7 bytes, with the prefix first. An unknown name gives a failed result
	/// holding a NotSupportedException whose message is formatted with that name.
	/// </summary>
	protected override OperationResult<byte[]> DeriveKey(string algorithmName, byte[] data)
	{
		if (DigestAlgorithmPrefixes.TryGetValue(algorithmName, out var prefix))
		{
			var hashData = new byte[prefix.Length + data.Length];

			Buffer.BlockCopy(prefix, 0, hashData, 0, prefix.Length);
			Buffer.BlockCopy(data, 0, hashData, prefix.Length, data.Length);

			return new OperationResult<byte[]>(hashData);
		}

		return new OperationResult<byte[]>(new NotSupportedException(
			string.Format(CultureInfo.InvariantCulture, StringPool.GetString(-1530268114), algorithmName)));
	}

	protected override OperationResult<byte[]> AgreeSecret(byte[] privateKey, byte[] otherPublicKey, DsaEncodingKind encodingKind)
	{
		return new OperationResult<byte[]>(OperationStatus.NotSupported);
	}

	protected override OperationResult<object> DeserializeValue(byte[] data, Type objectType)
	{
		return new OperationResult<object>(OperationStatus.NotSupported);
	}

	protected override OperationResult<byte[]> SerializeValue(object obj, bool ignorePolicy)
	{
		return new OperationResult<byte[]>(OperationStatus.NotSupported);
	}

	protected override OperationResult<byte[]> SignData(TimeStampRequestSource options, byte[] hashedRequest, string signatureAlgorithmName, string signatureAlgorithmOid, byte[] encodedSignature, bool ignorePolicy, X509ExtensionCollection extensions)
	{
		return new OperationResult<byte[]>(OperationStatus.NotSupported);
	}

	protected override OperationResult<byte[]> ExportKeyPair(OcspRequestSource options, string subjectName, ICertificateSource subject, ICertificateSource issuer, string signatureAlgorithmName)
	{
		return new OperationResult<byte[]>(OperationStatus.NotSupported);
	}

	/// <summary>
	/// Hashes dataToSign with the named algorithm, then signs that hash with the certificate. A
	/// missing private key gives Error; a null signature, or a NotSupportedException from hashing
	/// or signing, gives NotSupported.
	/// </summary>
	protected override OperationResult<byte[]> WrapKey(byte[] dataToSign, ICertificateSource source, string signatureAlgorithmName, object? signatureOptions)
	{
		using (var certificate = new CertificateWrapper(source))
		{
			if (!certificate.GetCertificate().HasPrivateKey)
				return new OperationResult<byte[]>(OperationStatus.Error);

			try
			{
				var signatureData = CertificateKeyExtensions.SignData(certificate.GetCertificate(), HashAlgorithms.ComputeHash(signatureAlgorithmName, dataToSign), signatureAlgorithmName, signatureOptions);

				return signatureData is object ? new OperationResult<byte[]>(signatureData) : new OperationResult<byte[]>(OperationStatus.NotSupported);
			}
			catch (NotSupportedException)
			{
				return new OperationResult<byte[]>(OperationStatus.NotSupported);
			}
		}
	}

	/// <summary>
	/// One specific algorithm name is refused at the start with NotSupported. For any other name,
	/// the data is hashed with that algorithm and checked against signedData through
	/// VerifySignedData, and a NotSupportedException maps to NotSupported.
	/// </summary>
	protected override OperationResult<bool> VerifySignature(byte[] dataToVerify, byte[] signedData, ICertificateSource source, string algorithmName, object? signatureOptions)
	{
		if (algorithmName == StringPool.GetString(-1530269767))
			return new OperationResult<bool>(OperationStatus.NotSupported);

		using (var certificate = new CertificateWrapper(source))
		{
			try
			{
				return new OperationResult<bool>(CertificateKeyExtensions.VerifySignedData(certificate.GetCertificate(), HashAlgorithms.ComputeHash(algorithmName, dataToVerify), signedData, algorithmName, signatureOptions));
			}
			catch (NotSupportedException)
			{
				return new OperationResult<bool>(OperationStatus.NotSupported);
			}
		}
	}

	protected override OperationResult<byte[]> CreateSignedCertificate(string subjectName, object subjectKey, ICertificateSource issuer, DateTimeOffset notBefore, DateTimeOffset notAfter, byte[] serialNumber, X509ExtensionCollection extensions, string signatureAlgorithmName, object signatureOptions)
	{
		return new OperationResult<byte[]>(OperationStatus.NotSupported);
	}

	protected override OperationResult<object> DeriveSharedSecret(byte[] privateKey, byte[] otherPublicKey)
	{
		return new OperationResult<object>(OperationStatus.NotSupported);
	}

	/// <summary>
	/// Copies the subject and issuer names as raw bytes, then the serial number, validity dates,
	/// public key OID, each extension's OID, critical flag and raw data, and the raw certificate.
	/// The eighth constructor argument is always passed as null.
	/// </summary>
	private static CertificateInfo2 GetCertificateFileInfo(X509Certificate2 certificate)
	{
		var certificateExtensions = certificate.Extensions;
		var extensions = new CertExtension[certificateExtensions.Count];

		for (var i = 0; i < extensions.Length; i++)
		{
			var extension = certificateExtensions[i];
			extensions[i] = new CertExtension(extension.Oid.Value, extension.Critical, extension.RawData);
		}

		return new CertificateInfo2(
			new DistinguishedName(certificate.SubjectName.RawData),
			new DistinguishedName(certificate.IssuerName.RawData),
			certificate.SerialNumber,
			certificate.NotBefore,
			certificate.NotAfter,
			certificate.PublicKey.Oid!,
			extensions,
			null,
			certificate.RawData);
	}

	/// <summary>
	/// Builds and encodes a CMS signature over the stream contents. Two public key algorithms are
	/// refused with NotSupported, one of them only when the tag matches a specific value. The
	/// digest is looked up from the title, or from a default name when the title is null; an
	/// unknown name becomes an InvalidOperationException result.
	/// </summary>
	private static OperationResult<byte[]> SignData(RecordInfo options, Stream dataStream, bool isDetachedSignature)
	{
		CertificateWrapper? signer = null;
		HashSet<CertificateWrapper>? distinctCertificates = null;

		try
		{
			signer = new CertificateWrapper(options.GetPrimaryEntry());

			var publicKeyAlgorithm = signer.GetCertificate().PublicKey.Oid.Value;

			if (publicKeyAlgorithm == StringPool.GetString(-1530273755) && options.GetTag()?.ToString() == StringPool.GetString(-1530273530))
				return new OperationResult<byte[]>(OperationStatus.NotSupported);

			if (publicKeyAlgorithm == StringPool.GetString(-1530273668))
				return new OperationResult<byte[]>(OperationStatus.NotSupported);

			var digestAlgorithm = HashAlgorithms.OidMap.GetOidByName(options.GetTitle() ?? StringPool.GetString(-1530273551));

			if (digestAlgorithm is null)
				return new OperationResult<byte[]>(new InvalidOperationException(
					string.Format(CultureInfo.InvariantCulture, StringPool.GetString(-1530270378), options.GetTitle())));

			// A CspParameters key source identifies the signer by SubjectKeyIdentifier; any other
			// key source uses IssuerAndSerialNumber.
			var isDefaultPrivateKey = options.GetPrimaryEntry().Content() is CspParameters;

			// IncludeOption.None stops CmsSigner from adding certificates on its own; the block
			// below adds the chosen certificates explicitly.
			var cmsSigner = new CmsSigner(
				isDefaultPrivateKey ? SubjectIdentifierType.SubjectKeyIdentifier : SubjectIdentifierType.IssuerAndSerialNumber, signer.GetCertificate())
			{
				IncludeOption = X509IncludeOption.None,
				DigestAlgorithm = digestAlgorithm
			};

			// Certificates are collected only when the signer itself must be embedded (a non-CSP
			// key) or when extra entries exist. The HashSet drops duplicates using
			// CertificateWrapper equality. A rejected duplicate is disposed immediately, because
			// the finally block disposes only members of the set.
			if (!isDefaultPrivateKey || options.GetEntries().Count > 0)
			{
				distinctCertificates = new HashSet<CertificateWrapper>();

				if (!isDefaultPrivateKey)
					distinctCertificates.Add(signer);

				foreach (ICertificateSource item in options.GetEntries())
				{
					var certificate = new CertificateWrapper(item);

					if (!distinctCertificates.Add(certificate))
						certificate.Dispose();
				}

				foreach (var certificate in distinctCertificates)
					cmsSigner.Certificates.Add(certificate.GetCertificate());
			}

			foreach (CmsAttribute item in options.GetInputs())
				cmsSigner.SignedAttributes.Add(ToCryptographicAttributeObject(item));

			foreach (CmsAttribute item in options.GetOutputs())
				cmsSigner.UnsignedAttributes.Add(ToCryptographicAttributeObject(item));

			// The content is the stream's buffer or a copy of it; isDetachedSignature decides
			// whether Encode leaves that content out of the output.
			var signedCms = new SignedCms(new ContentInfo(StreamExtensions2.GetBufferOrCopy(dataStream)), isDetachedSignature);

			// Passing false as the silent argument allows the key's provider to show a user prompt
			// while signing.
			signedCms.ComputeSignature(cmsSigner, false);

			return new OperationResult<byte[]>(signedCms.Encode());
		}
		finally
		{
			if (signer is object)
				signer.Dispose();

			if (distinctCertificates is object)
			{
				foreach (var certificate in distinctCertificates)
					certificate.Dispose();
			}
		}
	}

	/// <summary>
	/// With a stream, the SignedCms is detached and takes its content from the stream; without one,
	/// the content must be embedded in fileData. Only the signature is checked, not the certificate
	/// chain. A CryptographicException whose message contains the given code becomes false, except
	/// when there is a single signer with one specific key algorithm and a digest other than one
	/// specific OID, which returns NotSupported. Other exceptions propagate.
	/// </summary>
	private static OperationResult<bool> VerifySignatureCMS(byte[] fileData, Stream? dataStream)
	{
		SignedCms? signedCms = null;

		try
		{
			signedCms = new SignedCms(new ContentInfo(dataStream is object ? StreamExtensions2.GetBufferOrCopy(dataStream) : Array.Empty<byte>()), detached: dataStream is object);
			signedCms.Decode(fileData);

			try
			{
				signedCms.CheckSignature(verifySignatureOnly: true);
				return new OperationResult<bool>(true);
			}
			catch (CryptographicException exception) when (exception.Message.Contains("0x80090006"))
			{
				if (signedCms.SignerInfos.Count == 1)
				{
					var signerInfo = signedCms.SignerInfos[0];

					if (signerInfo?.Certificate.PublicKey.Oid.Value == StringPool.GetString(-1530273726) &&
						signerInfo.DigestAlgorithm.Value != StringPool.GetString(-1530270694))
					{
						return new OperationResult<bool>(OperationStatus.NotSupported);
					}
				}

				return new OperationResult<bool>(false);
			}
		}
		finally
		{
			// Decoded certificates are Reset in finally, so their resources are released even when
			// decoding or checking throws.
			if (signedCms is object)
			{
				foreach (var certificate in signedCms.Certificates)
					certificate.Reset();
			}
		}
	}

	/// <summary>
	/// Decodes a CMS with embedded content, appends the given attributes to the first signer's
	/// unsigned attributes, and re-encodes the result.
	/// </summary>
	private static OperationResult<byte[]> AddSignaturesToCMS(byte[] fileData, ICollection<CmsAttribute> unsignedAttributes)
	{
		SignedCms? signedCms = null;

		try
		{
			signedCms = new SignedCms(new ContentInfo(Array.Empty<byte>()), detached: false);
			signedCms.Decode(fileData);

			var signerInfo = signedCms.SignerInfos[0];

			foreach (var item in unsignedAttributes)
				signerInfo.UnsignedAttributes.Add(ToCryptographicAttributeObject(item));

			return new OperationResult<byte[]>(signedCms.Encode());
		}
		finally
		{
			if (signedCms is object)
			{
				foreach (var certificate in signedCms.Certificates)
					certificate.Reset();
			}
		}
	}

	/// <summary>
	/// Removes duplicate embedded certificates using X509Certificate2 as the key, wrapping the raw
	/// bytes of each first occurrence in a SecureBlob and resetting repeats. The blob array goes
	/// into the record, and ReadSignerInfo uses the dictionary to map each signer's certificate to
	/// its blob; it indexes the dictionary only when a signer has a Certificate. The input bytes
	/// are returned unless reencode asks for a fresh Encode.
	/// </summary>
	private static OperationResult<ParsedRecord> DecodeSignInfo(byte[] fileData, bool reencode)
	{
		SignedCms signedCms;
		Dictionary<X509Certificate2, ICertificateSource>? certificateByKey = null;

		try
		{
			signedCms = new SignedCms(new ContentInfo(Array.Empty<byte>()), detached: false);
			signedCms.Decode(fileData);

			ICertificateSource[] certificates;

			if (signedCms.Certificates.Count > 0)
			{
				certificateByKey = new Dictionary<X509Certificate2, ICertificateSource>();

				foreach (var item in signedCms.Certificates)
				{
					if (!certificateByKey.ContainsKey(item))
						certificateByKey.Add(item, new SecureBlob(item.RawData));
					else
						item.Reset();
				}

				certificates = new ICertificateSource[certificateByKey.Count];
				certificateByKey.Values.CopyTo(certificates, 0);
			}
			else
				certificates = Array.Empty<ICertificateSource>();

			var signerInfos = new Attribute2[signedCms.SignerInfos.Count];

			for (var i = 0; i < signerInfos.Length; i++)
				signerInfos[i] = ReadSignerInfo(signedCms.SignerInfos[i], certificateByKey!);

			return new OperationResult<ParsedRecord>(new ParsedRecord(
				signedCms.Version,
				new ContentHeader(signedCms.ContentInfo.ContentType.Value!, signedCms.ContentInfo.Content),
				certificates,
				signerInfos,
				reencode ? signedCms.Encode() : fileData));
		}
		finally
		{
			// Resets the kept certificates at the end, since the SecureBlob values already hold
			// their raw bytes.
			if (certificateByKey is object)
			{
				foreach (var item in certificateByKey.Keys)
					item.Reset();
			}
		}
	}

	/// <summary>
	/// Returns the Certificate property of a CmsSigner built from the given CSP parameters.
	/// </summary>
	private static OperationResult<X509Certificate2> ReadCertificateFromCard(CspParameters parameters)
	{
		return new OperationResult<X509Certificate2>(new CmsSigner(parameters).Certificate);
	}

	/// <summary>
	/// Flattens a SignerInfo into an Attribute2. The boolean is true when the signer is identified
	/// by subject key identifier, and the certificate is replaced by its SecureBlob from the
	/// dictionary. The signature algorithm and signature bytes come from the reflected delegates.
	/// </summary>
	private static Attribute2 ReadSignerInfo(SignerInfo signerInfo, Dictionary<X509Certificate2, ICertificateSource> certificateDictionary)
	{
		return new Attribute2(
			signerInfo.Version,
			signerInfo.SignerIdentifier.Type == SubjectIdentifierType.SubjectKeyIdentifier,
			signerInfo.Certificate is object ? certificateDictionary[signerInfo.Certificate] : null,
			signerInfo.DigestAlgorithm.Value!,
			ToCryptographicAttribute(signerInfo.SignedAttributes),
			GetDigestAlgorithm(signerInfo).Value!,
			GetSignature(signerInfo),
			ToCryptographicAttribute(signerInfo.UnsignedAttributes),
			null);
	}

	/// <summary>
	/// Keeps the attribute's OID string and the raw encoded bytes of each of its values.
	/// </summary>
	private static CmsAttribute ToCryptographicAttribute(CryptographicAttributeObject cryptographicAttributeObject)
	{
		var values = new byte[cryptographicAttributeObject.Values.Count][];

		for (var i = 0; i < values.Length; i++)
			values[i] = cryptographicAttributeObject.Values[i].RawData;

		return new CmsAttribute(cryptographicAttributeObject.Oid.Value!, values);
	}

	/// <summary>
	/// Wraps each stored value as AsnEncodedData tagged with the attribute OID, which reverses the
	/// conversion above.
	/// </summary>
	private static CryptographicAttributeObject ToCryptographicAttributeObject(CmsAttribute cryptographicAttribute)
	{
		var oid = cryptographicAttribute.GetOid();
		var encodedValues = new AsnEncodedDataCollection();

		for (var i = 0; i < cryptographicAttribute.GetValues().Count; i++)
			encodedValues.Add(new AsnEncodedData(oid, cryptographicAttribute.GetValues()[i]));

		return new CryptographicAttributeObject(cryptographicAttribute.GetOid(), encodedValues);
	}

	/// <summary>
	/// An empty collection returns the shared empty array instead of allocating a new one.
	/// </summary>
	private static CmsAttribute[] ToCryptographicAttribute(CryptographicAttributeObjectCollection cryptographicAttributeCollection)
	{
		if (cryptographicAttributeCollection.Count == 0)
			return Array.Empty<CmsAttribute>();

		var attributes = new CmsAttribute[cryptographicAttributeCollection.Count];

		for (var i = 0; i < attributes.Length; i++)
			attributes[i] = ToCryptographicAttribute(cryptographicAttributeCollection[i]);

		return attributes;
	}

	/// <summary>
	/// Uses the null-forgiving operator, so it is only valid after ParseHeader has confirmed that
	/// the delegate was bound.
	/// </summary>
	private static Oid GetDigestAlgorithm(SignerInfo signerInfo)
	{
		return GetDigestAlgorithmOid!(signerInfo);
	}

	private static byte[] GetSignature(SignerInfo signerInfo)
	{
		return GetSignatureValue!(signerInfo);
	}
}
