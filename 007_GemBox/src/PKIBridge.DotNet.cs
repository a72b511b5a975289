/// <summary>
/// Adapts the CryptoProvider operations to the BouncyCastle library. Each overridden operation
/// first reads a flag that is computed once, when the type initializes, by forcing a library type
/// to load. If that load failed because the library's assembly was missing, the operation returns a
/// NotAvailable result; otherwise it forwards its arguments to a static Core method that does the
/// work. The Core methods parse certificates into CertificateInfo2, build and read CMS SignedData,
/// build time-stamp and OCSP requests, sign and verify raw data, issue X.509 certificates, and
/// convert single ASN.1 values to and from .NET and helper types. Keys and certificates reach the
/// library through Pkcs12KeyPair.Wrap on an ICertificateSource. The nested CertificateStore and
/// SigningAttributeTableGenerator plug into the CMS generator when ExportStreamCore builds a
/// signature.
/// </summary>
internal sealed class BouncyCastleSignatureProvider : CryptoProvider
{
		public BouncyCastleSignatureProvider()
		{
		}
		/// <summary>
		/// Set once by the static initializer, before any member runs; every wrapper below reads
		/// it, so a missing library turns each operation into a NotAvailable result instead of a
		/// load failure. If CheckAvailability lets an exception escape, the type initializer fails
		/// and every later use of the class throws TypeInitializationException.
		/// </summary>
		static bool libraryAvailable = CheckAvailability();

		/// <summary>
		/// Returns true when the library type can be loaded. It returns false only for a
		/// FileNotFoundException whose file name starts with the pooled prefix, compared ordinally;
		/// any other exception, including a missing file with a different name, propagates.
		/// </summary>
		static bool CheckAvailability()
		{
			try {
				// The probe lives in its own method so that loading the library type happens
				// inside a call guarded by this try block.
				return ProbeLibrary();
			}
			catch (System.IO.FileNotFoundException ex) when (ex.FileName.StartsWith(StringPool.GetString(-1530270500), System.StringComparison.Ordinal)) {
				return false;
			}
		}

		/// <summary>
		/// The comparison with null is always true once typeof succeeds; what matters is that
		/// evaluating typeof forces the CMS generator's assembly to load, which throws
		/// FileNotFoundException when the assembly is absent.
		/// </summary>
		static bool ProbeLibrary() => typeof(Org.BouncyCastle.Cms.CmsSignedDataGenerator) != null;

		/// <summary>
		/// Both names come from the string pool and are returned whether or not the library loaded.
		/// </summary>
		override public string GetDisplayName() => StringPool.GetString(-1530270474);

		override public string GetShortName() => StringPool.GetString(-1530270442);

		/// <summary>
		/// Every override from here on follows the same pattern: return a result with NotAvailable
		/// status when the library is missing, otherwise pass all arguments unchanged to the
		/// matching static Core method. Exceptions thrown inside a Core method are not caught at
		/// this level.
		/// </summary>
		override protected OperationResult<SecurityOption> TryGetKeyPair(ICertificateSource source)
		{
			if(!libraryAvailable) {
				return new OperationResult<SecurityOption>(OperationStatus.NotAvailable);
			}
			return TryGetKeyPairCore(source);
		}

		override protected OperationResult<CertificateInfo2> TryGetSecretKey(ICertificateSource source)
		{
			if(!libraryAvailable) {
				return new OperationResult<CertificateInfo2>(OperationStatus.NotAvailable);
			}
			return TryGetSecretKeyCore(source);
		}

		override protected OperationResult<CertificateInfo2[]> DecodeSlotArray(byte[] data)
		{
			if(!libraryAvailable) {
				return new OperationResult<CertificateInfo2[]>(OperationStatus.NotAvailable);
			}
			return DecodeSlotArrayCore(data);
		}

		override protected OperationResult<BinaryEncodable> DecodePublicKey(byte[] data)
		{
			if(!libraryAvailable) {
				return new OperationResult<BinaryEncodable>(OperationStatus.NotAvailable);
			}
			return DecodePublicKeyCore(data);
		}

		override protected OperationResult<ContentProvider> DecodeContent(byte[] data)
		{
			if(!libraryAvailable) {
				return new OperationResult<ContentProvider>(OperationStatus.NotAvailable);
			}
			return DecodeContentCore(data);
		}

		override protected OperationResult<int> GetKeySize(ICertificateSource source)
		{
			if(!libraryAvailable) {
				return new OperationResult<int>(OperationStatus.NotAvailable);
			}
			return GetKeySizeCore(source);
		}

		override protected OperationResult<byte[]> EncryptKey(CertificateInfo2 certificate, string digestName, bool includeIssuerSerial)
		{
			if(!libraryAvailable) {
				return new OperationResult<byte[]>(OperationStatus.NotAvailable);
			}
			return EncryptKeyCore(certificate, digestName, includeIssuerSerial);
		}

		override protected OperationResult<byte[]> ExportStream(RecordInfo record, System.IO.Stream content, bool detached)
		{
			if(!libraryAvailable) {
				return new OperationResult<byte[]>(OperationStatus.NotAvailable);
			}
			return ExportStreamCore(record, content, detached);
		}

		override protected OperationResult<bool> VerifySignedData(byte[] signature, System.IO.Stream content)
		{
			if(!libraryAvailable) {
				return new OperationResult<bool>(OperationStatus.NotAvailable);
			}
			return VerifySignedDataCore(signature, content);
		}

		override protected OperationResult<byte[]> EncryptForRecipients(byte[] signature, System.Collections.Generic.ICollection<CmsAttribute> attributes)
		{
			if(!libraryAvailable) {
				return new OperationResult<byte[]>(OperationStatus.NotAvailable);
			}
			return EncryptForRecipientsCore(signature, attributes);
		}

		override protected OperationResult<ParsedRecord> ParseHeader(byte[] data, bool reencode, bool includeSignedAttributes)
		{
			if(!libraryAvailable) {
				return new OperationResult<ParsedRecord>(OperationStatus.NotAvailable);
			}
			return ParseHeaderCore(data, reencode, includeSignedAttributes);
		}

		override protected OperationResult<AlgorithmIdentifier2> DecodeBlob(byte[] data)
		{
			if(!libraryAvailable) {
				return new OperationResult<AlgorithmIdentifier2>(OperationStatus.NotAvailable);
			}
			return DecodeBlobCore(data);
		}

		/// <summary>
		/// This is the only override that skips the availability check: creating a certificate from
		/// CspParameters is reported as NotSupported whether or not the library loaded.
		/// </summary>
		override protected OperationResult<System.Security.Cryptography.X509Certificates.X509Certificate2> CreateCertificate(System.Security.Cryptography.CspParameters parameters) => new OperationResult<System.Security.Cryptography.X509Certificates.X509Certificate2>(OperationStatus.NotSupported);

		override protected OperationResult<byte[]> DeriveKey(string hashName, byte[] digest)
		{
			if(!libraryAvailable) {
				return new OperationResult<byte[]>(OperationStatus.NotAvailable);
			}
			return DeriveKeyCore(hashName, digest);
		}

		override protected OperationResult<byte[]> AgreeSecret(byte[] signature, byte[] order, DsaEncodingKind encoding)
		{
			if(!libraryAvailable) {
				return new OperationResult<byte[]>(OperationStatus.NotAvailable);
			}
			return AgreeSecretCore(signature, order, encoding);
		}

		override protected OperationResult<object> DeserializeValue(byte[] data, System.Type type)
		{
			if(!libraryAvailable) {
				return new OperationResult<object>(OperationStatus.NotAvailable);
			}
			return DeserializeValueCore(data, type);
		}

		override protected OperationResult<byte[]> SerializeValue(object value, bool useDer)
		{
			if(!libraryAvailable) {
				return new OperationResult<byte[]>(OperationStatus.NotAvailable);
			}
			return SerializeValueCore(value, useDer);
		}

		override protected OperationResult<byte[]> SignData(TimeStampRequestSource source, byte[] data, string hashName, string policy, byte[] nonce, bool requestCertificate, System.Security.Cryptography.X509Certificates.X509ExtensionCollection extensions)
		{
			if(!libraryAvailable) {
				return new OperationResult<byte[]>(OperationStatus.NotAvailable);
			}
			return SignDataCore(source, data, hashName, policy, nonce, requestCertificate, extensions);
		}

		override protected OperationResult<byte[]> ExportKeyPair(OcspRequestSource source, string url, ICertificateSource certificate, ICertificateSource issuer, string hashName)
		{
			if(!libraryAvailable) {
				return new OperationResult<byte[]>(OperationStatus.NotAvailable);
			}
			return ExportKeyPairCore(source, url, certificate, issuer, hashName);
		}

		override protected OperationResult<string> GetSignatureAlgorithmOid(ICertificateSource source, string hashName)
		{
			if(!libraryAvailable) {
				return new OperationResult<string>(OperationStatus.NotAvailable);
			}
			return GetSignatureAlgorithmOidCore(source, hashName);
		}

		override protected OperationResult<byte[]> WrapKey(byte[] data, ICertificateSource source, string hashName, object options)
		{
			if(!libraryAvailable) {
				return new OperationResult<byte[]>(OperationStatus.NotAvailable);
			}
			return WrapKeyCore(data, source, hashName, options);
		}

		override protected OperationResult<bool> VerifySignature(byte[] data, byte[] signature, ICertificateSource source, string hashName, object options)
		{
			if(!libraryAvailable) {
				return new OperationResult<bool>(OperationStatus.NotAvailable);
			}
			return VerifySignatureCore(data, signature, source, hashName, options);
		}

		override protected OperationResult<byte[]> CreateSignedCertificate(string subjectName, object publicKey, ICertificateSource issuer, System.DateTimeOffset notBefore, System.DateTimeOffset notAfter, byte[] serialNumber, System.Security.Cryptography.X509Certificates.X509ExtensionCollection extensions, string hashName, object options)
		{
			if(!libraryAvailable) {
				return new OperationResult<byte[]>(OperationStatus.NotAvailable);
			}
			return CreateSignedCertificateCore(subjectName, publicKey, issuer, notBefore, notAfter, serialNumber, extensions, hashName, options);
		}

		override protected OperationResult<object> DeriveSharedSecret(byte[] parameters, byte[] point)
		{
			if(!libraryAvailable) {
				return new OperationResult<object>(OperationStatus.NotAvailable);
			}
			return DeriveSharedSecretCore(parameters, point);
		}

		static OperationResult<SecurityOption> TryGetKeyPairCore(ICertificateSource source)
		{
			// Wrap yields a pair of the asymmetric key (Key) and the library certificate (Value)
			// for the source.
			System.Collections.Generic.KeyValuePair<Org.BouncyCastle.Crypto.AsymmetricKeyParameter, Org.BouncyCastle.X509.X509Certificate> keyPair = Pkcs12KeyPair.Wrap(source).KeyPair;
			// The flag passed to SecurityOption is true only when a key came back alongside the
			// certificate; the certificate is converted either way.
			return new OperationResult<SecurityOption>(new SecurityOption(keyPair.Key != null, CreateCertificateInfo(keyPair.Value)));
		}

		/// <summary>
		/// Uses the same wrapping as TryGetKeyPairCore but returns only the converted certificate,
		/// without looking at the key.
		/// </summary>
		static OperationResult<CertificateInfo2> TryGetSecretKeyCore(ICertificateSource source) => new OperationResult<CertificateInfo2>(CreateCertificateInfo(Pkcs12KeyPair.Wrap(source).KeyPair.Value));

		static OperationResult<CertificateInfo2[]> DecodeSlotArrayCore(byte[] data)
		{
			// The result array keeps the order in which ReadCertificates returns the parsed
			// certificates.
			System.Collections.Generic.IList<Org.BouncyCastle.X509.X509Certificate> certificates = new Org.BouncyCastle.X509.X509CertificateParser().ReadCertificates(data);
			CertificateInfo2[] result = new CertificateInfo2[certificates.Count];
			int index = 0;
			foreach (Org.BouncyCastle.X509.X509Certificate certificate in certificates) {
				result[index] = CreateCertificateInfo(certificate);
				++index;
			}
			return new OperationResult<CertificateInfo2[]>(result);
		}

		/// <summary>
		/// No parsing happens in this method; the bytes go straight into CrlWrapper.
		/// </summary>
		static OperationResult<BinaryEncodable> DecodePublicKeyCore(byte[] data) => new OperationResult<BinaryEncodable>((BinaryEncodable)new CrlWrapper(data));

		/// <summary>
		/// As with DecodePublicKeyCore, the bytes are handed to DerContentProvider as they are.
		/// </summary>
		static OperationResult<ContentProvider> DecodeContentCore(byte[] data) => new OperationResult<ContentProvider>((ContentProvider)new DerContentProvider(data));

		/// <summary>
		/// Converts a library certificate into CertificateInfo2. It copies subject and issuer names
		/// as DER, the serial as a hex string, the validity bounds, the public-key algorithm, the
		/// extensions, the signature and the full certificate encoding.
		/// </summary>
		static CertificateInfo2 CreateCertificateInfo(Org.BouncyCastle.X509.X509Certificate certificate)
		{
			// This is the OID of the subject public key's algorithm, not of the signature
			// algorithm.
			string algorithmOid = AlgorithmIdentifiers.GetAlgorithm(certificate.CertificateStructure.SubjectPublicKeyInfo).Algorithm.Id;
			Org.BouncyCastle.Asn1.X509.X509Extensions extensions = certificate.CertificateStructure.TbsCertificate.Extensions;
			System.Collections.Generic.List<CertExtension> extensionList = new System.Collections.Generic.List<CertExtension>();
			// A certificate with no extensions block, such as a version 1 certificate, yields an
			// empty extension array rather than null.
			if (extensions != null) {
				foreach (Org.BouncyCastle.Asn1.DerObjectIdentifier oid in extensions.ExtensionOids) {
					Org.BouncyCastle.Asn1.X509.X509Extension extension = extensions.GetExtension(oid);
					// Each extension keeps its OID string, critical flag and the raw octets of its
					// value, in the order ExtensionOids yields them.
					extensionList.Add(new CertExtension(oid.Id, extension.IsCritical, extension.Value.GetOctets()));
				}
			}
			// The serial is rendered in base 16 without padding, so serial 4095 becomes "fff". An
			// OID unknown to DefaultProfile becomes an Oid whose friendly name is the dotted value
			// itself. The signature bytes are wrapped in a BER octet string before encoding, so
			// the stored form has an octet-string tag and length ahead of the raw signature.
			return new CertificateInfo2(new DistinguishedName(certificate.SubjectDN.GetDerEncoded()), new DistinguishedName(certificate.IssuerDN.GetDerEncoded()), certificate.SerialNumber.ToString(16), certificate.NotBefore, certificate.NotAfter, DefaultProfile.Profile.GetOidByValue(algorithmOid) ?? new System.Security.Cryptography.Oid(algorithmOid, algorithmOid), extensionList.ToArray(), new Org.BouncyCastle.Asn1.BerOctetString(certificate.GetSignature()).GetEncoded(), certificate.GetEncoded());
		}

		static OperationResult<int> GetKeySizeCore(ICertificateSource source)
		{
			// The size is taken from the certificate's public key, not from the key half of the
			// pair.
			int bitLength = GetKeyBitLength(Pkcs12KeyPair.Wrap(source).KeyPair.Value.GetPublicKey());
			// GetKeyBitLength returns -1 for key types it does not recognise, and that becomes
			// NotSupported here instead of a size.
			if (bitLength <= 0) {
				return new OperationResult<int>(OperationStatus.NotSupported);
			}
			return new OperationResult<int>(bitLength);
		}

		internal static int GetKeyBitLength(Org.BouncyCastle.Crypto.AsymmetricKeyParameter key)
		{
			Org.BouncyCastle.Crypto.Parameters.RsaKeyParameters rsaKey = key as Org.BouncyCastle.Crypto.Parameters.RsaKeyParameters;
			Org.BouncyCastle.Crypto.Parameters.DsaPublicKeyParameters dsaKey;
			Org.BouncyCastle.Crypto.Parameters.ECPublicKeyParameters ecKey;
			// RSA keys report the modulus length, DSA keys the length of the prime P, and EC keys
			// the length of the group order N. For example, a 2048-bit modulus gives 2048 and a
			// curve with a 256-bit order gives 256. Any other type, including DSA or EC
			// private-key objects, gives -1.
			return ((rsaKey != null) ? rsaKey.Modulus.BitLength : ((dsaKey = (key as Org.BouncyCastle.Crypto.Parameters.DsaPublicKeyParameters)) != null) ? dsaKey.Parameters.P.BitLength : ((ecKey = (key as Org.BouncyCastle.Crypto.Parameters.ECPublicKeyParameters)) == null) ? (-1) : ecKey.Parameters.N.BitLength);
		}

		/// <summary>
		/// Maps the key's runtime type to one of three pooled names, checking types in the same
		/// order as GetKeyBitLength, and returns null for any other type. Only public DSA and EC
		/// key objects match; an RSA key matches whether it is public or private.
		/// </summary>
		internal static string GetKeyAlgorithmName(Org.BouncyCastle.Crypto.AsymmetricKeyParameter key) => (key is Org.BouncyCastle.Crypto.Parameters.RsaKeyParameters) ? StringPool.GetString(-1530273755) : (key is Org.BouncyCastle.Crypto.Parameters.DsaPublicKeyParameters) ? StringPool.GetString(-1530273726) : (key is Org.BouncyCastle.Crypto.Parameters.ECPublicKeyParameters) ? StringPool.GetString(-1530273668) : (string)null;

		/// <summary>
		/// Builds the DER value of an ESS SigningCertificateV2 attribute for the certificate. It
		/// holds one ESSCertIDv2 carrying the digest of the certificate's raw encoding and, on
		/// request, the issuer name and serial number.
		/// </summary>
		static OperationResult<byte[]> EncryptKeyCore(CertificateInfo2 certificate, string digestName, bool includeIssuerSerial)
		{
			// The same digest name drives both the OID lookup and CalculateDigest, so the
			// identifier and the hash always describe one algorithm.
			Org.BouncyCastle.Asn1.DerObjectIdentifier digestOid = Org.BouncyCastle.Security.DigestUtilities.GetObjectIdentifier(digestName);
			byte[] hash = Org.BouncyCastle.Security.DigestUtilities.CalculateDigest(digestName, certificate.GetRawData());
			// This stays null when includeIssuerSerial is false, which leaves the optional
			// issuerSerial field out of the encoded ESSCertIDv2.
			Org.BouncyCastle.Asn1.X509.IssuerSerial issuerSerial = null;
			if (includeIssuerSerial) {
				// The certificate is parsed again from its raw bytes because IssuerSerial needs
				// the library's issuer-name and serial types.
				Org.BouncyCastle.X509.X509Certificate parsed = new Org.BouncyCastle.X509.X509CertificateParser().ReadCertificate(certificate.GetRawData());
				issuerSerial = new Org.BouncyCastle.Asn1.X509.IssuerSerial(new Org.BouncyCastle.Asn1.X509.GeneralNames(new Org.BouncyCastle.Asn1.X509.GeneralName(parsed.IssuerDN)), new Org.BouncyCastle.Asn1.DerInteger(parsed.SerialNumber));
			}
			// The AlgorithmIdentifier carries only the digest OID, with no parameters.
			Org.BouncyCastle.Asn1.Ess.SigningCertificateV2 signingCertificate = new Org.BouncyCastle.Asn1.Ess.SigningCertificateV2(new Org.BouncyCastle.Asn1.Ess.EssCertIDv2(new Org.BouncyCastle.Asn1.X509.AlgorithmIdentifier(digestOid), hash, issuerSerial));
			return new OperationResult<byte[]>(signingCertificate.GetDerEncoded());
		}

		/// <summary>
		/// Produces encoded CMS SignedData over content, signed by the record's primary entry. The
		/// steps are: pick the hash, add certificates, build the optional signed and unsigned
		/// attribute generators, register one signer by either of two routes, then generate with
		/// the content encapsulated unless detached is set.
		/// </summary>
		static OperationResult<byte[]> ExportStreamCore(RecordInfo record, System.IO.Stream content, bool detached)
		{
			Pkcs12KeyPair signer = Pkcs12KeyPair.Wrap(record.GetPrimaryEntry());
			// A record without a title falls back to a pooled default hash name.
			string hashName = record.GetTitle() ?? StringPool.GetString(-1530273551);
			System.Security.Cryptography.Oid hashOid = HashAlgorithms.OidMap.GetOidByName(hashName);
			// An unmapped hash name stops here with an InvalidOperationException result. The
			// message formats the record's title, which is null when the default name was used.
			if (hashOid == null) {
				return new OperationResult<byte[]>(new System.InvalidOperationException(string.Format(System.Globalization.CultureInfo.InvariantCulture, StringPool.GetString(-1530270378), record.GetTitle())));
			}
			Org.BouncyCastle.Cms.CmsSignedDataGenerator generator = new Org.BouncyCastle.Cms.CmsSignedDataGenerator();
			// A primary entry whose content is CspParameters is handled differently below. Its
			// certificate is not put in the embedded store, and the signer is identified by
			// subject key identifier instead of by certificate.
			bool usesCsp = record.GetPrimaryEntry().Content() is System.Security.Cryptography.CspParameters;
			// The store is built only when it will hold something: the signer's own certificate
			// for non-CSP signers, or at least one extra entry. A CSP signer with no extra entries
			// produces SignedData with no certificates.
			if (!usesCsp || record.GetEntries().Count > 0) {
				BouncyCastleSignatureProvider.CertificateStore store = new BouncyCastleSignatureProvider.CertificateStore();
				if (!usesCsp) {
					store.AddCertificate(signer);
				}
				foreach (ICertificateSource entry in record.GetEntries()) {
					store.AddCertificate(Pkcs12KeyPair.Wrap(entry));
				}
				generator.AddCertificates(store);
			}
			// Signed attributes exist only when the record has inputs, and
			// SigningAttributeTableGenerator then adds the content-type and message-digest
			// attributes if the inputs lack them. Unsigned attributes on the next line are passed
			// through as given.
			Org.BouncyCastle.Cms.CmsAttributeTableGenerator signedAttributes = (record.GetInputs().Count > 0) ? new BouncyCastleSignatureProvider.SigningAttributeTableGenerator(ToAttributeTable(record.GetInputs())) : null;
			Org.BouncyCastle.Cms.CmsAttributeTableGenerator unsignedAttributes = (record.GetOutputs().Count > 0) ? new Org.BouncyCastle.Cms.SimpleAttributeTableGenerator(ToAttributeTable(record.GetOutputs())) : null;
			SignatureFactory signatureFactory;
			// Signers that report SupportsSigning go through a SignatureFactory; all others hand
			// their key straight to the generator together with an algorithm name.
			if (signer.SupportsSigning()) {
				Org.BouncyCastle.Cms.SignerInfoGeneratorBuilder builder = new Org.BouncyCastle.Cms.SignerInfoGeneratorBuilder();
				if (signedAttributes == null) {
					// With no signed attributes, the signature is computed directly over the
					// content, and the SignerInfo has no signed-attributes field.
					builder.SetDirectSignature(true);
				}
				else {
					builder.WithSignedAttributeGenerator(signedAttributes);
				}
				if (unsignedAttributes != null) {
					builder.WithUnsignedAttributeGenerator(unsignedAttributes);
				}
				// The factory gets the signer, no separate public key, the hash name, and the
				// record's tag in the position where the certificate-issuing call passes options.
				signatureFactory = new SignatureFactory(signer, null, hashName, record.GetTag());
				// Non-CSP signers are identified by their certificate, that is by issuer and
				// serial; CSP signers are identified by subject key identifier.
				Org.BouncyCastle.Cms.SignerInfoGenerator signerInfoGenerator = (!usesCsp) ? builder.Build(signatureFactory, signer.KeyPair.Value) : builder.Build(signatureFactory, GetSubjectKeyIdentifier(signer.KeyPair.Value));
				generator.AddSignerInfoGenerator(signerInfoGenerator);
			}
			else {
				Org.BouncyCastle.Crypto.AsymmetricKeyParameter privateKey = signer.KeyPair.Key;
				// The algorithm name is derived from the certificate's public-key OID, the hash
				// OID and the record's tag.
				string algorithmName = SignatureNames.GetSignerAlgorithm(AlgorithmIdentifiers.GetAlgorithm(signer.KeyPair.Value.CertificateStructure.SubjectPublicKeyInfo).Algorithm.Id, hashOid.Value, record.GetTag());
				// For one particular hash OID, two specific algorithm names are swapped for pooled
				// names. These are the same entries GetKeyAlgorithmName returns for
				// RsaKeyParameters and for ECPublicKeyParameters.
				if (hashOid.Value == StringPool.GetString(-1530270705) && algorithmName == StringPool.GetString(-1530270325)) {
					algorithmName = StringPool.GetString(-1530273755);
				}
				if (hashOid.Value == StringPool.GetString(-1530270705) && algorithmName == StringPool.GetString(-1530270320)) {
					algorithmName = StringPool.GetString(-1530273668);
				}
				// The identification rule matches the builder route: CSP signers by subject key
				// identifier, all others by certificate.
				if (usesCsp) {
					generator.AddSigner(privateKey, GetSubjectKeyIdentifier(signer.KeyPair.Value), algorithmName, hashOid.Value, signedAttributes, unsignedAttributes);
				}
				else {
					generator.AddSigner(privateKey, signer.KeyPair.Value, algorithmName, hashOid.Value, signedAttributes, unsignedAttributes);
				}
			}
			Org.BouncyCastle.Cms.CmsProcessable processable;
			// Content is read from the caller's stream only when the signature is detached and
			// signed attributes are present. Every other case takes the stream's buffer, or a copy
			// of it, as a byte array.
			if (detached && record.GetInputs().Count != 0) {
				processable = new Org.BouncyCastle.Cms.CmsProcessableInputStream(content);
			}
			else {
				processable = new Org.BouncyCastle.Cms.CmsProcessableByteArray(StreamExtensions2.GetBufferOrCopy(content));
			}
			// The second argument asks Generate to encapsulate the content when detached is false.
			// The result is encoded with the same pooled encoding name that the other encoders in
			// this class use.
			return new OperationResult<byte[]>(generator.Generate(processable, !detached).GetEncoded(StringPool.GetString(-1530270275)));
		}

		/// <summary>
		/// Checks only the first SignerInfo, against the certificate from the SignedData's own
		/// store that matches its signer ID. A missing certificate gives false rather than an
		/// error.
		/// </summary>
		static OperationResult<bool> VerifySignedDataCore(byte[] signature, System.IO.Stream content)
		{
			// Supplied content is treated as the detached content of the signature; null means any
			// content must be encapsulated in the signature bytes.
			Org.BouncyCastle.Cms.CmsSignedData signedData = LoadSignedData(signature, (content != null) ? new Org.BouncyCastle.Cms.CmsProcessableByteArray(StreamExtensions2.GetBufferOrCopy(content)) : null);
			Org.BouncyCastle.Utilities.Collections.IStore<Org.BouncyCastle.X509.X509Certificate> store = signedData.GetCertificates();
			// First throws when the SignedData has no signers, and that exception is not caught
			// here.
			Org.BouncyCastle.Cms.SignerInformation signer = System.Linq.Enumerable.First(System.Linq.Enumerable.Cast<Org.BouncyCastle.Cms.SignerInformation>(signedData.GetSignerInfos().GetSigners()));
			// SingleOrDefault returns null when no embedded certificate matches the signer ID, and
			// throws if more than one does.
			Org.BouncyCastle.X509.X509Certificate certificate = System.Linq.Enumerable.SingleOrDefault(System.Linq.Enumerable.OfType<Org.BouncyCastle.X509.X509Certificate>(store.EnumerateMatches(signer.SignerID)));
			// The check short-circuits to false when no certificate was found, so Verify is only
			// called with a certificate in hand.
			return new OperationResult<bool>(certificate != null && signer.Verify(certificate));
		}

		/// <summary>
		/// Appends the given attributes to the unsigned attributes of the first SignerInfo and
		/// encodes the SignedData again. The signature value and the signed attributes are left as
		/// they were.
		/// </summary>
		static OperationResult<byte[]> EncryptForRecipientsCore(byte[] signature, System.Collections.Generic.ICollection<CmsAttribute> attributes)
		{
			Org.BouncyCastle.Cms.CmsSignedData signedData = LoadSignedData(signature, null);
			Org.BouncyCastle.Cms.SignerInformation signer = System.Linq.Enumerable.First(System.Linq.Enumerable.Cast<Org.BouncyCastle.Cms.SignerInformation>(signedData.GetSignerInfos().GetSigners()));
			// Existing unsigned attributes come first, then the new ones in the collection's
			// order; a signer without any starts from an empty vector.
			Org.BouncyCastle.Asn1.Asn1EncodableVector vector = signer.UnsignedAttributes?.ToAsn1EncodableVector() ?? new Org.BouncyCastle.Asn1.Asn1EncodableVector();
			foreach (CmsAttribute attribute in attributes) {
				vector.Add(ToAsn1Attribute(attribute));
			}
			signer = Org.BouncyCastle.Cms.SignerInformation.ReplaceUnsignedAttributes(signer, new Org.BouncyCastle.Asn1.Cms.AttributeTable(vector));
			// The replacement SignerInformationStore holds just this rewritten signer.
			signedData = Org.BouncyCastle.Cms.CmsSignedData.ReplaceSigners(signedData, new Org.BouncyCastle.Cms.SignerInformationStore(signer));
			return new OperationResult<byte[]>(signedData.GetEncoded(StringPool.GetString(-1530270275)));
		}

		/// <summary>
		/// Parses encoded SignedData into a ParsedRecord. It holds the version, the content type
		/// and bytes, each distinct embedded certificate as an ICertificateSource, one Attribute2
		/// per SignerInfo, and either the original bytes or a fresh encoding.
		/// </summary>
		static OperationResult<ParsedRecord> ParseHeaderCore(byte[] data, bool reencode, bool includeSignedAttributes)
		{
			Org.BouncyCastle.Cms.CmsSignedData signedData = LoadSignedData(data, null);
			byte[] content;
			// Detached SignedData carries no content, and that is reported as an empty array
			// rather than null.
			if (signedData.SignedContent != null) {
				using(System.IO.MemoryStream stream = new System.IO.MemoryStream()) {
					signedData.SignedContent.Write(stream);
					content = stream.ToArray();
				}
			}
			else {
				content = System.Array.Empty<byte>();
			}
			Org.BouncyCastle.Utilities.Collections.IStore<Org.BouncyCastle.X509.X509Certificate> store = signedData.GetCertificates();
			// A null selector returns every certificate in the store.
			System.Collections.Generic.IEnumerable<Org.BouncyCastle.X509.X509Certificate> certificates = store.EnumerateMatches(null);
			System.Collections.Generic.Dictionary<Org.BouncyCastle.X509.X509Certificate, ICertificateSource> sources = new System.Collections.Generic.Dictionary<Org.BouncyCastle.X509.X509Certificate, ICertificateSource>();
			foreach (Org.BouncyCastle.X509.X509Certificate certificate in certificates) {
				// Certificates that are equal as dictionary keys get a single SecureBlob.
				// CreateSignerAttribute later looks signers' certificates up in this same
				// dictionary, so signers sharing a certificate share one source object.
				if (!sources.ContainsKey(certificate)) {
					sources.Add(certificate, new SecureBlob(certificate.GetEncoded()));
				}
			}
			ICertificateSource[] sourceArray = new ICertificateSource[sources.Count];
			sources.Values.CopyTo(sourceArray, 0);
			System.Collections.Generic.IList<Org.BouncyCastle.Cms.SignerInformation> signers = signedData.GetSignerInfos().GetSigners();
			Attribute2[] signerAttributes = new Attribute2[signers.Count];
			int i = 0;
			foreach (Org.BouncyCastle.Cms.SignerInformation signer in signers) {
				signerAttributes[i] = CreateSignerAttribute(signer, store, sources, includeSignedAttributes);
				++i;
			}
			// With reencode false, the caller's bytes are returned untouched. With true, the
			// SignedData is encoded again with the pooled encoding name, and the result may differ
			// byte for byte from the input.
			ParsedRecord record = new ParsedRecord(signedData.Version, new ContentHeader(signedData.SignedContentType.Id, content), sourceArray, signerAttributes, reencode ? signedData.GetEncoded(StringPool.GetString(-1530270275)) : data);
			return new OperationResult<ParsedRecord>(record);
		}

		/// <summary>
		/// With content, the bytes are parsed as SignedData detached over that content; without it,
		/// any content must be encapsulated. The MemoryStream is read-only and wraps data without
		/// copying it.
		/// </summary>
		static Org.BouncyCastle.Cms.CmsSignedData LoadSignedData(byte[] data, Org.BouncyCastle.Cms.CmsProcessable content)
		{
			using(System.IO.MemoryStream stream = new System.IO.MemoryStream(data, false)) {
				return (content != null) ? new Org.BouncyCastle.Cms.CmsSignedData(content, stream) : new Org.BouncyCastle.Cms.CmsSignedData(stream);
			}
		}

		/// <summary>
		/// Parses data as a TSTInfo, the inner content of a time-stamp token, and returns its
		/// message-imprint hash algorithm OID and digest.
		/// </summary>
		static OperationResult<AlgorithmIdentifier2> DecodeBlobCore(byte[] data)
		{
			Org.BouncyCastle.Tsp.TimeStampTokenInfo tokenInfo = new Org.BouncyCastle.Tsp.TimeStampTokenInfo(Org.BouncyCastle.Asn1.Tsp.TstInfo.GetInstance(Org.BouncyCastle.Asn1.Asn1Object.FromByteArray(data)));
			return new OperationResult<AlgorithmIdentifier2>(new AlgorithmIdentifier2(tokenInfo.MessageImprintAlgOid, tokenInfo.GetMessageImprintDigest()));
		}

		/// <summary>
		/// Wraps an already computed digest in a DER DigestInfo. Its algorithm identifier carries
		/// the OID mapped from hashName and an explicit NULL parameter.
		/// </summary>
		static OperationResult<byte[]> DeriveKeyCore(string hashName, byte[] digest)
		{
			Org.BouncyCastle.Asn1.X509.AlgorithmIdentifier algorithm = new Org.BouncyCastle.Asn1.X509.AlgorithmIdentifier(new Org.BouncyCastle.Asn1.DerObjectIdentifier(HashAlgorithms.OidMap.GetValueByName(hashName)), Org.BouncyCastle.Asn1.DerNull.Instance);
			Org.BouncyCastle.Asn1.X509.DigestInfo digestInfo = new Org.BouncyCastle.Asn1.X509.DigestInfo(algorithm, digest);
			return new OperationResult<byte[]>(digestInfo.GetDerEncoded());
		}

		/// <summary>
		/// Re-encodes a DSA or ECDSA signature between the DER sequence form and the plain
		/// fixed-width form. encoding names the target: Plain reads a DER sequence and writes
		/// plain, and Standard does the reverse. order is the group order as big-endian bytes and
		/// sets the width of each half in the plain form; a 256-bit order gives 32 bytes each for r
		/// and s, 64 bytes in all.
		/// </summary>
		static OperationResult<byte[]> AgreeSecretCore(byte[] signature, byte[] order, DsaEncodingKind encoding)
		{
			Org.BouncyCastle.Crypto.Signers.IDsaEncoding sourceEncoding;
			Org.BouncyCastle.Crypto.Signers.IDsaEncoding targetEncoding;
			switch (encoding) {
				case DsaEncodingKind.Plain:
					{
						sourceEncoding = Org.BouncyCastle.Crypto.Signers.StandardDsaEncoding.Instance;
						targetEncoding = Org.BouncyCastle.Crypto.Signers.PlainDsaEncoding.Instance;
						break;
					}
				case DsaEncodingKind.Standard:
					{
						sourceEncoding = Org.BouncyCastle.Crypto.Signers.PlainDsaEncoding.Instance;
						targetEncoding = Org.BouncyCastle.Crypto.Signers.StandardDsaEncoding.Instance;
						break;
					}
				default:
					{
						sourceEncoding = null;
						targetEncoding = null;
						break;
					}
			}
			Org.BouncyCastle.Math.BigInteger orderValue = new Org.BouncyCastle.Math.BigInteger(order);
			Org.BouncyCastle.Math.BigInteger[] components = sourceEncoding.Decode(orderValue, signature);
			// Decoding yields the two components, r first and s second, which are then written out
			// in the target form.
			signature = targetEncoding.Encode(orderValue, components[0], components[1]);
			return new OperationResult<byte[]>(signature);
		}

		/// <summary>
		/// Parses one ASN.1 object from data and converts it to the requested .NET or helper type.
		/// The casts below throw InvalidCastException when the object is not the expected ASN.1
		/// kind. A type without a branch yields an InvalidOperationException result naming the
		/// type.
		/// </summary>
		static OperationResult<object> DeserializeValueCore(byte[] data, System.Type type)
		{
			Org.BouncyCastle.Asn1.Asn1Object asn1;
			using(System.IO.MemoryStream stream = new System.IO.MemoryStream(data)) {
				asn1 = Org.BouncyCastle.Asn1.Asn1Object.FromStream(stream);
			}
			if (type == typeof(System.Security.Cryptography.Oid)) {
				string oidValue = ((Org.BouncyCastle.Asn1.DerObjectIdentifier)asn1).Id;
				// The dotted OID string is used for both the value and the friendly name.
				return new OperationResult<object>(new System.Security.Cryptography.Oid(oidValue, oidValue));
			}
			if (type == typeof(byte[])) {
				return new OperationResult<object>(((Org.BouncyCastle.Asn1.Asn1OctetString)asn1).GetOctets());
			}
			if (type == typeof(System.DateTime)) {
				// Time.GetInstance accepts both UTCTime and GeneralizedTime.
				return new OperationResult<object>(Org.BouncyCastle.Asn1.Cms.Time.GetInstance(asn1).ToDateTime());
			}
			if (type == typeof(System.DateTimeOffset)) {
				// The offset follows the Kind of the DateTime returned by Time, as the
				// DateTimeOffset(DateTime) constructor does.
				return new OperationResult<object>(new System.DateTimeOffset(Org.BouncyCastle.Asn1.Cms.Time.GetInstance(asn1).ToDateTime()));
			}
			// The remaining five types are read by helpers further down. StringList,
			// StringListPair and TextValue have no matching branch in SerializeValueCore.
			if (type == typeof(ByteChunkHolder)) {
				return new OperationResult<object>(ReadChunks(asn1));
			}
			if (type == typeof(EncodedPart)) {
				return new OperationResult<object>(ReadPolicy(asn1));
			}
			if (type == typeof(StringList)) {
				return new OperationResult<object>(ReadDistributionPoints(asn1));
			}
			if (type == typeof(StringListPair)) {
				return new OperationResult<object>(ReadAccessLocations(asn1));
			}
			if (type == typeof(TextValue)) {
				return new OperationResult<object>(ReadGeneralName(asn1));
			}
			return new OperationResult<object>(new System.InvalidOperationException(string.Format(System.Globalization.CultureInfo.InvariantCulture, StringPool.GetString(-1530270281), type)));
		}

		/// <summary>
		/// Encodes one value as ASN.1: an OID, an octet string, a time, a chunk holder or a
		/// signature policy. useDer picks both the octet-string class for byte arrays and the
		/// pooled encoding name passed to GetEncoded. Any other value, including null, yields an
		/// InvalidOperationException result that formats the value.
		/// </summary>
		static OperationResult<byte[]> SerializeValueCore(object value, bool useDer)
		{
			Org.BouncyCastle.Asn1.Asn1Encodable encodable = null;
			byte[] bytes;
			System.Security.Cryptography.Oid oid;
			ByteChunkHolder chunks;
			EncodedPart part;
			if ((oid = value as System.Security.Cryptography.Oid) != null) {
				encodable = new Org.BouncyCastle.Asn1.DerObjectIdentifier(oid.Value);
			}
			else if ((bytes = value as byte[]) != null) {
				Org.BouncyCastle.Asn1.Asn1Encodable octets;
				if (!useDer) {
					octets = new Org.BouncyCastle.Asn1.BerOctetString(bytes);
				}
				else {
					octets = new Org.BouncyCastle.Asn1.DerOctetString(bytes);
				}
				encodable = octets;
			}
			else if (value is System.DateTime) {
				// ToUniversalTime treats a DateTime of Unspecified kind as local time before
				// converting.
				encodable = new Org.BouncyCastle.Asn1.Cms.Time(((System.DateTime)value).ToUniversalTime());
			}
			else if (value is System.DateTimeOffset) {
				// UtcDateTime folds in the offset, so 10:00 at +02:00 is encoded as 08:00 UTC.
				encodable = new Org.BouncyCastle.Asn1.Cms.Time(((System.DateTimeOffset)value).UtcDateTime);
			}
			else if ((chunks = value as ByteChunkHolder) != null) {
				encodable = WriteChunks(chunks);
			}
			else if ((part = value as EncodedPart) != null) {
				encodable = WritePolicy(part);
			}
			if (encodable != null) {
				return new OperationResult<byte[]>(encodable.GetEncoded(useDer ? StringPool.GetString(-1530270275) : StringPool.GetString(-1530270215)));
			}
			return new OperationResult<byte[]>(new System.InvalidOperationException(string.Format(System.Globalization.CultureInfo.InvariantCulture, StringPool.GetString(-1530270221), value)));
		}

		/// <summary>
		/// Builds a time-stamp request for the hash of data, sends it through source, checks the
		/// reply against the request, and returns the encoded token.
		/// </summary>
		static OperationResult<byte[]> SignDataCore(TimeStampRequestSource source, byte[] data, string hashName, string policy, byte[] nonce, bool requestCertificate, System.Security.Cryptography.X509Certificates.X509ExtensionCollection extensions)
		{
			Org.BouncyCastle.Tsp.TimeStampRequestGenerator requestGenerator = new Org.BouncyCastle.Tsp.TimeStampRequestGenerator();
			if (policy != null) {
				// When a policy is given, it is sent as the requested policy OID.
				requestGenerator.SetReqPolicy(policy);
			}
			// Asks the authority to include its certificate in the response when
			// requestCertificate is true.
			requestGenerator.SetCertReq(requestCertificate);
			if (extensions != null) {
				System.Security.Cryptography.X509Certificates.X509ExtensionEnumerator enumerator = extensions.GetEnumerator();
				while (enumerator.MoveNext()) {
					System.Security.Cryptography.X509Certificates.X509Extension extension = enumerator.Current;
					// Each .NET extension is copied with its OID, critical flag and raw value
					// bytes.
					requestGenerator.AddExtension(new Org.BouncyCastle.Asn1.DerObjectIdentifier(extension.Oid.Value), extension.Critical, extension.RawData);
				}
			}
			// There are three nonce cases. Null sends no nonce. An empty array asks for a fresh
			// random value of up to 64 bits. Any other array is read as an unsigned big-endian
			// number, so {0x01, 0x00} becomes 256 and {0xFF} becomes 255 rather than -1.
			Org.BouncyCastle.Math.BigInteger nonceValue = (nonce != null) ? ((nonce.Length != 0) ? new Org.BouncyCastle.Math.BigInteger(1, nonce) : new Org.BouncyCastle.Math.BigInteger(64, new Org.BouncyCastle.Security.SecureRandom())) : null;
			// hashName must be known both to HashAlgorithms.OidMap, for the OID, and to
			// DigestUtilities, for computing the digest.
			Org.BouncyCastle.Tsp.TimeStampRequest request = requestGenerator.Generate(HashAlgorithms.OidMap.GetValueByName(hashName), Org.BouncyCastle.Security.DigestUtilities.CalculateDigest(hashName, data), nonceValue);
			Org.BouncyCastle.Tsp.TimeStampResponse response = new Org.BouncyCastle.Tsp.TimeStampResponse(source.RequestTimeStamp(request.GetEncoded()));
			// Validate throws when the response does not match the request, for example on a
			// different nonce or message imprint; that exception is not caught here.
			response.Validate(request);
			Org.BouncyCastle.Tsp.TimeStampToken token = response.TimeStampToken;
			// A response without a token becomes a CryptographicException result carrying the
			// status, the status text and the failure info. The null format provider means the
			// current culture formats the message.
			if (token == null) {
				return new OperationResult<byte[]>(new System.Security.Cryptography.CryptographicException(string.Format(null, StringPool.GetString(-1530271174), response.Status, response.GetStatusString(), response.GetFailInfo()?.ToString())));
			}
			return new OperationResult<byte[]>(token.GetEncoded());
		}

		/// <summary>
		/// Builds an OCSP request for one certificate, sends it to url through source, and returns
		/// the raw response bytes without parsing them.
		/// </summary>
		static OperationResult<byte[]> ExportKeyPairCore(OcspRequestSource source, string url, ICertificateSource certificate, ICertificateSource issuer, string hashName)
		{
			Org.BouncyCastle.Ocsp.OcspReqGenerator requestGenerator = new Org.BouncyCastle.Ocsp.OcspReqGenerator();
			// A fresh random nonce of up to 64 bits. Its bytes are wrapped in a DER octet string,
			// and that encoding is wrapped again, so the extension value holds an octet string
			// inside an octet string.
			Org.BouncyCastle.Asn1.X509.X509Extension nonceExtension = new Org.BouncyCastle.Asn1.X509.X509Extension(false, new Org.BouncyCastle.Asn1.DerOctetString(new Org.BouncyCastle.Asn1.DerOctetString(new Org.BouncyCastle.Math.BigInteger(64, new Org.BouncyCastle.Security.SecureRandom()).ToByteArray()).GetEncoded()));
			// The nonce is the only request extension, and it is marked non-critical.
			requestGenerator.SetRequestExtensions(new Org.BouncyCastle.Asn1.X509.X509Extensions(new System.Collections.Generic.Dictionary<Org.BouncyCastle.Asn1.DerObjectIdentifier, Org.BouncyCastle.Asn1.X509.X509Extension> {
				{
					Org.BouncyCastle.Asn1.Ocsp.OcspObjectIdentifiers.PkixOcspNonce,
					nonceExtension
				}
			}));
			Org.BouncyCastle.Asn1.X509.AlgorithmIdentifier hashAlgorithm = new Org.BouncyCastle.Asn1.X509.AlgorithmIdentifier(new Org.BouncyCastle.Asn1.DerObjectIdentifier(HashAlgorithms.OidMap.GetValueByName(hashName)), Org.BouncyCastle.Asn1.DerNull.Instance);
			// The certificate ID hashes the issuer certificate's name and key with the given hash
			// and pairs them with the subject certificate's serial number. For this reason, issuer
			// has to be the certificate that issued certificate.
			Org.BouncyCastle.Ocsp.CertificateID certificateId = new Org.BouncyCastle.Ocsp.CertificateID(hashAlgorithm, Pkcs12KeyPair.Wrap(issuer).KeyPair.Value, Pkcs12KeyPair.Wrap(certificate).KeyPair.Value.SerialNumber);
			requestGenerator.AddRequest(certificateId);
			Org.BouncyCastle.Ocsp.OcspReq request = requestGenerator.Generate();
			return new OperationResult<byte[]>(source.SendRequest(url, request.GetEncoded()));
		}

		/// <summary>
		/// Maps a key algorithm OID and a hash OID to a signature algorithm OID through fixed
		/// pairs: three hashes for the first and third key algorithms, two for the second. Any
		/// other combination gives NotSupported.
		/// </summary>
		static OperationResult<string> GetSignatureAlgorithmOidCore(ICertificateSource source, string hashName)
		{
			// Only the certificate's public-key algorithm is consulted here.
			string keyAlgorithm = AlgorithmIdentifiers.GetAlgorithm(Pkcs12KeyPair.Wrap(source).KeyPair.Value.CertificateStructure.SubjectPublicKeyInfo).Algorithm.Id;
			string hashOid = HashAlgorithms.OidMap.GetValueByName(hashName);
			if (keyAlgorithm == StringPool.GetString(-1530273755)) {
				if (hashOid == StringPool.GetString(-1530270694)) {
					return new OperationResult<string>(StringPool.GetString(-1530271072));
				}
				if (hashOid == StringPool.GetString(-1530270682)) {
					return new OperationResult<string>(StringPool.GetString(-1530271023));
				}
				if (hashOid == StringPool.GetString(-1530270616)) {
					return new OperationResult<string>(StringPool.GetString(-1530270951));
				}
			}
			else if (keyAlgorithm == StringPool.GetString(-1530273726)) {
				if (hashOid == StringPool.GetString(-1530270694)) {
					return new OperationResult<string>(StringPool.GetString(-1530270911));
				}
				if (hashOid == StringPool.GetString(-1530270682)) {
					return new OperationResult<string>(StringPool.GetString(-1530270862));
				}
			}
			else if (keyAlgorithm == StringPool.GetString(-1530273668)) {
				if (hashOid == StringPool.GetString(-1530270694)) {
					return new OperationResult<string>(StringPool.GetString(-1530270788));
				}
				if (hashOid == StringPool.GetString(-1530270682)) {
					return new OperationResult<string>(StringPool.GetString(-1530270748));
				}
				if (hashOid == StringPool.GetString(-1530270616)) {
					return new OperationResult<string>(StringPool.GetString(-1530271698));
				}
			}
			return new OperationResult<string>(OperationStatus.NotSupported);
		}

		/// <summary>
		/// Signs data with the key from source and returns the raw signature value. The algorithm
		/// name comes from the key, the hash name and the options. It is then adjusted exactly as
		/// in VerifySignatureCore, so that signing and verifying pick the same algorithm.
		/// </summary>
		static OperationResult<byte[]> WrapKeyCore(byte[] data, ICertificateSource source, string hashName, object options)
		{
			Pkcs12KeyPair keyPair = Pkcs12KeyPair.Wrap(source);
			string signatureName = AlgorithmIdentifiers.GetSignatureName(AlgorithmIdentifiers.CreateAlgorithmIdentifier(keyPair, null, hashName, options));
			// When the name ends with the first pooled suffix, everything from the last occurrence
			// of that suffix onward is replaced by the second pooled suffix. Names without the
			// suffix pass through unchanged.
			if (signatureName.EndsWith(StringPool.GetString(-1530271664), System.StringComparison.Ordinal)) {
				signatureName = signatureName.Substring(0, signatureName.LastIndexOf(StringPool.GetString(-1530271664), System.StringComparison.Ordinal)) + StringPool.GetString(-1530271644);
			}
			// true asks CreateSigner for a signing instance; VerifySignatureCore passes false to
			// get a verifier.
			Org.BouncyCastle.Crypto.ISigner signer = keyPair.CreateSigner(true, null, hashName, options, signatureName);
			signer.BlockUpdate(data, 0, data.Length);
			return new OperationResult<byte[]>(signer.GenerateSignature());
		}

		/// <summary>
		/// Verifies signature over data with source's key, using the same name adjustment as
		/// WrapKeyCore; a signature that does not verify gives false.
		/// </summary>
		static OperationResult<bool> VerifySignatureCore(byte[] data, byte[] signature, ICertificateSource source, string hashName, object options)
		{
			Pkcs12KeyPair keyPair = Pkcs12KeyPair.Wrap(source);
			string signatureName = AlgorithmIdentifiers.GetSignatureName(AlgorithmIdentifiers.CreateAlgorithmIdentifier(keyPair, null, hashName, options));
			if (signatureName.EndsWith(StringPool.GetString(-1530271664), System.StringComparison.Ordinal)) {
				signatureName = signatureName.Substring(0, signatureName.LastIndexOf(StringPool.GetString(-1530271664), System.StringComparison.Ordinal)) + StringPool.GetString(-1530271644);
			}
			Org.BouncyCastle.Crypto.ISigner verifier = keyPair.CreateSigner(false, null, hashName, options, signatureName);
			verifier.BlockUpdate(data, 0, data.Length);
			return new OperationResult<bool>(verifier.VerifySignature(signature));
		}

		/// <summary>
		/// Issues a version 3 certificate for publicKey, signed through issuer, and returns its
		/// encoding. publicKey may be a library key, a .NET PublicKey, encoded SubjectPublicKeyInfo
		/// bytes, RSAParameters or DSAParameters; anything else gives NotSupported.
		/// </summary>
		static OperationResult<byte[]> CreateSignedCertificateCore(string subjectName, object publicKey, ICertificateSource issuer, System.DateTimeOffset notBefore, System.DateTimeOffset notAfter, byte[] serialNumber, System.Security.Cryptography.X509Certificates.X509ExtensionCollection extensions, string hashName, object options)
		{
			Org.BouncyCastle.Crypto.AsymmetricKeyParameter key = publicKey as Org.BouncyCastle.Crypto.AsymmetricKeyParameter;
			if (key == null) {
				System.Security.Cryptography.X509Certificates.PublicKey netPublicKey = publicKey as System.Security.Cryptography.X509Certificates.PublicKey;
				if (netPublicKey != null) {
					// The .NET key's OID, its optional encoded parameters and its key bytes are
					// reassembled into a SubjectPublicKeyInfo, which PublicKeyFactory then
					// decodes.
					key = Org.BouncyCastle.Security.PublicKeyFactory.CreateKey(new Org.BouncyCastle.Asn1.X509.SubjectPublicKeyInfo(new Org.BouncyCastle.Asn1.X509.AlgorithmIdentifier(new Org.BouncyCastle.Asn1.DerObjectIdentifier(netPublicKey.Oid.Value), (netPublicKey.EncodedParameters != null) ? Org.BouncyCastle.Asn1.Asn1Object.FromByteArray(netPublicKey.EncodedParameters.RawData) : null), netPublicKey.EncodedKeyValue.RawData));
				}
				else {
					byte[] encodedKey = publicKey as byte[];
					if (encodedKey != null) {
						// A byte array is taken as an encoded SubjectPublicKeyInfo.
						key = Org.BouncyCastle.Security.PublicKeyFactory.CreateKey(encodedKey);
					}
					else if (publicKey is System.Security.Cryptography.RSAParameters) {
						System.Security.Cryptography.RSAParameters rsaParameters = (System.Security.Cryptography.RSAParameters)publicKey;
						key = Org.BouncyCastle.Security.DotNetUtilities.GetRsaPublicKey(rsaParameters);
					}
					else if (publicKey is System.Security.Cryptography.DSAParameters) {
						System.Security.Cryptography.DSAParameters dsaParameters = (System.Security.Cryptography.DSAParameters)publicKey;
						key = Org.BouncyCastle.Security.DotNetUtilities.GetDsaPublicKey(dsaParameters);
					}
				}
			}
			if (key == null) {
				return new OperationResult<byte[]>(OperationStatus.NotSupported);
			}
			Org.BouncyCastle.X509.X509V3CertificateGenerator generator = new Org.BouncyCastle.X509.X509V3CertificateGenerator();
			// With the reverse flag set, X509Name reverses the order of the components parsed from
			// subjectName.
			Org.BouncyCastle.Asn1.X509.X509Name subject = new Org.BouncyCastle.Asn1.X509.X509Name(true, subjectName);
			generator.SetSubjectDN(subject);
			generator.SetPublicKey(key);
			// Validity bounds are converted to UTC, with each DateTimeOffset's offset folded in.
			generator.SetNotBefore(notBefore.UtcDateTime);
			generator.SetNotAfter(notAfter.UtcDateTime);
			// A supplied serial is read with the signed big-endian constructor, so {0x01, 0x00}
			// gives 256. Without one, a random value of up to 160 bits is used.
			Org.BouncyCastle.Math.BigInteger serial = (serialNumber != null) ? new Org.BouncyCastle.Math.BigInteger(serialNumber) : new Org.BouncyCastle.Math.BigInteger(160, new Org.BouncyCastle.Security.SecureRandom());
			generator.SetSerialNumber(serial);
			// Each extension's raw value is parsed as ASN.1 before it is added, so it must be one
			// complete encoding.
			if (extensions != null && extensions.Count > 0) {
				System.Security.Cryptography.X509Certificates.X509ExtensionEnumerator enumerator = extensions.GetEnumerator();
				while (enumerator.MoveNext()) {
					System.Security.Cryptography.X509Certificates.X509Extension extension = enumerator.Current;
					generator.AddExtension(extension.Oid.Value, extension.Critical, Org.BouncyCastle.Asn1.Asn1Object.FromByteArray(extension.RawData));
				}
			}
			Pkcs12KeyPair issuerKeyPair = Pkcs12KeyPair.Wrap(issuer);
			// An issuer source with null content makes the certificate self-issued, with the new
			// subject name as issuer. Otherwise the issuer name is the subject of the issuer's
			// certificate.
			generator.SetIssuerDN((issuer.Content() != null) ? issuerKeyPair.KeyPair.Value.SubjectDN : subject);
			// The signature factory is built from the issuer key pair together with the new public
			// key, the hash name and the options.
			Org.BouncyCastle.X509.X509Certificate certificate = generator.Generate(new SignatureFactory(issuerKeyPair, key, hashName, options));
			return new OperationResult<byte[]>(certificate.GetEncoded());
		}

		/// <summary>
		/// Rebuilds an EC public key from encoded X9.62 domain parameters and an encoded point.
		/// </summary>
		static OperationResult<object> DeriveSharedSecretCore(byte[] parameters, byte[] point)
		{
			Org.BouncyCastle.Asn1.X9.X962Parameters x962Parameters = Org.BouncyCastle.Asn1.X9.X962Parameters.GetInstance(parameters);
			Org.BouncyCastle.Asn1.DerObjectIdentifier curveOid = null;
			// Named curves are looked up first in the custom curve table and then in the standard
			// named-curve table; an OID found in neither leaves curveParameters null and gives
			// NotSupported. Explicit parameters are decoded from their sequence.
			Org.BouncyCastle.Asn1.X9.X9ECParameters curveParameters = x962Parameters.IsNamedCurve ? ((Org.BouncyCastle.Asn1.X9.X9ECParameters)Org.BouncyCastle.Crypto.EC.CustomNamedCurves.GetByOid(curveOid = (Org.BouncyCastle.Asn1.DerObjectIdentifier)x962Parameters.Parameters) ?? Org.BouncyCastle.Asn1.X9.ECNamedCurveTable.GetByOid(curveOid)) : new Org.BouncyCastle.Asn1.X9.X9ECParameters((Org.BouncyCastle.Asn1.Asn1Sequence)x962Parameters.Parameters);
			if (curveParameters != null) {
				// point must be an encoded ASN.1 octet string, not bare point bytes; its contents
				// are decoded as a point on the curve.
				Org.BouncyCastle.Math.EC.ECPoint ecPoint = new Org.BouncyCastle.Asn1.X9.X9ECPoint(curveParameters.Curve, (Org.BouncyCastle.Asn1.Asn1OctetString)Org.BouncyCastle.Asn1.Asn1Object.FromByteArray(point)).Point;
				if (curveOid != null) {
					// A named curve keeps its OID in the key parameters, together with the pooled
					// algorithm name. Explicit parameters produce domain parameters without an
					// OID.
					return new OperationResult<object>(new Org.BouncyCastle.Crypto.Parameters.ECPublicKeyParameters(StringPool.GetString(-1530271626), ecPoint, curveOid));
				}
				return new OperationResult<object>(new Org.BouncyCastle.Crypto.Parameters.ECPublicKeyParameters(ecPoint, new Org.BouncyCastle.Crypto.Parameters.ECDomainParameters(curveParameters)));
			}
			return new OperationResult<object>(OperationStatus.NotSupported);
		}

		/// <summary>
		/// Builds the Attribute2 for one SignerInfo. Its certificate is found in the embedded store
		/// by signer ID and mapped to the shared source from ParseHeaderCore's dictionary; no match
		/// gives a null source.
		/// </summary>
		static Attribute2 CreateSignerAttribute(Org.BouncyCastle.Cms.SignerInformation signer, Org.BouncyCastle.Utilities.Collections.IStore<Org.BouncyCastle.X509.X509Certificate> store, System.Collections.Generic.Dictionary<Org.BouncyCastle.X509.X509Certificate, ICertificateSource> sources, bool includeSignedAttributes)
		{
			Org.BouncyCastle.X509.X509Certificate certificate = System.Linq.Enumerable.SingleOrDefault(System.Linq.Enumerable.OfType<Org.BouncyCastle.X509.X509Certificate>(store.EnumerateMatches(signer.SignerID)));
			// The boolean is true when the signer is identified by subject key identifier rather
			// than by issuer and serial. The encoded signed attributes are included only when
			// requested.
			return new Attribute2(signer.Version, signer.SignerID.SubjectKeyIdentifier != null, (certificate != null) ? sources[certificate] : null, signer.DigestAlgorithmID.Algorithm.Id, ToCmsAttributes(signer.SignedAttributes), signer.EncryptionAlgorithmID.Algorithm.Id, signer.GetSignature(), ToCmsAttributes(signer.UnsignedAttributes), includeSignedAttributes ? signer.GetEncodedSignedAttributes() : null);
		}

		/// <summary>
		/// Each value of the attribute is DER-encoded on its own, keeping the order of the set.
		/// </summary>
		static CmsAttribute ToCmsAttribute(Org.BouncyCastle.Asn1.Cms.Attribute attribute)
		{
			byte[][] values = new byte[attribute.AttrValues.Count][];
			for (int i = 0; i < values.Length; ++i) {
				values[i] = attribute.AttrValues[i].GetDerEncoded();
			}
			return new CmsAttribute(attribute.AttrType.Id, values);
		}

		/// <summary>
		/// Reverses ToCmsAttribute, so each value's bytes must hold one complete ASN.1 encoding.
		/// The values go into a DerSet, which can sort them into DER set order, so a round trip may
		/// change their order.
		/// </summary>
		static Org.BouncyCastle.Asn1.Cms.Attribute ToAsn1Attribute(CmsAttribute attribute)
		{
			Org.BouncyCastle.Asn1.Asn1EncodableVector values = new Org.BouncyCastle.Asn1.Asn1EncodableVector(attribute.GetValues().Count);
			for (int i = 0; i < attribute.GetValues().Count; ++i) {
				values.Add(Org.BouncyCastle.Asn1.Asn1Object.FromByteArray(attribute.GetValues()[i]));
			}
			return new Org.BouncyCastle.Asn1.Cms.Attribute(new Org.BouncyCastle.Asn1.DerObjectIdentifier(attribute.GetOid().Value), new Org.BouncyCastle.Asn1.DerSet(values));
		}

		/// <summary>
		/// Both a null table and an empty table give an empty array, never null.
		/// </summary>
		static CmsAttribute[] ToCmsAttributes(Org.BouncyCastle.Asn1.Cms.AttributeTable table)
		{
			if (table == null || table.Count == 0) {
				return System.Array.Empty<CmsAttribute>();
			}
			Org.BouncyCastle.Asn1.Asn1EncodableVector vector = table.ToAsn1EncodableVector();
			CmsAttribute[] attributes = new CmsAttribute[vector.Count];
			for (int i = 0; i < attributes.Length; ++i) {
				attributes[i] = ToCmsAttribute((Org.BouncyCastle.Asn1.Cms.Attribute)vector[i]);
			}
			return attributes;
		}

		/// <summary>
		/// Builds an AttributeTable from the list, converting each entry with ToAsn1Attribute in
		/// list order.
		/// </summary>
		static Org.BouncyCastle.Asn1.Cms.AttributeTable ToAttributeTable(System.Collections.Generic.IList<CmsAttribute> attributes)
		{
			Org.BouncyCastle.Asn1.Asn1EncodableVector vector = new Org.BouncyCastle.Asn1.Asn1EncodableVector(attributes.Count);
			for (int i = 0; i < attributes.Count; ++i) {
				vector.Add(ToAsn1Attribute(attributes[i]));
			}
			return new Org.BouncyCastle.Asn1.Cms.AttributeTable(vector);
		}

		/// <summary>
		/// Returns the octets of the certificate's subject key identifier extension when it has
		/// one. Otherwise it computes a SHA-1 key identifier over the certificate's
		/// SubjectPublicKeyInfo.
		/// </summary>
		static byte[] GetSubjectKeyIdentifier(Org.BouncyCastle.X509.X509Certificate certificate)
		{
			Org.BouncyCastle.Asn1.Asn1OctetString extensionValue = certificate.GetExtensionValue(Org.BouncyCastle.Asn1.X509.X509Extensions.SubjectKeyIdentifier);
			if (extensionValue != null) {
				return extensionValue.GetOctets();
			}
			return Org.BouncyCastle.Asn1.X509.SubjectKeyIdentifier.CreateSha1KeyIdentifier(Org.BouncyCastle.X509.SubjectPublicKeyInfoFactory.CreateSubjectPublicKeyInfo(certificate.GetPublicKey())).GetKeyIdentifier();
		}

		/// <summary>
		/// Reads a SEQUENCE of explicitly tagged elements. Tag 0 fills the holder's chunks and tag
		/// 1 its extra chunks, each element stored as its own DER encoding. Other tag numbers are
		/// skipped, and an element that is not tagged makes the cast throw.
		/// </summary>
		static ByteChunkHolder ReadChunks(Org.BouncyCastle.Asn1.Asn1Object asn1)
		{
			ByteChunkHolder holder = new ByteChunkHolder();
			foreach (Org.BouncyCastle.Asn1.Asn1Encodable element in (Org.BouncyCastle.Asn1.Asn1Sequence)asn1) {
				Org.BouncyCastle.Asn1.Asn1TaggedObject tagged = (Org.BouncyCastle.Asn1.Asn1TaggedObject)element;
				switch (tagged.TagNo)
				{
					case 0:
						{
							foreach (Org.BouncyCastle.Asn1.Asn1Object item in AlgorithmIdentifiers.ToSequence(tagged)) {
								holder.GetChunks().Add(item.GetDerEncoded());
							}
							break;
						}
					case 1:
						{
							foreach (Org.BouncyCastle.Asn1.Asn1Object item in AlgorithmIdentifiers.ToSequence(tagged)) {
								holder.GetExtraChunks().Add(item.GetDerEncoded());
							}
							break;
						}
				}
			}
			return holder;
		}

		/// <summary>
		/// Reads a signature policy identifier: the policy OID, the hash algorithm OID and hash
		/// value, and the qualifiers, each converted according to its qualifier OID. A policy
		/// without qualifiers gives a null array.
		/// </summary>
		static EncodedPart ReadPolicy(Org.BouncyCastle.Asn1.Asn1Object asn1)
		{
			Org.BouncyCastle.Asn1.Esf.SignaturePolicyId policyId = Org.BouncyCastle.Asn1.Esf.SignaturePolicyId.GetInstance(asn1);
			Org.BouncyCastle.Asn1.Esf.SigPolicyQualifierInfo[] qualifierInfos = policyId.GetSigPolicyQualifiers();
			TaggedValue[] qualifiers = (qualifierInfos != null) ? System.Array.ConvertAll(qualifierInfos, (Org.BouncyCastle.Asn1.Esf.SigPolicyQualifierInfo info) => {
				string qualifierId = info.SigPolicyQualifierId.Id;
				// Three pooled qualifier OIDs get structured treatment; any other qualifier is
				// kept as its OID plus the DER encoding of its data.
				if (qualifierId == StringPool.GetString(-1530269863)) {
					return TaggedValue.CreateWithText(((Org.BouncyCastle.Asn1.DerIA5String)info.SigQualifierData).GetString());
				}
				if (qualifierId == StringPool.GetString(-1530269831)) {
					Org.BouncyCastle.Asn1.Asn1Sequence notice = (Org.BouncyCastle.Asn1.Asn1Sequence)info.SigQualifierData;
					// The first element counts as a reference only if it is a SEQUENCE holding the
					// organization and the notice numbers.
					Org.BouncyCastle.Asn1.Asn1Sequence reference = (notice.Count > 0) ? (notice[0] as Org.BouncyCastle.Asn1.Asn1Sequence) : null;
					string organization = (reference != null) ? Org.BouncyCastle.Asn1.X509.DisplayText.GetInstance(reference[0]).GetString() : null;
					// IntValueExact throws when a notice number does not fit in an int.
					int[] numbers = (reference != null) ? System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(System.Linq.Enumerable.Cast<Org.BouncyCastle.Asn1.DerInteger>((Org.BouncyCastle.Asn1.Asn1Sequence)reference[1]), (Org.BouncyCastle.Asn1.DerInteger number) => number.IntValueExact)) : null;
					// Explicit text follows the reference when one is present, and is otherwise the
					// first element.
					string explicitText = (notice.Count > ((reference != null) ? 1 : 0)) ? Org.BouncyCastle.Asn1.X509.DisplayText.GetInstance(notice[(reference != null) ? 1 : 0]).GetString() : null;
					return TaggedValue.CreateIndexed(organization, numbers, explicitText);
				}
				if (qualifierId == StringPool.GetString(-1530269799)) {
					string key = null;
					string value = null;
					// This qualifier's data is either an OID, returned as the key, or an IA5
					// string, returned as the value; the other half of the pair stays null.
					Org.BouncyCastle.Asn1.DerObjectIdentifier oid = info.SigQualifierData as Org.BouncyCastle.Asn1.DerObjectIdentifier;
					if (oid != null) {
						key = oid.Id;
					}
					else {
						value = ((Org.BouncyCastle.Asn1.DerIA5String)info.SigQualifierData).GetString();
					}
					return TaggedValue.CreatePair(key, value);
				}
				return TaggedValue.CreateData(qualifierId, info.SigQualifierData.GetDerEncoded());
			}) : null;
			return new EncodedPart(policyId.SigPolicyIdentifier.Id, policyId.SigPolicyHash.HashAlgorithm.Algorithm.Id, policyId.SigPolicyHash.GetHashValue(), qualifiers);
		}

		/// <summary>
		/// Reads the IA5 string behind a GeneralName with implicit tagging, the form used for URI
		/// names.
		/// </summary>
		static string GetIa5String(Org.BouncyCastle.Asn1.X509.GeneralName name) => Org.BouncyCastle.Asn1.DerIA5String.GetInstance((Org.BouncyCastle.Asn1.Asn1TaggedObject)name.ToAsn1Object(), false).GetString();

		/// <summary>
		/// Collects the URIs from every distribution point given as a full name. Relative names and
		/// general names that are not URIs are skipped.
		/// </summary>
		static StringList ReadDistributionPoints(Org.BouncyCastle.Asn1.Asn1Object asn1)
		{
			System.Collections.Generic.List<string> urls = new System.Collections.Generic.List<string>();
			Org.BouncyCastle.Asn1.X509.DistributionPoint[] points = Org.BouncyCastle.Asn1.X509.CrlDistPoint.GetInstance(asn1).GetDistributionPoints();
			foreach (Org.BouncyCastle.Asn1.X509.DistributionPoint point in points) {
				Org.BouncyCastle.Asn1.X509.DistributionPointName pointName = point.DistributionPointName;
				if (pointName.Type == Org.BouncyCastle.Asn1.X509.DistributionPointName.FullName) {
					Org.BouncyCastle.Asn1.X509.GeneralName[] names = ((Org.BouncyCastle.Asn1.X509.GeneralNames)pointName.Name).GetNames();
					foreach (Org.BouncyCastle.Asn1.X509.GeneralName name in names) {
						if (name.TagNo == Org.BouncyCastle.Asn1.X509.GeneralName.UniformResourceIdentifier) {
							urls.Add(GetIa5String(name));
						}
					}
				}
			}
			return StringList.Create(urls.ToArray());
		}

		/// <summary>
		/// Splits access descriptions into two URI lists, one per pooled access-method OID; other
		/// methods and locations that are not URIs are dropped.
		/// </summary>
		static StringListPair ReadAccessLocations(Org.BouncyCastle.Asn1.Asn1Object asn1)
		{
			System.Collections.Generic.List<string> firstUrls = new System.Collections.Generic.List<string>();
			System.Collections.Generic.List<string> secondUrls = new System.Collections.Generic.List<string>();
			Org.BouncyCastle.Asn1.X509.AccessDescription[] descriptions = Org.BouncyCastle.Asn1.X509.AuthorityInformationAccess.GetInstance(asn1).GetAccessDescriptions();
			foreach (Org.BouncyCastle.Asn1.X509.AccessDescription description in descriptions) {
				Org.BouncyCastle.Asn1.X509.GeneralName location = description.AccessLocation;
				if (location.TagNo == Org.BouncyCastle.Asn1.X509.GeneralName.UniformResourceIdentifier) {
					string method = description.AccessMethod.Id;
					if (method == StringPool.GetString(-1530271601)) {
						firstUrls.Add(GetIa5String(location));
					}
					else if (method == StringPool.GetString(-1530271600)) {
						secondUrls.Add(GetIa5String(location));
					}
				}
			}
			return StringListPair.Create(firstUrls.ToArray(), secondUrls.ToArray());
		}

		/// <summary>
		/// Text is non-null only for a URI general name; every other kind gives
		/// TextValue.Create(null).
		/// </summary>
		static TextValue ReadGeneralName(Org.BouncyCastle.Asn1.Asn1Object asn1)
		{
			string text = null;
			Org.BouncyCastle.Asn1.X509.GeneralName name = Org.BouncyCastle.Asn1.X509.GeneralName.GetInstance(asn1);
			if (name.TagNo == Org.BouncyCastle.Asn1.X509.GeneralName.UniformResourceIdentifier) {
				text = GetIa5String(name);
			}
			return TextValue.Create(text);
		}

		/// <summary>
		/// Reverses ReadChunks. It emits explicitly tagged [0] and [1] sequences and omits either
		/// when its list is empty, so an empty holder encodes as an empty SEQUENCE. Each chunk must
		/// be one complete ASN.1 encoding.
		/// </summary>
		static Org.BouncyCastle.Asn1.DerSequence WriteChunks(ByteChunkHolder holder)
		{
			Org.BouncyCastle.Asn1.Asn1EncodableVector vector = new Org.BouncyCastle.Asn1.Asn1EncodableVector();
			if (holder.GetChunks().Count > 0) {
				Org.BouncyCastle.Asn1.Asn1Encodable[] chunks = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(holder.GetChunks(), (byte[] chunk) => Org.BouncyCastle.Asn1.Asn1Object.FromByteArray(chunk)));
				vector.Add(new Org.BouncyCastle.Asn1.DerTaggedObject(true, 0, new Org.BouncyCastle.Asn1.DerSequence(chunks)));
			}
			if (holder.GetExtraChunks().Count > 0) {
				Org.BouncyCastle.Asn1.Asn1Encodable[] extraChunks = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(holder.GetExtraChunks(), (byte[] chunk) => Org.BouncyCastle.Asn1.Asn1Object.FromByteArray(chunk)));
				vector.Add(new Org.BouncyCastle.Asn1.DerTaggedObject(true, 1, new Org.BouncyCastle.Asn1.DerSequence(extraChunks)));
			}
			return new Org.BouncyCastle.Asn1.DerSequence(vector);
		}

		/// <summary>
		/// Reverses ReadPolicy. It converts each TaggedValue according to its tag, then wraps the
		/// policy OID, the hash algorithm and value, and the qualifiers into a SignaturePolicyId. A
		/// null child list gives no qualifiers.
		/// </summary>
		static Org.BouncyCastle.Asn1.Esf.SignaturePolicyId WritePolicy(EncodedPart part)
		{
			Org.BouncyCastle.Asn1.Esf.SigPolicyQualifierInfo[] qualifiers = (part.GetChildren() != null) ? System.Array.ConvertAll(part.GetChildren(), (TaggedValue qualifier) => {
				string tag;
				if ((tag = qualifier.GetTag()) == StringPool.GetString(-1530269863)) {
					// The IA5 string is built with validation on, so text outside the IA5
					// character range throws.
					return new Org.BouncyCastle.Asn1.Esf.SigPolicyQualifierInfo(new Org.BouncyCastle.Asn1.DerObjectIdentifier(qualifier.GetTag()), new Org.BouncyCastle.Asn1.DerIA5String(qualifier.GetText(), true));
				}
				if (tag == StringPool.GetString(-1530269831)) {
					Org.BouncyCastle.Asn1.Asn1EncodableVector notice = new Org.BouncyCastle.Asn1.Asn1EncodableVector();
					// The reference is written only when a name is set, and the explicit text only
					// when a label is set. ReadPolicy relies on the reference coming first.
					if (qualifier.GetName() != null) {
						Org.BouncyCastle.Asn1.X509.DisplayText organization = new Org.BouncyCastle.Asn1.X509.DisplayText(qualifier.GetName());
						Org.BouncyCastle.Asn1.Asn1Encodable[] numbers = System.Array.ConvertAll(qualifier.GetIndexes(), (int number) => new Org.BouncyCastle.Asn1.DerInteger(number));
						notice.Add(new Org.BouncyCastle.Asn1.DerSequence(organization, new Org.BouncyCastle.Asn1.DerSequence(numbers)));
					}
					if (qualifier.GetLabel() != null) {
						notice.Add(new Org.BouncyCastle.Asn1.X509.DisplayText(qualifier.GetLabel()));
					}
					return new Org.BouncyCastle.Asn1.Esf.SigPolicyQualifierInfo(new Org.BouncyCastle.Asn1.DerObjectIdentifier(qualifier.GetTag()), new Org.BouncyCastle.Asn1.DerSequence(notice));
				}
				if (tag == StringPool.GetString(-1530269799)) {
					Org.BouncyCastle.Asn1.DerObjectIdentifier qualifierId = new Org.BouncyCastle.Asn1.DerObjectIdentifier(qualifier.GetTag());
					Org.BouncyCastle.Asn1.Asn1Encodable qualifierData;
					// A null key means the qualifier holds an IA5 string value; otherwise the key
					// is written as an OID, matching the pair that ReadPolicy produces.
					if (qualifier.GetKey() == null) {
						qualifierData = new Org.BouncyCastle.Asn1.DerIA5String(qualifier.GetValue(), true);
					}
					else {
						qualifierData = new Org.BouncyCastle.Asn1.DerObjectIdentifier(qualifier.GetKey());
					}
					return new Org.BouncyCastle.Asn1.Esf.SigPolicyQualifierInfo(qualifierId, qualifierData);
				}
				// Any other tag writes its stored data back as parsed ASN.1, so GetData must hold
				// one complete encoding.
				return new Org.BouncyCastle.Asn1.Esf.SigPolicyQualifierInfo(new Org.BouncyCastle.Asn1.DerObjectIdentifier(qualifier.GetTag()), Org.BouncyCastle.Asn1.Asn1Object.FromByteArray(qualifier.GetData()));
			}) : null;
			// The hash algorithm identifier is written without parameters.
			return new Org.BouncyCastle.Asn1.Esf.SignaturePolicyId(new Org.BouncyCastle.Asn1.DerObjectIdentifier(part.GetName()), new Org.BouncyCastle.Asn1.Esf.OtherHashAlgAndValue(new Org.BouncyCastle.Asn1.X509.AlgorithmIdentifier(new Org.BouncyCastle.Asn1.DerObjectIdentifier(part.GetContentId())), new Org.BouncyCastle.Asn1.DerOctetString(part.GetData())), qualifiers);
		}

		/// <summary>
		/// A small certificate store handed to the CMS generator; it holds key pairs and yields
		/// their certificates.
		/// </summary>
		internal sealed class CertificateStore : Org.BouncyCastle.Utilities.Collections.IStore<Org.BouncyCastle.X509.X509Certificate>
		{
			/// <summary>
			/// As a HashSet, it collapses duplicates according to Pkcs12KeyPair's equality, and its
			/// enumeration order is not defined.
			/// </summary>
			[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
			readonly System.Collections.Generic.HashSet<Pkcs12KeyPair> keyPairs = new System.Collections.Generic.HashSet<Pkcs12KeyPair>();
			public CertificateStore()
			{
			}

			public void AddCertificate(Pkcs12KeyPair keyPair)
			{
				keyPairs.Add(keyPair);
			}

			/// <summary>
			/// Returns a new list on each call; a null selector matches every certificate.
			/// </summary>
			public System.Collections.Generic.IEnumerable<Org.BouncyCastle.X509.X509Certificate> EnumerateMatches(Org.BouncyCastle.Utilities.Collections.ISelector<Org.BouncyCastle.X509.X509Certificate> selector)
			{
				System.Collections.Generic.List<Org.BouncyCastle.X509.X509Certificate> matches = new System.Collections.Generic.List<Org.BouncyCastle.X509.X509Certificate>();
				foreach (Pkcs12KeyPair keyPair in keyPairs) {
					Org.BouncyCastle.X509.X509Certificate certificate = keyPair.KeyPair.Value;
					if (selector == null || selector.Match(certificate)) {
						matches.Add(certificate);
					}
				}
				return matches;
			}
		}

		/// <summary>
		/// Supplies the signed attributes for ExportStreamCore: the caller's table plus the
		/// content-type and message-digest attributes when the table lacks them. Attributes the
		/// caller already set for those two types are kept as given.
		/// </summary>
		sealed class SigningAttributeTableGenerator : Org.BouncyCastle.Cms.CmsAttributeTableGenerator
		{
			[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
			readonly Org.BouncyCastle.Asn1.Cms.AttributeTable attributes;
			public SigningAttributeTableGenerator(Org.BouncyCastle.Asn1.Cms.AttributeTable attributes)
			{
				this.attributes = attributes;
			}

			public Org.BouncyCastle.Asn1.Cms.AttributeTable GetAttributes(System.Collections.Generic.IDictionary<Org.BouncyCastle.Cms.CmsAttributeTableParameter, object> parameters)
			{
				// A null table starts from an empty dictionary.
				System.Collections.Generic.IDictionary<Org.BouncyCastle.Asn1.DerObjectIdentifier, object> table = attributes?.ToDictionary() ?? new System.Collections.Generic.Dictionary<Org.BouncyCastle.Asn1.DerObjectIdentifier, object>();
				object contentType;
				// Content type is added only when the generator passed one in the parameters.
				if (!table.ContainsKey(Org.BouncyCastle.Asn1.Cms.CmsAttributes.ContentType) && parameters.TryGetValue(Org.BouncyCastle.Cms.CmsAttributeTableParameter.ContentType, out contentType)) {
					Org.BouncyCastle.Asn1.Cms.Attribute contentTypeAttribute = new Org.BouncyCastle.Asn1.Cms.Attribute(Org.BouncyCastle.Asn1.Cms.CmsAttributes.ContentType, new Org.BouncyCastle.Asn1.DerSet((Org.BouncyCastle.Asn1.Asn1Encodable)contentType));
					table[contentTypeAttribute.AttrType] = contentTypeAttribute;
				}
				if (!table.ContainsKey(Org.BouncyCastle.Asn1.Cms.CmsAttributes.MessageDigest)) {
					// The digest that the CMS generator computed over the content becomes the
					// message-digest attribute.
					byte[] digest = (byte[])parameters[Org.BouncyCastle.Cms.CmsAttributeTableParameter.Digest];
					Org.BouncyCastle.Asn1.Cms.Attribute digestAttribute = new Org.BouncyCastle.Asn1.Cms.Attribute(Org.BouncyCastle.Asn1.Cms.CmsAttributes.MessageDigest, new Org.BouncyCastle.Asn1.DerSet(new Org.BouncyCastle.Asn1.DerOctetString(digest)));
					table[digestAttribute.AttrType] = digestAttribute;
				}
				return new Org.BouncyCastle.Asn1.Cms.AttributeTable(table);
			}
		}
	}
