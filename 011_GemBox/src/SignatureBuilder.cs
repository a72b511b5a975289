/*
 * Gathers the settings for one digital signature and turns them into the pieces the base signing
 * process asks for: the signature dictionary, the minimum PDF version with an optional extension
 * level, and the signature bytes. Setters check each new value against the chosen signature level
 * and format, and the setters that change what goes into the signed container drop the cached
 * EmbeddedObjectInfo. The next access through EmbeddedInfo then rebuilds it. CalculateSize and
 * ComputeSignature both depend on that cached info for non-PKCS#1 formats, and CalculateSize's
 * result also sets the space reserved in the dictionary. The three explicit interface members at
 * the end route the base type's calls to these private and public methods.
 */
using System;
using System.IO;
using System.Linq;

internal class SignatureBuilder : SignatureBuilderBase
{
	private SignatureLevel level;
	private CryptoContext? revocationProvider;
	private LtvData? ltvData;
	private ItemCollections? validationInfo;
	private ContentReference? contentReference;
	private string? signerName;
	private string? contentIdentifier;
	/// <summary>
	/// Page index value, converted from and to PermissionFlags through SignatureFieldData. When
	/// set, CreateSignatureDictionary adds a DocMDP reference, and it can also affect the version
	/// chosen in GetRequiredVersion.
	/// </summary>
	internal PdfInteger? pageIndex;
	/// <summary>
	/// Cached container description, built lazily by EmbeddedInfo and reset to null by the setters
	/// for format, digest algorithm, revocation provider, validation info and content reference.
	/// </summary>
	private EmbeddedObjectInfo? embeddedInfo;
	private readonly CertificateKey signingSource;
	private string? reason;
	private string? location;
	private SignatureSubFilter signatureFormat = SignatureSubFilter.PKCS7;
	private DigestAlgorithm digestAlgorithm = DigestAlgorithm.SHA256;
	/// <summary>
	/// Starts as the empty string, so the subject fallback in GetSignerCertificateChain applies
	/// only after it is explicitly set to null.
	/// </summary>
	private string? signerCertificateChain = string.Empty;
	private DateTimeOffset? signingTime = DateTimeOffset.Now;
	private bool visible = true;
	private string? contactInfo = Messages2.GetTitle();
	private string? signatureName = Messages2.GetSubtitle();

	/// <summary>
	/// This constructor leaves signingSource null. CheckSettings throws for such an instance, and
	/// GetRequiredVersion then returns PDF 1.3.
	/// </summary>
	protected SignatureBuilder()
	{
		this.signingTime = null;
		this.SetContactInfo(null);
		this.SetSignatureName(null);
	}

	public SignatureBuilder(string certificateFile, string password)
		: this(new CertificateKey(certificateFile, password))
	{
	}

	internal SignatureBuilder(byte[] certificateData, string password)
		: this(new CertificateKey(certificateData, password))
	{
	}

	public SignatureBuilder(object certificate)
		: this(new CertificateKey(certificate))
	{
	}

	public SignatureBuilder(CertificateKey source)
	{
		Guard2.NotNull(source, StringTable.bvwc(-1060862773));

		// A key without a handle is rejected here, because later steps call methods on Handle
		// without checking it.
		if (source.Handle == null)
			throw new ArgumentException(StringTable.bvwc(-1061117758));

		this.signingSource = source;
	}

	public CertificateKey SigningSource => this.signingSource;

	public SignatureSubFilter GetSignatureFormat() => this.signatureFormat;

	public void SetSignatureFormat(SignatureSubFilter value)
	{
		if (this.signatureFormat != value)
		{
			// The new format must suit the current level. Any level other than None accepts only
			// CAdES.
			ValidateFormat(value, this.level);

			// PKCS#1 formats are allowed only when the signing key's KeyName equals one specific
			// string.
			if (SignatureExtensions.IsPkcs1(value) && this.SigningSource != null && this.SigningSource.KeyName != StringTable.bvwc(-1060891403))
				throw new ArgumentException(StringTable.bvwc(-1061117942));

			this.signatureFormat = value;
			this.embeddedInfo = null;
		}
	}

	public SignatureLevel GetLevel() => this.level;

	public void SetLevel(SignatureLevel value)
	{
		if (this.level != value)
		{
			this.ValidateLevel(value);

			this.level = value;
		}
	}

	public DigestAlgorithm GetDigestAlgorithm() => this.digestAlgorithm;

	public void SetDigestAlgorithm(DigestAlgorithm value)
	{
		if (this.digestAlgorithm != value)
		{
			// MD5 and Unknown are always refused. For one specific KeyName, only SHA1 is accepted.
			if (value == DigestAlgorithm.MD5 || value == DigestAlgorithm.Unknown)
				throw new ArgumentException(StringTable.bvwc(-1061117514));

			if (value != DigestAlgorithm.SHA1)
				if (this.SigningSource?.KeyName == StringTable.bvwc(-1060891438))
					throw new ArgumentException(StringTable.bvwc(-1061117478));

			this.digestAlgorithm = value;
			this.embeddedInfo = null;
		}
	}

	public CryptoContext? GetRevocationProvider() => this.revocationProvider;

	public void SetRevocationProvider(CryptoContext? value)
	{
		if (this.revocationProvider != value)
		{
			// Clearing the provider to null skips both checks. A non-null provider needs the
			// specific KeyName and, under a PKCS#1 format, must be CryptoContext.azku().
			if (value is not null)
			{
				if (this.SigningSource != null && this.SigningSource.KeyName != StringTable.bvwc(-1060891403))
					throw new ArgumentException(StringTable.bvwc(-1061117594));

				if (SignatureExtensions.IsPkcs1(this.signatureFormat) && value != CryptoContext.azku())
					throw new ArgumentException(StringTable.bvwc(-1061117311));
			}

			this.revocationProvider = value;
			this.embeddedInfo = null;
		}
	}

	public LtvData? GetLtvData() => this.ltvData;

	public void SetLtvData(LtvData? value)
	{
		if (!ReferenceEquals(this.ltvData, value))
		{
			// LtvData is required once the level is PadesBaselineT or higher, so clearing it at
			// those levels throws.
			ValidateLtvData(value, this.level);

			this.ltvData = value;
		}
	}

	public ItemCollections? GetValidationInfo() => this.validationInfo;

	public void SetValidationInfo(ItemCollections? value)
	{
		if (!ReferenceEquals(this.validationInfo, value))
		{
			ValidateValidationInfo(value, this.level);

			this.validationInfo = value;
			this.embeddedInfo = null;
		}
	}

	public ContentReference? GetContentReference() => this.contentReference;

	public void SetContentReference(ContentReference? value)
	{
		if (!ReferenceEquals(this.contentReference, value))
		{
			ValidateContentReference(value, this.contentIdentifier, this.level);

			this.contentReference = value;
			this.embeddedInfo = null;
		}
	}

	/// <summary>
	/// Falls back to the certificate handle's issuer when no signer name has been set.
	/// </summary>
	public string? GetSignerName() => this.signerName ?? this.SigningSource?.Handle.GetIssuer();

	public void SetSignerName(string? value)
	{
		this.signerName = value;
	}

	public string? GetSignerCertificateChain() => this.signerCertificateChain ?? this.SigningSource?.Handle?.GetSubject();

	public void SetSignerCertificateChain(string? value)
	{
		this.signerCertificateChain = value;
	}

	public DateTimeOffset? GetSigningTime() => this.signingTime;

	public void SetSigningTime(DateTimeOffset? value)
	{
		// Checked on every call, even when the value is unchanged. From PadesBaselineB upward a
		// null time throws.
		ValidateSigningTime(value, this.level);

		this.signingTime = value;
	}

	public bool IsVisible() => this.visible;

	public void SetVisible(bool value)
	{
		this.visible = value;
	}

	public string? GetReason() => this.reason;

	public void SetReason(string? value)
	{
		this.reason = value;
	}

	public string? GetContentIdentifier() => this.contentIdentifier;

	public void SetContentIdentifier(string? value)
	{
		// Checked against the current content reference, because at PadesBaselineB and above the
		// two may not both be set.
		ValidateContentReference(this.contentReference, value, this.level);

		this.contentIdentifier = value;
	}

	public string? GetLocation() => this.location;

	public void SetLocation(string? value)
	{
		this.location = value;
	}

	public string? GetContactInfo() => this.contactInfo;

	public void SetContactInfo(string? value)
	{
		this.contactInfo = value;
	}

	public string? GetSignatureName() => this.signatureName;

	public void SetSignatureName(string? value)
	{
		this.signatureName = value;
	}

	public PermissionFlags? GetPageIndex() => SignatureFieldData.aonv(this.pageIndex);

	public void SetPageIndex(PermissionFlags? value)
	{
		this.pageIndex = SignatureFieldData.aonu(value);
	}

	/// <summary>
	/// Built on first use and kept until a relevant setter clears it.
	/// </summary>
	private EmbeddedObjectInfo EmbeddedInfo => this.embeddedInfo ??= this.CreateEmbeddedInfo();

	private SignatureDictionary CreateSignatureDictionary(ShapeOwner owner)
	{
		var dictionary = SignatureDictionary.Create();
		dictionary.SetSubFilterFormat(this.GetSignatureFormat());
		// Reserves exactly the CalculateSize result, so the size must be known before any signing
		// happens.
		dictionary.ReserveSignatureSpace(this.CalculateSize());

		if (SignatureExtensions.IsPkcs1(this.signatureFormat))
			dictionary.SetCertificates(SignatureVerifier2.BuildIdentifierSet(this.SigningSource?.Handle, this.validationInfo?.GetPrimaryItems()));

		var permissions = this.pageIndex;
		var fieldData = owner.cfqs;

		// The references array is created only when a page index or the owner's field data is
		// present. It can then hold a DocMDP entry, a FieldMDP entry, or both.
		if (permissions != null || fieldData != null)
		{
			var references = PdfArray.bbxq(1);

			if (permissions != null)
				references.Add(CertificationSignature.CreateDocMdp(permissions).GetDictionary());

			if (fieldData != null)
			{
				var document = owner.cfub;
				references.Add(CertificationSignature.CreateFieldMdp(fieldData, document).GetDictionary());
				// After the FieldMDP reference is built, the field data is also updated from the
				// document's AcroForm.
				fieldData.aons(document.GetAcroForm().afxs());
			}

			dictionary.SetReferences(references);
		}

		dictionary.Reason = this.GetSignerName();
		dictionary.SetSigningTime(this.GetSigningTime());
		dictionary.ContactInfo = this.GetReason();
		dictionary.SignerName = this.GetContentIdentifier();
		dictionary.Location = this.GetLocation();
		dictionary.SetSigningInfo(this.GetContactInfo(), this.GetSignatureName());

		return dictionary;
	}

	/// <summary>
	/// Picks the lowest PDF version that the settings need, checking the cases in order.
	/// PadesBaselineB or higher, or one specific KeyName, gives 1.7 with extension level 8. A field
	/// lock gives 1.7 with level 3. After that the digest algorithm decides.
	/// </summary>
	private PdfVersion GetRequiredVersion(ShapeOwner owner, out BinarySequence? extension, out int extensionLevel)
	{
		if (this.SigningSource == null)
		{
			extension = null;
			extensionLevel = 0;
			return PdfVersion.PDF_1_3;
		}

		string keyName = this.SigningSource.KeyName;

		if (this.level >= SignatureLevel.PadesBaselineB || keyName == StringTable.bvwc(-1060891636))
		{
			extension = SignatureTemplate.aijw;
			extensionLevel = 8;
			return PdfVersion.PDF_1_7;
		}

		var fieldData = owner.cfqs;
		bool hasFieldLock = fieldData != null && fieldData.aonp().HasValue;

		if (hasFieldLock)
		{
			extension = SignatureTemplate.aijw;
			extensionLevel = 3;
			return PdfVersion.PDF_1_7;
		}

		extension = null;
		extensionLevel = 0;

		switch (this.digestAlgorithm)
		{
			case DigestAlgorithm.RIPEMD160:
			case DigestAlgorithm.SHA384:
			case DigestAlgorithm.SHA512:
				return PdfVersion.PDF_1_7;

			case DigestAlgorithm.SHA256:
				return PdfVersion.PDF_1_6;

			default:
				// Reached only for digest algorithms outside the listed cases. With the specific
				// KeyName, a GetKeyId value of 1024 or less gives 1.5 when a page index or field
				// data exists and 1.3 otherwise. A value up to 4096 gives 1.5. For example, a
				// value of 2048 gives 1.5, while 8192 falls through to 1.6.
				if (keyName == StringTable.bvwc(-1060891403))
				{
					int keySize = this.SigningSource.Handle.GetKeyId();

					if (keySize <= 1024)
					{
						if (this.pageIndex != null || owner.cfqs != null)
							return PdfVersion.PDF_1_5;

						return PdfVersion.PDF_1_3;
					}

					if (keySize <= 4096)
						return PdfVersion.PDF_1_5;
				}

				return PdfVersion.PDF_1_6;
		}
	}

	/// <summary>
	/// PKCS#1 uses the encoded length for the key. Otherwise the result is the embedded info size,
	/// plus 25 and the LTV size when LTV data exists, plus 128. For example, 6000 with LTV data of
	/// size 3000 gives 6000 + 25 + 3000 + 128 = 9153.
	/// </summary>
	public virtual int CalculateSize()
	{
		this.CheckSettings();

		if (SignatureExtensions.IsPkcs1(this.signatureFormat))
			return SignatureVerifier2.GetEncodedLength(this.SigningSource.Handle.GetKeyId());

		int size = this.EmbeddedInfo.GetSize();

		if (this.ltvData != null)
			size += 25 + this.ltvData.__n74158456cb8042308d068ce5();

		return size + 128;
	}

	public virtual byte[] ComputeSignature(Stream stream)
	{
		this.CheckSettings();

		byte[] signature;

		if (SignatureExtensions.IsPkcs1(this.signatureFormat))
		{
			signature = CmsEngine.boba.__nf65b233218537de993dd2d1e(
				CmsEngine.boba.__n387d6625afc1a7a7062d9114(StreamHelper.ruu(stream), this.SigningSource, this.digestAlgorithm.ToString(), this.revocationProvider),
				true);

			// For a machine-bound source, the computed bytes are replaced by a zero-filled array
			// of CalculateSize length.
			if (this.SigningSource.IsMachineBound())
				signature = new byte[this.CalculateSize()];
		}
		else
		{
			// For the SHA1 PKCS#7 variant, the stream is first replaced by its digest, and the
			// container is built over that digest. The final argument to the container call is
			// false in this case.
			if (SignatureExtensions.IsPkcs7Sha1(this.signatureFormat))
			{
				byte[] digest = DigestAlgorithm2.oei(StringTable.bvwc(-1060890762), stream);
				stream = new MemoryStream(digest, 0, digest.Length, false, true);
			}

			signature = CmsEngine.boba.__na264f4ae804f4c0a8e1a9a75(this.EmbeddedInfo, stream, !SignatureExtensions.IsPkcs7Sha1(this.signatureFormat));

			if (this.SigningSource.IsMachineBound())
			{
				signature = new byte[this.CalculateSize()];
			}
			else if (this.ltvData != null)
			{
				byte[] signatureValue = CmsEngine.boba.__nea99e777bd0da3e3d966965d(signature, false, false).bxdm().Single().bgut();

				using (var signatureStream = new MemoryStream(signatureValue, 0, signatureValue.Length, false, true))
				{
					byte[] token = this.ltvData.__n34484c0833e8ee1c922f07f2(signatureStream);

					if (token != null && token.Length != 0)
						signature = CmsEngine.boba.__n548b262106cd85ac1f403029(signature, new SignedAttribute[] { new SignedAttribute(StringTable.bvwc(-1060891086), new byte[][] { token }) });
				}
			}
		}

		return signature;
	}

	/// <summary>
	/// Builds the container description from the signing key, digest name and revocation provider.
	/// It adds primary validation certificates, a bundle of secondary and tertiary items, a CAdES
	/// certificate attribute and a content reference attribute where present. It then stores a size
	/// computed from these lengths.
	/// </summary>
	private EmbeddedObjectInfo CreateEmbeddedInfo()
	{
		var info = new EmbeddedObjectInfo();
		info.SetShape(this.SigningSource);
		info.SetName(this.digestAlgorithm.ToString());
		info.SetTag(this.revocationProvider);

		int chainLength = 0;

		if (this.validationInfo != null)
		{
			if (this.validationInfo.GetPrimaryItems().Count > 0)
			{
				foreach (CertificateWrapper certificate in this.validationInfo.GetPrimaryItems())
				{
					info.GetChildren().Add((Certificate)certificate);
					// Sums the encoded length of each added certificate, which feeds the size
					// calculation below.
					chainLength += certificate.GetHandle().kjc().Length;
				}
			}

			if (this.validationInfo.GetSecondaryItems().Count > 0 || this.validationInfo.GetTertiaryItems().Count > 0)
				info.GetPrimaryParts().Add(new SignedAttribute(StringTable.bvwc(-1060891369), (object)CreateCertificateBundle(this.validationInfo), CmsEngine.boba));
		}

		if (this.signatureFormat == SignatureSubFilter.CAdES)
			info.GetPrimaryParts().Add(new SignedAttribute(StringTable.bvwc(-1060890978), new byte[][] { this.SigningSource.Handle.Export(DigestAlgorithm.SHA256, true) }));

		if (this.contentReference != null)
			info.GetPrimaryParts().Add(new SignedAttribute(StringTable.bvwc(-1060890942), (object)this.contentReference.awyn, CmsEngine.boba));

		var handle = this.SigningSource.Handle;
		info.SetSize(info.ComputeSize(
			!SignatureExtensions.IsPkcs7Sha1(this.signatureFormat),
			handle.GetHandle().kjc().Length,
			chainLength,
			handle.GetHandle().kiv().adip(),
			handle.GetHandle().kiw().Length / 2,
			handle.GetHandle().kjj(handle.GetKeyId())));

		return info;
	}

	private static CertificateBundle CreateCertificateBundle(ItemCollections items)
	{
		var bundle = new CertificateBundle();

		if (items.GetSecondaryItems().Count > 0)
		{
			foreach (DocumentSource source in items.GetSecondaryItems())
				bundle.blln().Add(source.GetBytes());
		}

		if (items.GetTertiaryItems().Count > 0)
		{
			foreach (OutlineItem2 item in items.GetTertiaryItems())
				bundle.bllo().Add(item.azkd());
		}

		return bundle;
	}

	private void CheckSettings()
	{
		if (this.SigningSource == null)
			throw new NotImplementedException(RangeFormatter.bqlj(typeof(SignatureBuilder), new string[] { StringTable.bvwc(-1061117389), StringTable.bvwc(-1061117315) }));
	}

	private static void ValidateFormat(SignatureSubFilter format, SignatureLevel level)
	{
		// At level None, only PKCS#1, PKCS7, the SHA1 PKCS#7 variant and CAdES are accepted. Any
		// higher level demands CAdES.
		if (level == SignatureLevel.None)
		{
			if (!SignatureExtensions.IsPkcs1(format) && format != SignatureSubFilter.PKCS7 && !SignatureExtensions.IsPkcs7Sha1(format) && format != SignatureSubFilter.CAdES)
				throw new InvalidOperationException(StringTable.bvwc(-1061117347));
		}
		else if (format != SignatureSubFilter.CAdES)
		{
			throw new InvalidOperationException(StringTable.bvwc(-1061116961));
		}
	}

	private static void ValidateLtvData(LtvData? ltvData, SignatureLevel level)
	{
		if (level >= SignatureLevel.PadesBaselineT && ltvData == null)
			throw new InvalidOperationException(StringTable.bvwc(-1061116720));
	}

	private static void ValidateValidationInfo(ItemCollections? validationInfo, SignatureLevel level)
	{
		// From PadesBaselineB upward, validation info may carry primary items only. Secondary or
		// tertiary items throw.
		if (level >= SignatureLevel.PadesBaselineB && validationInfo != null)
		{
			if (validationInfo.GetSecondaryItems().Count > 0 || validationInfo.GetTertiaryItems().Count > 0)
				throw new InvalidOperationException(StringTable.bvwc(-1061116477));
		}
	}

	private static void ValidateContentReference(ContentReference? contentReference, string? contentIdentifier, SignatureLevel level)
	{
		if (level >= SignatureLevel.PadesBaselineB && contentReference != null && contentIdentifier != null)
			throw new InvalidOperationException(StringTable.bvwc(-1061115979));
	}

	private static void ValidateSigningTime(DateTimeOffset? signingTime, SignatureLevel level)
	{
		if (level >= SignatureLevel.PadesBaselineB && !signingTime.HasValue)
			throw new InvalidOperationException(StringTable.bvwc(-1061111659));
	}

	/// <summary>
	/// Runs every level-dependent check against the current settings before the level changes, so a
	/// failure leaves the old level in place.
	/// </summary>
	private void ValidateLevel(SignatureLevel level)
	{
		ValidateFormat(this.signatureFormat, level);
		ValidateSigningTime(this.signingTime, level);
		ValidateContentReference(this.contentReference, this.contentIdentifier, level);
		ValidateValidationInfo(this.validationInfo, level);
		ValidateLtvData(this.ltvData, level);
	}

	SignatureDictionary SignatureBuilderBase.__n75b15c21cfac7af1afefa47f(ShapeOwner owner) => this.CreateSignatureDictionary(owner);

	PdfVersion SignatureBuilderBase.__n58afdc990bc984f3470b54fe(ShapeOwner owner, out BinarySequence? extension, out int extensionLevel) => this.GetRequiredVersion(owner, out extension, out extensionLevel);

	byte[] SignatureBuilderBase.__nc813a0ea0984d8895e1ad6a3(Stream stream) => this.ComputeSignature(stream);
}
