/*
 * Holds the settings and dictionary entries of a PDF password security handler. For a loaded
 * dictionary, the constructor maps the stored algorithm version, revision, crypt filters and raw
 * permissions onto three settings: method, scope and permissions. Any combination it does not
 * recognise throws. For a new handler, CreateCryptoHandler first writes the entries through one of
 * four Initialize routines, then derives the file key from the passwords and wraps it in an RC4 or
 * AES transform. Authenticate tests a candidate password against the stored keys and reports
 * whether it matched the user password, the owner password or both.
 */
using System;
using System.Security.Cryptography;
using GemBox.Document;

/// <summary>Encryption parameters of a PDF document.</summary>
internal sealed partial class EncryptionHandler : SecurityHandlerBase
{
	internal EncryptionHandler() : this(PdfDictionary.Create(13)) { }

	/// <summary>
	/// Defaults are set first and remain in place when IsLoaded() is false. Algorithm version 1
	/// with revision 3, and version 2, go to ApplyRevision3. Other version 1 revisions go to
	/// ApplyRevision2, and versions 4 and 5 go to ApplyCryptFilters. Raw permissions are read
	/// before the switch because ApplyRevision2 changes them by ref.
	/// </summary>
	internal EncryptionHandler(PdfDictionary dictionary) : base(dictionary)
	{
		userPassword = String.Empty;
		encryptionMethod = CipherSpec.AesBits128;
		encryptionScope = EncryptionScope.EncryptAll;

		if (IsLoaded())
		{
			double version = GetAlgorithmVersion();
			double revision = GetVersionNumber();
			var rawPermissions = GetRawPermissions();

			switch (version)
			{
				case 1:
					if (revision != 3)
						ApplyRevision2(revision, ref rawPermissions);
					else
						ApplyRevision3(revision);
					break;
				case 2:
					ApplyRevision3(revision);
					break;
				case 4: case 5:
					ApplyCryptFilters(version, revision);
					break;
				default: throw new InvalidOperationException(ResourceStrings.GetString(-1864743830));
			}

			// A loaded handler always gets a non-null permissions value here, so GetPermissions
			// never falls back to its defaults for it.
			permissions = ToPermissions(rawPermissions);
		}
	}

	/// <summary>
	/// Uses the key length declared in the dictionary when there is one, and otherwise the key size
	/// of the current method.
	/// </summary>
	private int GetKeyLengthInBits()
	{
		if (GetDeclaredKeyLength() is int keyLength)
			return keyLength;

		return encryptionMethod.GetKeySize();
	}

	/// <summary>
	/// Reached for algorithm version 1 with any revision except 3, and accepts only revision 2. It
	/// sets bits 8 to 11 of the raw permissions (3840 is 0xF00) and fixes the method to 40-bit RC4.
	/// </summary>
	private void ApplyRevision2(double revision, ref int rawPermissions)
	{
		if (revision != 2)
			throw new InvalidOperationException(ResourceStrings.GetString(-1864743830));

		rawPermissions |= 3840;
		encryptionMethod = CipherSpec.Rc4Bits40;
		encryptionScope = EncryptionScope.EncryptAll;
	}

	/// <summary>
	/// Chooses RC4 by the declared key length. Only 40 and 128 are accepted; any other length
	/// throws.
	/// </summary>
	private void ApplyRevision3(double revision)
	{
		if (revision != 3)
			throw new InvalidOperationException(ResourceStrings.GetString(-1864743830));

		switch (GetKeyLength())
		{
			case 40:
				encryptionMethod = CipherSpec.Rc4Bits40;
				break;
			case 128:
				encryptionMethod = CipherSpec.Rc4Bits128;
				break;
			default: throw new InvalidOperationException(ResourceStrings.GetString(-1864743830));
		}
		encryptionScope = EncryptionScope.EncryptAll;
	}

	/// <summary>
	/// Version 4 must pair with revision 4, and version 5 with revision 5 or 6. The filter layout
	/// then decides the method, and each layout is valid for only one version: V2 and AESV2 for
	/// version 4, AESV3 for version 5.
	/// </summary>
	private void ApplyCryptFilters(double version, double revision)
	{
		if (version == 4 && revision != 4 || version == 5 && (revision != 6 && revision != 5))
			throw new InvalidOperationException(ResourceStrings.GetString(-1864743830));

		var filter = GetCryptFilter();

		switch (filter.GetLayout())
		{
			case CryptMethod.V2:
				if (version != 4)
					throw new InvalidOperationException(ResourceStrings.GetString(-1864743830));

				// A missing order counts as 16. An order of 5 gives 40-bit RC4 and 16 gives
				// 128-bit RC4, the same pairs CreateCryptFilter writes.
				switch (filter.GetOrder())
				{
					case null: case 16:
						encryptionMethod = CipherSpec.Rc4Bits128;
						break;
					case 5:
						encryptionMethod = CipherSpec.Rc4Bits40;
						break;
					default: throw new InvalidOperationException(ResourceStrings.GetString(-1864743830));
				}
				break;
			case CryptMethod.AESV2:
				if (version != 4)
					throw new InvalidOperationException(ResourceStrings.GetString(-1864743830));
				encryptionMethod = CipherSpec.AesBits128;
				break;
			case CryptMethod.AESV3:
				if (version != 5)
					throw new InvalidOperationException(ResourceStrings.GetString(-1864743830));
				encryptionMethod = CipherSpec.AesBits256;
				break;
			default: throw new InvalidOperationException(ResourceStrings.GetString(-1864743830));
		}

		// The scope is rebuilt from None, with one flag added for each of the stream, string and
		// embedded-file filters that is StdCF. Metadata counts as encrypted only when its entry is
		// true and streams are encrypted. For example, StdCF streams with Identity strings and
		// files give EncryptStreams, plus EncryptMetadata when that entry is true.
		encryptionScope = EncryptionScope.None;
		AddScopeFlag(ref encryptionScope, GetStreamFilter(), EncryptionScope.EncryptStreams);
		AddScopeFlag(ref encryptionScope, GetStringFilter(), EncryptionScope.EncryptStrings);
		AddScopeFlag(ref encryptionScope, GetEmbeddedFileFilter(), EncryptionScope.EncryptEmbeddedFiles);
		if (GetEncryptMetadata() && (encryptionScope & EncryptionScope.EncryptStreams) != 0)
			encryptionScope |= EncryptionScope.EncryptMetadata;
	}

	/// <summary>
	/// Identity adds nothing, and any value other than StdCF or Identity throws rather than being
	/// ignored.
	/// </summary>
	private static void AddScopeFlag(ref EncryptionScope scope, CryptFilterMethod filter, EncryptionScope flag)
	{
		if (filter == CryptFilterMethod.StdCF)
			scope |= flag;
		else if (filter != CryptFilterMethod.Identity)
			throw new InvalidOperationException(ResourceStrings.GetString(-1864743830));
	}

	/// <summary>
	/// Chooses which revision to write for a new handler, and 40-bit RC4 returns at once after
	/// revision 2. Any scope other than EncryptAll goes to AES-256 or revision 4, the only routines
	/// that write stream, string and file filters. When only embedded files are encrypted, the
	/// owner password is cleared first, so GetOwnerPassword returns the user password. The crypt
	/// filter is then given the EFOpen event. With EncryptAll, each AES method has its own routine,
	/// and RC4-128 takes revision 3 for a legacy PDF version and revision 4 otherwise.
	/// </summary>
	private void InitializeEncryption(bool legacyVersion, ByteSequence documentId, MD5 md5, HashState hashState, Aes aes, SHA256 sha256, SHA384 sha384, SHA512 sha512, RandomNumberGenerator random)
	{
		SetFilter(SecurityHandlerBase.StandardFilter);

		// Legacy encryption

		if (encryptionMethod == CipherSpec.Rc4Bits40)
		{
			InitializeRevision2(documentId, md5, hashState);
			return;
		}

		if (encryptionScope != EncryptionScope.EncryptAll)
		{
			if (encryptionScope == EncryptionScope.EncryptEmbeddedFiles)
				ownerPassword = null;

			if (encryptionMethod == CipherSpec.AesBits256)
				InitializeAes256(aes, sha256, sha384, sha512, random);
			else
				InitializeRevision4(documentId, md5, hashState);

			if (encryptionScope == EncryptionScope.EncryptEmbeddedFiles)
				GetCryptFilter().SetRotation(AuthEvent.EFOpen);
			return;
		}

		if ((GetPermissions() & (DocumentPermissions)3840) == (DocumentPermissions)3840)
		{
			if (encryptionMethod == CipherSpec.AesBits256)
				InitializeAes256(aes, sha256, sha384, sha512, random);
			else if (encryptionMethod == CipherSpec.AesBits128)
				InitializeRevision4(documentId, md5, hashState);
			else if (legacyVersion)
			{
				if (encryptionMethod == CipherSpec.Rc4Bits40)
					InitializeRevision2(documentId, md5, hashState);
				else
					InitializeRevision3(documentId, md5, hashState);
			}
			else
				InitializeRevision4(documentId, md5, hashState);
		}
		else if (encryptionMethod == CipherSpec.AesBits256)
			InitializeAes256(aes, sha256, sha384, sha512, random);
		else if (encryptionMethod == CipherSpec.AesBits128)
			InitializeRevision4(documentId, md5, hashState);
		else if (legacyVersion)
			InitializeRevision3(documentId, md5, hashState);
		else
			InitializeRevision4(documentId, md5, hashState);
	}

	/// <summary>
	/// Writes algorithm version 5 and revision 6 entries around a random 32-byte file key. The user
	/// key is computed first because encrypting the owner secret takes it as input. Each call also
	/// outputs a second value, which is stored in the matching encryption-key entry. Raw
	/// permissions are stored before EncryptPermissions reads them back, and one metadata flag
	/// feeds both the encrypted permissions and the entry.
	/// </summary>
	private void InitializeAes256(Aes aes, SHA256 sha256, SHA384 sha384, SHA512 sha512, RandomNumberGenerator random)
	{
		var fileKey = new byte[32];
		EncryptionHelper.FillRandom(random, fileKey);

		SetAlgorithmVersion(5);
		SetKeyLength(encryptionMethod.GetKeySize());

		var filter = new PageViewOptions();
		filter.SetLayout(CryptMethod.AESV3);
		SetCryptFilter(filter);

		SetStreamFilter((encryptionScope & EncryptionScope.EncryptStreams) != 0 ? CryptFilterMethod.StdCF : CryptFilterMethod.Identity);
		SetStringFilter((encryptionScope & EncryptionScope.EncryptStrings) != 0 ? CryptFilterMethod.StdCF : CryptFilterMethod.Identity);
		SetEmbeddedFileFilter((encryptionScope & EncryptionScope.EncryptEmbeddedFiles) != 0 ? CryptFilterMethod.StdCF : CryptFilterMethod.Identity);

		SetVersionNumber(6);
		var userKey = ByteSequence.FromBytes(StringEncodingKind.Literal, EncryptionHelper.EncryptSecret(userPassword, fileKey, aes, sha256, sha384, sha512, random, out byte[] userEncryptionKey));
		byte[] ownerEncryptionKey;
		SetOwnerKey(ByteSequence.FromBytes(StringEncodingKind.Literal, EncryptionHelper.EncryptSecretWithKey(ownerPassword, fileKey, userKey, aes, sha256, sha384, sha512, random, out ownerEncryptionKey)));
		SetUserKey(userKey);
		SetOwnerEncryptionKey(ByteSequence.FromBytes(StringEncodingKind.Literal, ownerEncryptionKey));
		SetUserEncryptionKey(ByteSequence.FromBytes(StringEncodingKind.Literal, userEncryptionKey));

		SetRawPermissions(ToRawPermissions(GetPermissions()));

		var encryptMetadata = (encryptionScope & EncryptionScope.EncryptMetadata) != 0;
		SetEncryptedPermissions(ByteSequence.FromBytes(StringEncodingKind.Literal, EncryptionHelper.EncryptPermissions(fileKey, GetRawPermissions(), encryptMetadata, aes)));
		SetEncryptMetadata(encryptMetadata);
	}

	/// <summary>
	/// Writes algorithm version 4 and revision 4 entries with a crypt filter that matches the
	/// method. The key length is written before GetKeyLength() / 8 reads it as a byte count; 128
	/// bits gives 16. The owner key comes from both passwords and is stored before the user key,
	/// which is computed from it. Raw permissions are computed once and used both for the user key
	/// and for the stored entry.
	/// </summary>
	private void InitializeRevision4(ByteSequence documentId, MD5 md5, HashState hashState)
	{
		ValidatePasswords();

		SetAlgorithmVersion(4);
		SetKeyLength(encryptionMethod.GetKeySize());

		SetCryptFilter(CreateCryptFilter(encryptionMethod));

		SetStreamFilter((encryptionScope & EncryptionScope.EncryptStreams) != 0 ? CryptFilterMethod.StdCF : CryptFilterMethod.Identity);
		SetStringFilter((encryptionScope & EncryptionScope.EncryptStrings) != 0 ? CryptFilterMethod.StdCF : CryptFilterMethod.Identity);
		SetEmbeddedFileFilter((encryptionScope & EncryptionScope.EncryptEmbeddedFiles) != 0 ? CryptFilterMethod.StdCF : CryptFilterMethod.Identity);

		SetVersionNumber(4);
		SetOwnerKey(ByteSequence.FromBytes(StringEncodingKind.Literal, EncryptionHelper.DeriveKeyBytes(ownerPassword, userPassword, GetVersionNumber(), GetKeyLength() / 8, md5, hashState)));

		int rawPermissions = ToRawPermissions(GetPermissions());
		var encryptMetadata = (encryptionScope & EncryptionScope.EncryptMetadata) != 0;
		SetUserKey(ByteSequence.FromBytes(StringEncodingKind.Literal, EncryptionHelper.ComputeSecondKey(userPassword, GetOwnerKey(), rawPermissions, documentId, GetVersionNumber(), encryptMetadata, GetKeyLength() / 8, md5, hashState)));
		SetRawPermissions(rawPermissions);
		SetEncryptMetadata(encryptMetadata);
	}

	/// <summary>
	/// Like revision 4 but without crypt filters. The metadata flag is read from the dictionary
	/// rather than from the scope, so an absent entry counts as true.
	/// </summary>
	private void InitializeRevision3(ByteSequence documentId, MD5 md5, HashState hashState)
	{
		ValidatePasswords();

		SetAlgorithmVersion(2);
		SetKeyLength(encryptionMethod.GetKeySize());

		SetVersionNumber(3);
		SetOwnerKey(ByteSequence.FromBytes(StringEncodingKind.Literal, EncryptionHelper.DeriveKeyBytes(ownerPassword, userPassword, GetVersionNumber(), GetKeyLength() / 8, md5, hashState)));

		int rawPermissions = ToRawPermissions(GetPermissions());
		SetUserKey(ByteSequence.FromBytes(StringEncodingKind.Literal, EncryptionHelper.ComputeSecondKey(userPassword, GetOwnerKey(), rawPermissions, documentId, GetVersionNumber(), GetEncryptMetadata(), GetKeyLength() / 8, md5, hashState)));
		SetRawPermissions(rawPermissions);
	}

	/// <summary>
	/// Writes no key length, so GetKeyLength() / 8 is read without this routine setting it. It uses
	/// ComputeFirstKey instead of ComputeSecondKey.
	/// </summary>
	private void InitializeRevision2(ByteSequence documentId, MD5 md5, HashState hashState)
	{
		ValidatePasswords();

		SetAlgorithmVersion(1);

		SetVersionNumber(2);
		SetOwnerKey(ByteSequence.FromBytes(StringEncodingKind.Literal, EncryptionHelper.DeriveKeyBytes(ownerPassword, userPassword, GetVersionNumber(), GetKeyLength() / 8, md5, hashState)));
		int rawPermissions = ToRawPermissions(GetPermissions());
		SetUserKey(ByteSequence.FromBytes(StringEncodingKind.Literal, EncryptionHelper.ComputeFirstKey(userPassword, GetOwnerKey(), rawPermissions, documentId, GetVersionNumber(), GetEncryptMetadata(), GetKeyLength() / 8, md5, hashState)));
		SetRawPermissions(rawPermissions);
	}

	/// <summary>
	/// Keeps only bits 2 to 5 and 8 to 11 of the raw value (3900 is 0xF3C). For example, -1052
	/// (0xFFFFFBE4) gives 2852 (0xB24).
	/// </summary>
	private static DocumentPermissions ToPermissions(int rawPermissions) => (DocumentPermissions)(rawPermissions & 3900);

	/// <summary>
	/// Sets every bit outside 0xF3F (3903), ORs in the permissions and clears bits 0 and 1, so the
	/// result is always negative. For example, 2852 becomes 0xFFFFFBE4, that is -1052, which
	/// ToPermissions maps back to 2852.
	/// </summary>
	private static int ToRawPermissions(DocumentPermissions permissions) => (~3903 | (int)permissions) & ~3;

	private static readonly PdfKeyDescriptor RevisionEntry = new PdfKeyDescriptor(ResourceStrings.GetString(-1865222237), PdfObjectType2.Number, 68, PdfVersion.PDF_1_0, PdfRequirement.Required);
	internal double GetVersionNumber() => ((NumericObject)Dictionary.GetInheritableValue(RevisionEntry)).GetValue();
	private void SetVersionNumber(double value) => Dictionary.SetInheritableValue(RevisionEntry, NumericObject.Create(value));

	private static readonly PdfKeyDescriptor OwnerEntry = new PdfKeyDescriptor(ResourceStrings.GetString(-1865222372), PdfObjectType2.String, 68, PdfVersion.PDF_1_0, PdfRequirement.Required);
	private ByteSequence GetOwnerKey() => (ByteSequence)Dictionary.GetInheritableValue(OwnerEntry);
	private void SetOwnerKey(ByteSequence value) => Dictionary.SetInheritableValue(OwnerEntry, value);

	private static readonly PdfKeyDescriptor UserEntry = new PdfKeyDescriptor(ResourceStrings.GetString(-1865222198), PdfObjectType2.String, 68, PdfVersion.PDF_1_0, PdfRequirement.Required);
	private ByteSequence GetUserKey() => (ByteSequence)Dictionary.GetInheritableValue(UserEntry);
	private void SetUserKey(ByteSequence value) => Dictionary.SetInheritableValue(UserEntry, value);

	private static readonly PdfKeyDescriptor OwnerEncryptionEntry = new PdfKeyDescriptor(ResourceStrings.GetString(-1865266920), PdfObjectType2.String, 0, PdfVersion.PDF_2_0, PdfRequirement.Optional);
	private ByteSequence GetOwnerEncryptionKey() => (ByteSequence)Dictionary.GetInheritableValue(OwnerEncryptionEntry);
	private void SetOwnerEncryptionKey(ByteSequence value) => Dictionary.SetInheritableValue(OwnerEncryptionEntry, value);

	private static readonly PdfKeyDescriptor UserEncryptionEntry = new PdfKeyDescriptor(ResourceStrings.GetString(-1864746959), PdfObjectType2.String, 0, PdfVersion.PDF_2_0, PdfRequirement.Optional);
	private ByteSequence GetUserEncryptionKey() => (ByteSequence)Dictionary.GetInheritableValue(UserEncryptionEntry);
	private void SetUserEncryptionKey(ByteSequence value) => Dictionary.SetInheritableValue(UserEncryptionEntry, value);

	private static readonly PdfKeyDescriptor PermissionsEntry = new PdfKeyDescriptor(ResourceStrings.GetString(-1865222279), PdfObjectType2.Number, 68, PdfVersion.PDF_1_0, PdfRequirement.Required);
	private void SetRawPermissions(int value) => Dictionary.SetInheritableValue(PermissionsEntry, CachedNumber.FromInt32(value));

	private static readonly PdfKeyDescriptor EncryptedPermissionsEntry = new PdfKeyDescriptor(ResourceStrings.GetString(-1864746952), PdfObjectType2.String, 0, PdfVersion.PDF_2_0, PdfRequirement.Optional);
	private void SetEncryptedPermissions(ByteSequence value) => Dictionary.SetInheritableValue(EncryptedPermissionsEntry, value);

	private static readonly PdfKeyDescriptor EncryptMetadataEntry = new PdfKeyDescriptor(ResourceStrings.GetString(-1864744706), PdfObjectType2.Boolean, 68, PdfVersion.PDF_1_5, PdfRequirement.Optional);
	/// <summary>
	/// A missing entry reads as true. SetEncryptMetadata passes null for true and a flag object
	/// only for false.
	/// </summary>
	private bool GetEncryptMetadata() => ((BoolFlag)Dictionary.GetInheritableValue(EncryptMetadataEntry))?.GetFlagValue() ?? true;
	private void SetEncryptMetadata(bool value) => Dictionary.SetInheritableValue(EncryptMetadataEntry, value ? null : BoolFlag.GetFalse());

	private static readonly Utf8Sequence CryptFilterName = Utf8Sequence.Intern(ResourceStrings.GetString(-1864746964));
	private PageViewOptions GetCryptFilter() => GetFilterEntry(CryptFilterName);
	private void SetCryptFilter(PageViewOptions value) => SetFilterEntry(CryptFilterName, value);

	/// <summary>Gets the user password for PDF document.</summary>
	public string GetUserPassword() => userPassword;
	/// <summary>
	/// A null value is stored as an empty string, and EnsureWritable is checked before any change.
	/// </summary>
	public void SetUserPassword(string value)
	{
		EnsureWritable();
		userPassword = value ?? String.Empty;
	}

	/// <summary>Gets the owner password for PDF document.</summary>
	public string GetOwnerPassword() => ownerPassword ?? userPassword;
	/// <summary>
	/// A null owner password means none of its own. GetOwnerPassword then returns the user
	/// password, ValidatePasswords skips it, and ComputeEncryptionKey falls back to the user
	/// password.
	/// </summary>
	public void SetOwnerPassword(string value)
	{
		EnsureWritable();
		ownerPassword = value;
	}

	/// <summary>
	/// Both fields feed key derivation and are overwritten by AuthenticateDocument with the
	/// passwords it finds.
	/// </summary>
	private string userPassword, ownerPassword;

	private DocumentPermissions? permissions;

	/// <summary>Gets the permissions to control what is allowed to do with the PDF document after opened with the password.</summary>
	public DocumentPermissions GetPermissions()
	{
		if (permissions is DocumentPermissions value)
			return value;

		// The two defaults differ only in bits 3 and 4: 2876 adds the values 8 and 16 to 2852.
		if (ownerPassword != null)
			return (DocumentPermissions)2852;

		return (DocumentPermissions)2876;
	}
	public void SetPermissions(DocumentPermissions value)
	{
		EnsureWritable();
		permissions = value;
	}

	private CipherSpec encryptionMethod;

	/// <summary>Gets the encryption algorithm.</summary>
	public CipherSpec GetEncryptionMethod() => encryptionMethod;
	/// <summary>
	/// Accepts only the four CipherSpec values this class handles and throws ArgumentException for
	/// any other.
	/// </summary>
	public void SetEncryptionMethod(CipherSpec value)
	{
		EnsureWritable();

		if (value != CipherSpec.Rc4Bits40 && value != CipherSpec.Rc4Bits128 && value != CipherSpec.AesBits128 && value != CipherSpec.AesBits256)
			throw new ArgumentException(ResourceStrings.GetString(-1864746992), ResourceStrings.GetString(-1864746780));

		encryptionMethod = value;
	}

	private EncryptionScope encryptionScope;

	/// <summary>Determines which data is encrypted.</summary>
	public EncryptionScope GetEncryptionScope() => encryptionScope;
	/// <summary>
	/// Drops EncryptMetadata whenever EncryptStreams is absent; for example, EncryptMetadata |
	/// EncryptStrings is stored as EncryptStrings.
	/// </summary>
	public void SetEncryptionScope(EncryptionScope value)
	{
		EnsureWritable();
		encryptionScope = value;
		if ((encryptionScope & EncryptionScope.EncryptMetadata) != 0 && (encryptionScope & EncryptionScope.EncryptStreams) == 0)
			encryptionScope &= ~EncryptionScope.EncryptMetadata;
	}

	internal override bool EncryptsMetadata() => (encryptionScope & EncryptionScope.EncryptMetadata) != 0;

	/// <summary>
	/// RC4 filters carry an order of 5 or 16, which ApplyCryptFilters maps back to 40 or 128 bits.
	/// AES filters carry no order.
	/// </summary>
	private static PageViewOptions CreateCryptFilter(CipherSpec method)
	{
		if (method == CipherSpec.Rc4Bits40)
		{
			var filter = new PageViewOptions();
			filter.SetLayout(CryptMethod.V2);
			filter.SetOrder(5);
			return filter;
		}

		if (method == CipherSpec.Rc4Bits128)
		{
			var filter = new PageViewOptions();
			filter.SetLayout(CryptMethod.V2);
			filter.SetOrder(16);
			return filter;
		}

		if (method == CipherSpec.AesBits128)
		{
			var filter = new PageViewOptions();
			filter.SetLayout(CryptMethod.AESV2);
			return filter;
		}

		if (method == CipherSpec.AesBits256)
		{
			var filter = new PageViewOptions();
			filter.SetLayout(CryptMethod.AESV3);
			return filter;
		}

		throw new InvalidOperationException(ResourceStrings.GetString(-1864743830));
	}

	/// <summary>
	/// Revision 4 or lower hashes the user password with the owner key, raw permissions, document
	/// ID and metadata flag into GetKeyLengthInBits() / 8 bytes. Revision 5 and above derive the
	/// key from the owner password when one is set, and otherwise from the user password. A flag
	/// tells the helper which password it received, and a separate flag marks revision 5.
	/// </summary>
	private byte[] ComputeEncryptionKey(ByteSequence documentId, MD5 md5, Aes aes, SHA256 sha256, SHA384 sha384, SHA512 sha512)
	{
		var revision = GetVersionNumber();

		if (revision <= 4)
			return EncryptionHelper.ComputeVerifierHash(userPassword, GetOwnerKey(), GetRawPermissions(), documentId, revision, GetEncryptMetadata(), GetKeyLengthInBits() / 8, md5);
		else if (revision >= 5)
			return EncryptionHelper.DeriveEncryptionKey(ownerPassword ?? userPassword, ownerPassword != null, GetOwnerKey(), GetOwnerEncryptionKey(), GetUserKey(), GetUserEncryptionKey(), aes, sha256, sha384, sha512, revision == 5);

		throw new InvalidOperationException(ResourceStrings.GetString(-1864743830));
	}

	/// <summary>
	/// Creates only the primitives the method needs: MD5 and HashState for every method except
	/// AES-256, and AES, three SHA hashes and a random generator for AES-256. Entries are written
	/// only when the dictionary was not loaded, and the key is computed afterwards from those
	/// entries. Computing the key first would read entries that do not yet exist. The transform is
	/// chosen by the method's algorithm.
	/// </summary>
	internal override ObjectCipher CreateCryptoHandler(ByteSequence documentId, PdfVersion? version)
	{
		bool legacyVersion = false;
		MD5 md5 = null;
		HashState hashState = null;
		Aes aes = null;
		SHA256 sha256 = null;
		SHA384 sha384 = null;
		SHA512 sha512 = null;
		RandomNumberGenerator random = null;

		if (encryptionMethod != CipherSpec.AesBits256)
		{
			// A null version counts as not legacy, which sends RC4-128 with EncryptAll to revision
			// 4.
			legacyVersion = version != null && ComparisonHelper.Compare(version, PdfVersion.PDF_1_4) <= 0;
			md5 = MD5.Create();
			hashState = HashState.Create();
		}
		else
		{
			aes = Aes.Create();
			sha256 = SHA256.Create();
			sha384 = SHA384.Create();
			sha512 = SHA512.Create();
			random = RandomNumberGenerator.Create();
		}

		if (!IsLoaded())
			InitializeEncryption(legacyVersion, documentId, md5, hashState, aes, sha256, sha384, sha512, random);

		var key = ComputeEncryptionKey(documentId, md5, aes, sha256, sha384, sha512);

		switch (encryptionMethod.GetAlgorithm())
		{
			case CipherAlgorithm.RC4:
				return new EncryptionTransform(this, key, md5, hashState);
			case CipherAlgorithm.AES:
				return new AesCipherTransform(this, key, md5);
			default:
				throw new InvalidOperationException(ResourceStrings.GetString(-1864743830));
		}
	}

	/// <summary>
	/// Empty passwords always pass. A non-empty user password, or a set owner password, that
	/// ByteReaderFactory cannot encode throws.
	/// </summary>
	private void ValidatePasswords()
	{
		if (IsNotEncodable(userPassword))
			throw new TextNode(ErrorMessages2.Format(ResourceStrings.GetString(-1864746775)));
		if (ownerPassword != null && IsNotEncodable(ownerPassword))
			throw new TextNode(ErrorMessages2.Format(ResourceStrings.GetString(-1864745207)));
	}

	private static bool IsNotEncodable(string password) => password.Length > 0 && !ByteReaderFactory.CanEncode(password.AsSpan());

	/// <summary>
	/// Unlike TryAuthenticate, this overwrites both password fields with whatever Authenticate
	/// found.
	/// </summary>
	internal ValidationState AuthenticateDocument(string password, ByteSequence documentId) => Authenticate(password, documentId, out userPassword, out ownerPassword);

	/// <summary>Checks whether specified password string is the user or owner password.</summary>
	/// <param name="password">The password string to perform the check for.</param>
	/// <param name="document">The PDF for which the check is performed.</param>
	/// <param name="hasDifferentPasswords">
	/// This <see langword="out"/> parameter indicates whether <paramref name="password"/> is an owner password
	/// that differs from the user password.
	/// </param>
	/// <returns>
	/// <strong><see langword="true"/></strong> if the <paramref name="password"/> matches the user or owner password;
	/// otherwise, <strong><see langword="false"/></strong>.
	/// </returns>
	/// <exception cref="ArgumentNullException">Argument <paramref name="password"/> or <paramref name="document"/> is <see langword="null"/>.</exception>
	public bool TryAuthenticate(string password, PdfDocument2 document, out bool hasDifferentPasswords)
	{
		ArgumentValidator.ThrowIfNull(password, ResourceStrings.GetString(-1865307246));
		ArgumentValidator.ThrowIfNull(document, ResourceStrings.GetString(-1865394417));

		// A document without an identifier returns false with no exception.
		var documentId = document.Identifier?.GetFirst();
		if (documentId == null)
		{
			hasDifferentPasswords = false;
			return false;
		}

		// The found passwords go only into local variables, so this handler's fields stay
		// unchanged. hasDifferentPasswords is true only when an owner password that differs from
		// the user password matched.
		if (Authenticate(password, documentId, out string foundUserPassword, out string foundOwnerPassword) == ValidationState.Correct)
		{
			hasDifferentPasswords = foundOwnerPassword != null;
			return true;
		}

		hasDifferentPasswords = false;
		return false;
	}

	/// <summary>
	/// For revision 4 or lower, a password the byte encoding cannot represent returns
	/// InvalidEncoding before any hashing. The password is tried as owner password first, which
	/// also recovers the user password. When both are the same string, only the user password is
	/// recorded. Otherwise the password is then tried as the user password.
	/// </summary>
	private ValidationState Authenticate(string password, ByteSequence documentId, out string foundUserPassword, out string foundOwnerPassword)
	{
		foundUserPassword = null;
		foundOwnerPassword = null;
		var isValid = false;

		if (GetVersionNumber() <= 4)
		{
			if (IsNotEncodable(password))
				return ValidationState.InvalidEncoding;

			var hashState = HashState.Create();
			using (var md = MD5.Create())
			{
				if (isValid = EncryptionHelper.TryUnprotect(password, GetVersionNumber(), GetKeyLengthInBits() / 8, md, hashState, GetOwnerKey(), GetRawPermissions(), documentId, GetEncryptMetadata(), GetUserKey(), out string recoveredUserPassword))
				{
					foundOwnerPassword = password == recoveredUserPassword ? null : password;
					foundUserPassword = recoveredUserPassword;
				}
				else if (isValid = EncryptionHelper.VerifyKey(password, GetOwnerKey(), GetRawPermissions(), documentId, GetVersionNumber(), GetEncryptMetadata(), GetKeyLengthInBits() / 8, md, hashState, GetUserKey()))
					foundUserPassword = password;
			}
		}
		else if (isValid = VerifyOwnerPassword(password))
		{
			// For revision 5 and above, an owner match is resolved further. If the same string
			// also opens as the user password, only the user password is kept. Otherwise an empty
			// user password is tried, and failing that the owner password is used as the user
			// password too.
			foundOwnerPassword = password;
			if (VerifyUserPassword(password))
			{
				foundUserPassword = password;
				foundOwnerPassword = null;
			}
			else if (VerifyUserPassword(String.Empty))
				foundUserPassword = String.Empty;
			else
				foundUserPassword = foundOwnerPassword;
		}
		else if (isValid = VerifyUserPassword(password))
			foundUserPassword = password;

		if (!isValid)
			return ValidationState.Invalid;

		return ValidationState.Correct;
	}

	/// <summary>
	/// Each call creates and disposes its own AES and SHA instances, and the last argument is true
	/// only for revision 5.
	/// </summary>
	private bool VerifyOwnerPassword(string password)
	{
		using (var aes = Aes.Create())
		using (var sha256 = SHA256.Create())
		using (var sha384 = SHA384.Create())
		using (var sha512 = SHA512.Create())
			return EncryptionHelper.VerifyAgileKey(password, GetOwnerKey(), GetUserKey(), aes, sha256, sha384, sha512, GetVersionNumber() == 5);
	}

	private bool VerifyUserPassword(string password)
	{
		using (var aes = Aes.Create())
		using (var sha256 = SHA256.Create())
		using (var sha384 = SHA384.Create())
		using (var sha512 = SHA512.Create())
			return EncryptionHelper.VerifyKeyHash(password, GetUserKey(), aes, sha256, sha384, sha512, GetVersionNumber() == 5);
	}

	/// <summary>
	/// Copies only the five settings into a handler with a new dictionary. Entries of this
	/// instance, such as stored keys, are not copied.
	/// </summary>
	internal EncryptionHandler Clone() => new EncryptionHandler
	{
		userPassword = userPassword,
		ownerPassword = ownerPassword,
		permissions = permissions,
		encryptionMethod = encryptionMethod,
		encryptionScope = encryptionScope
	};
}
