/*
 * Reads and writes the encryption dictionary of the PDF standard password security handler. When
 * IsSealed is set, the constructor parses V, R, P, Length and the StdCF crypt filter to recover
 * the encryption level, the options and the permissions, and it throws on any combination it does
 * not accept. For a new object, callers set the passwords, permissions, level and options.
 * CreateSecurityHandler then calls Build, which picks a revision from those settings and writes V,
 * R, Length, O, U, P and related entries. It then derives the file encryption key from the
 * dictionary and the document ID and wraps that key in an RC4 or AES handler. SetPassword tests a
 * supplied password against a parsed dictionary and records which password it matched.
 */
using System;
using System.Diagnostics;
using System.Security.Cryptography;
using GemBox.Cryptography;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Text;

namespace GemBox.Pdf.Security
{
	// Password-based encryption.
	internal sealed class PdfPasswordEncryption : PdfEncryption
	{
		#region Constructor method

		// Constructor for a new object.
		internal PdfPasswordEncryption() : this(PdfDictionary.Create(13)) { }

		// Constructor for an existing dictionary object.
		internal PdfPasswordEncryption(PdfDictionary dictionary) : base(dictionary)
		{
			// The dictionary entries are parsed only when IsSealed is set. Otherwise the field
			// defaults stay in place until Build writes the entries: AES_128, EncryptAll and no
			// explicit permissions.
			if (IsSealed)
			{
				// Dispatch is on V first, and each helper then validates R. For example, V=1 with
				// R=2 goes to InitializeRevision2, V=2 with R=3 goes to InitializeRevision3, and
				// V=5 with R=6 goes to InitializeRevision4Or6.
				double v = V, r = R;
				// p is passed by reference so that revision 2 can widen it before it is converted
				// into permissions at the end.
				int p = P;

				// Initialize members from dictionary if existing/supported algorithm is used.
				if (v == 1)
				{
					// V=1 with R=3 is accepted and handled like V=2, so its Length still chooses
					// between 40-bit and 128-bit RC4.
					if (r == 3)
						InitializeRevision3(r);
					else
						InitializeRevision2(r, ref p);
				}
				else if (v == 2)
					InitializeRevision3(r);
				else if (v == 4 || v == 5)
					InitializeRevision4Or6(v, r);
				else
					throw new InvalidOperationException("Encryption information specified in the PDF file is not according to PDF standard.");

				// Storing the masked P makes the permissions field explicit, so it overrides the
				// password-dependent default in the Permissions getter.
				permissions = ToPermissions(p);
			}
		}

		/// <summary>
		/// ORs the revision3Permissions flags into p so that they read as granted, fixes the level
		/// at 40-bit RC4 and marks everything as encrypted. Any R other than 2 throws.
		/// </summary>
		private void InitializeRevision2(double r, ref int p)
		{
			if (r != 2)
				throw new InvalidOperationException("Encryption information specified in the PDF file is not according to PDF standard.");

			p |= (int)revision3Permissions;
			encryptionLevel = PdfEncryptionLevel.RC4_40;
			options = PdfEncryptionOptions.EncryptAll;
		}

		/// <summary>
		/// Accepts only R=3 and maps the Length entry, in bits, to a level. A Length of 40 gives
		/// RC4_40, 128 gives RC4_128, and any other value, such as 56, throws.
		/// </summary>
		private void InitializeRevision3(double r)
		{
			if (r != 3)
				throw new InvalidOperationException("Encryption information specified in the PDF file is not according to PDF standard.");

			switch (Length)
			{
				case 40:  encryptionLevel = PdfEncryptionLevel.RC4_40; break;

				case 128: encryptionLevel = PdfEncryptionLevel.RC4_128; break;

				default: throw new InvalidOperationException("Encryption information specified in the PDF file is not according to PDF standard.");
			}

			options = PdfEncryptionOptions.EncryptAll;
		}

		/// <summary>
		/// V=4 requires R=4, while V=5 accepts R=5 or R=6. The method of the StdCF crypt filter
		/// then sets the level and must agree with V: V2 and AESV2 are valid only under V=4, and
		/// AESV3 only under V=5.
		/// </summary>
		private void InitializeRevision4Or6(double v, double r)
		{
			if (v == 4 && r != 4 || v == 5 && r != 6 && r != 5)
				throw new InvalidOperationException("Encryption information specified in the PDF file is not according to PDF standard.");

			PdfCryptFilter cryptFilter = CryptFilter;
			switch (cryptFilter.CFM)
			{
				case PdfCryptFilterMethod.V2:
					if (v != 4)
						throw new InvalidOperationException("Encryption information specified in the PDF file is not according to PDF standard.");

					// The Length of a V2 filter is in bytes, so 5 means 40-bit and 16 means
					// 128-bit. A missing Length becomes -1 and lands in the throwing default.
					switch (cryptFilter.Length ?? -1)
					{
						case 5: encryptionLevel = PdfEncryptionLevel.RC4_40; break;

						case 16: encryptionLevel = PdfEncryptionLevel.RC4_128; break;

						default: throw new InvalidOperationException("Encryption information specified in the PDF file is not according to PDF standard.");
					}
					break;

				case PdfCryptFilterMethod.AESV2:
					if (v != 4)
						throw new InvalidOperationException("Encryption information specified in the PDF file is not according to PDF standard.");

					encryptionLevel = PdfEncryptionLevel.AES_128;
					break;

				case PdfCryptFilterMethod.AESV3:
					if (v != 5)
						throw new InvalidOperationException("Encryption information specified in the PDF file is not according to PDF standard.");

					encryptionLevel = PdfEncryptionLevel.AES_256;
					break;

				default: throw new InvalidOperationException("Encryption information specified in the PDF file is not according to PDF standard.");
			}

			// Unlike revisions 2 and 3, the options are rebuilt from the stream, string and
			// embedded-file filter names, starting from None.
			options = PdfEncryptionOptions.None;
			SetOptions(ref options, StreamFilterName, PdfEncryptionOptions.EncryptContent);
			SetOptions(ref options, StringFilterName, PdfEncryptionOptions.EncryptContent);
			SetOptions(ref options, EmbeddedFileFilterName, PdfEncryptionOptions.EncryptEmbeddedFiles);

			// Metadata encryption is recorded only when content is encrypted, which matches the
			// rule the Options setter enforces. The EncryptMetadata getter reads an absent entry
			// as true.
			if (EncryptMetadata && (options & PdfEncryptionOptions.EncryptContent) != 0)
				options |= PdfEncryptionOptions.EncryptMetadata;
		}

		/// <summary>
		/// StdCF turns the flag on, Identity leaves it off, and any other name throws. The stream
		/// and string filters share EncryptContent, so either one being StdCF sets it.
		/// </summary>
		private static void SetOptions(ref PdfEncryptionOptions options, Filters.PdfCryptFilterName filterName, PdfEncryptionOptions flag)
		{
			if (filterName == Filters.PdfCryptFilterName.StdCF)
				options |= flag;
			else if (filterName != Filters.PdfCryptFilterName.Identity)
				throw new InvalidOperationException("Encryption information specified in the PDF file is not according to PDF standard.");
		}

		#endregion

		#region Build method

		/// <summary>
		/// Chooses a revision and writes the entries for an unsealed object. RC4_40 always gives
		/// revision 2. With EncryptAll, AES_256 gives revision 6, AES_128 gives revision 4, and
		/// RC4_128 gives revision 3 when maintainBackwardCompatibility is set or revision 4
		/// otherwise. With any other options, AES_256 gives revision 6 and the remaining levels
		/// give revision 4.
		/// </summary>
		private void Build(bool maintainBackwardCompatibility, PdfString documentId,
			MD5 md5, RC4 rc4, Aes aes, SHA256 sha256, SHA384 sha384, SHA512 sha512, RandomNumberGenerator rng)
		{
			Filter = StandardName;

			if (encryptionLevel == PdfEncryptionLevel.RC4_40)
			{
				BuildRevision2(documentId, md5, rc4);
			}
			else if (options == PdfEncryptionOptions.EncryptAll)
			{
				if ((Permissions & revision3Permissions) != revision3Permissions)
				{
					if (encryptionLevel == PdfEncryptionLevel.AES_256)
						BuildRevision6(aes, sha256, sha384, sha512, rng);
					else if (encryptionLevel == PdfEncryptionLevel.AES_128)
						BuildRevision4(documentId, md5, rc4);
					else if (maintainBackwardCompatibility)
						BuildRevision3(documentId, md5, rc4);
					else
						BuildRevision4(documentId, md5, rc4);
				}
				else
				{
					if (encryptionLevel == PdfEncryptionLevel.AES_256)
						BuildRevision6(aes, sha256, sha384, sha512, rng);
					else if (encryptionLevel == PdfEncryptionLevel.AES_128)
						BuildRevision4(documentId, md5, rc4);
					else if (maintainBackwardCompatibility)
					{
						if (encryptionLevel == PdfEncryptionLevel.RC4_40)
							BuildRevision2(documentId, md5, rc4);
						else
							BuildRevision3(documentId, md5, rc4);
					}
					else
						BuildRevision4(documentId, md5, rc4);
				}
			}
			else
			{
				// When only embedded files are encrypted, the permissions password is cleared.
				// PermissionsPassword then falls back to the open password, and the default
				// Permissions switches to userPermissions unless permissions were set explicitly.
				if (options == PdfEncryptionOptions.EncryptEmbeddedFiles)
					permissionsPassword = null;

				if (encryptionLevel == PdfEncryptionLevel.AES_256)
					BuildRevision6(aes, sha256, sha384, sha512, rng);
				else
					BuildRevision4(documentId, md5, rc4);

				// The EFOpen authorization event is set after the call above, because that call is
				// what creates the crypt filter being modified.
				if (options == PdfEncryptionOptions.EncryptEmbeddedFiles)
					CryptFilter.AuthEvent = PdfAuthorizationEvent.EFOpen;
			}
		}

		/// <summary>
		/// Revision 6 uses a random 32-byte file key. Algorithm8 derives U and, through its out
		/// value, the key wrapped for UE from the open password. Algorithm9 needs the finished u to
		/// derive O and OE from PermissionsPassword, which is why u is computed first.
		/// </summary>
		private void BuildRevision6(Aes aes, SHA256 sha256, SHA384 sha384, SHA512 sha512, RandomNumberGenerator rng)
		{
			// Generate file encryption key.
			var k = new byte[32];
			PdfEncryptionAlgorithms.GetRandomBytes(rng, k);

			V = 5;
			// Length comes from KeyLength of the level, and the StdCF filter is AESV3 with no
			// Length of its own.
			Length = encryptionLevel.KeyLength;
			CryptFilter = new PdfCryptFilter() { CFM = PdfCryptFilterMethod.AESV3 };
			StreamFilterName = (options & PdfEncryptionOptions.EncryptContent) != 0 ? Filters.PdfCryptFilterName.StdCF : Filters.PdfCryptFilterName.Identity;
			StringFilterName = (options & PdfEncryptionOptions.EncryptContent) != 0 ? Filters.PdfCryptFilterName.StdCF : Filters.PdfCryptFilterName.Identity;
			EmbeddedFileFilterName = (options & PdfEncryptionOptions.EncryptEmbeddedFiles) != 0 ? Filters.PdfCryptFilterName.StdCF : Filters.PdfCryptFilterName.Identity;
			R = 6;
			var u = PdfString.Create(PdfStringForm.Literal, PdfEncryptionAlgorithms.Algorithm8(documentOpenPassword, k, aes, sha256, sha384, sha512, rng, out var encryptedKey1));
			O = PdfString.Create(PdfStringForm.Literal, PdfEncryptionAlgorithms.Algorithm9(PermissionsPassword,
				k, u, aes, sha256, sha384, sha512, rng, out var encryptedKey));
			U = u;
			OE = PdfString.Create(PdfStringForm.Literal, encryptedKey);
			UE = PdfString.Create(PdfStringForm.Literal, encryptedKey1);
			// P must be written before Perms, because Algorithm10 is given the stored P through
			// the getter.
			P = FromPermissions(Permissions);
			var encryptMetadata = (options & PdfEncryptionOptions.EncryptMetadata) != 0;
			Perms = PdfString.Create(PdfStringForm.Literal, PdfEncryptionAlgorithms.Algorithm10(k, P, encryptMetadata, aes));
			// The setter removes the entry for true and stores an explicit false otherwise.
			EncryptMetadata = encryptMetadata;
		}

		/// <summary>
		/// Writes a V=4/R=4 dictionary whose StdCF filter comes from CreateCryptFilter. Both
		/// passwords must pass the PdfDocEncoding check first. Algorithm3 computes O from the raw
		/// permissions password field and the open password. Algorithm5 then needs that O to
		/// compute U, so O must be assigned first.
		/// </summary>
		private void BuildRevision4(PdfString documentId, MD5 md5, RC4 rc4)
		{
			VerifyRevision4OrLessPassword();

			V = 4;
			Length = encryptionLevel.KeyLength;
			CryptFilter = CreateCryptFilter(encryptionLevel);
			StreamFilterName = (options & PdfEncryptionOptions.EncryptContent) != 0 ? Filters.PdfCryptFilterName.StdCF : Filters.PdfCryptFilterName.Identity;
			StringFilterName = (options & PdfEncryptionOptions.EncryptContent) != 0 ? Filters.PdfCryptFilterName.StdCF : Filters.PdfCryptFilterName.Identity;
			EmbeddedFileFilterName = (options & PdfEncryptionOptions.EncryptEmbeddedFiles) != 0 ? Filters.PdfCryptFilterName.StdCF : Filters.PdfCryptFilterName.Identity;
			R = 4;
			O = PdfString.Create(PdfStringForm.Literal, PdfEncryptionAlgorithms.Algorithm3(
				permissionsPassword, documentOpenPassword, R, Length / 8, md5, rc4));

			var permission = FromPermissions(Permissions);
			var encryptMetadata = (options & PdfEncryptionOptions.EncryptMetadata) != 0;
			U = PdfString.Create(PdfStringForm.Literal, PdfEncryptionAlgorithms.Algorithm5(
				documentOpenPassword, O, permission, documentId, R, encryptMetadata, Length / 8, md5, rc4));
			// P is written from the same local value that went into Algorithm5, so a key derived
			// later from P matches U.
			P = permission;
			EncryptMetadata = encryptMetadata;
		}

		/// <summary>
		/// Writes V=2/R=3 without crypt filter entries. Unlike revision 4, U is computed from the
		/// current EncryptMetadata entry rather than from the options flag, and that entry is left
		/// unchanged.
		/// </summary>
		private void BuildRevision3(PdfString documentId, MD5 md5, RC4 rc4)
		{
			VerifyRevision4OrLessPassword();

			V = 2;
			Length = encryptionLevel.KeyLength;
			R = 3;
			O = PdfString.Create(PdfStringForm.Literal, PdfEncryptionAlgorithms.Algorithm3(
				permissionsPassword, documentOpenPassword, R, Length / 8, md5, rc4));

			var permission = FromPermissions(Permissions);
			U = PdfString.Create(PdfStringForm.Literal, PdfEncryptionAlgorithms.Algorithm5(
				documentOpenPassword, O, permission, documentId, R, EncryptMetadata, Length / 8, md5, rc4));
			P = permission;
		}

		/// <summary>
		/// Writes V=1/R=2. Length is not assigned here, so Length / 8 reads whatever value Length
		/// currently holds. U is computed by Algorithm4 instead of Algorithm5.
		/// </summary>
		private void BuildRevision2(PdfString documentId, MD5 md5, RC4 rc4)
		{
			VerifyRevision4OrLessPassword();

			V = 1;
			R = 2;
			O = PdfString.Create(PdfStringForm.Literal, PdfEncryptionAlgorithms.Algorithm3(
				permissionsPassword, documentOpenPassword, R, Length / 8, md5, rc4));

			var permission = FromPermissions(Permissions);
			U = PdfString.Create(PdfStringForm.Literal, PdfEncryptionAlgorithms.Algorithm4(
				documentOpenPassword, O, permission, documentId, R, EncryptMetadata, Length / 8, md5, rc4));
			P = permission;
		}

		#endregion

		#region Helper methods

		/// <summary>
		/// Keeps only the bits of the raw P that are set in the mask and drops every other bit.
		/// </summary>
		private static PdfUserAccessPermissions ToPermissions(int p)
		{
			return (PdfUserAccessPermissions)(p & 3900);
		}

		/// <summary>
		/// ORs the permission flags into a fixed negative constant and then ANDs with -4, which
		/// clears the two lowest bits. The sign bit stays set, so the result is always negative.
		/// </summary>
		private static int FromPermissions(PdfUserAccessPermissions permissions)
		{
			return (-3904 | (int)permissions) & -4;
		}

		#endregion

		#region Dictionary properties

		// Revision number of the standard security handler.
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal double R
		{
			get { return ((PdfNumber)dictionary[REntryInfo]).Value; }
			private set { dictionary[REntryInfo] = PdfNumber.Create(value); }
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo REntryInfo = new PdfDictionaryEntryInfo(
			"R", PdfValueTypes.Number, PdfDictionaryOptions.MaintainParsing,
			PdfVersion.PDF_1_0, PdfValueOptions.Required, null);

		// Owner password key.
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfString O
		{
			get { return (PdfString)dictionary[OEntryInfo]; }
			set { dictionary[OEntryInfo] = value; }
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo OEntryInfo = new PdfDictionaryEntryInfo(
			"O", PdfValueTypes.String, PdfDictionaryOptions.MaintainParsing,
			PdfVersion.PDF_1_0, PdfValueOptions.Required, null);

		// User password key.
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfString U
		{
			get { return (PdfString)dictionary[UEntryInfo]; }
			set { dictionary[UEntryInfo] = value; }
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo UEntryInfo = new PdfDictionaryEntryInfo(
			"U", PdfValueTypes.String, PdfDictionaryOptions.MaintainParsing,
			PdfVersion.PDF_1_0, PdfValueOptions.Required, null);

		// Owner encryption key.
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfString OE
		{
			get { return (PdfString)dictionary[OEEntryInfo]; }
			set { dictionary[OEEntryInfo] = value; }
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo OEEntryInfo = new PdfDictionaryEntryInfo(
			"OE", PdfValueTypes.String, 0,
			PdfVersion.PDF_2_0, PdfValueOptions.Optional, null);

		// User encryption key.
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfString UE
		{
			get { return (PdfString)dictionary[UEEntryInfo]; }
			set { dictionary[UEEntryInfo] = value; }
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo UEEntryInfo = new PdfDictionaryEntryInfo(
			"UE", PdfValueTypes.String, 0,
			PdfVersion.PDF_2_0, PdfValueOptions.Optional, null);

		// Extended permissions.
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int P
		{
			get
			{
				var p = dictionary.GetValue<PdfInteger>(PEntryInfo);
				// A P value stored as a long is narrowed through uint. For example, 4294967292
				// reads back as -4, the same 32 bits as the signed form.
				return p.IsLong ? (int)(uint)p.LongValue : p.Value;
			}
			set { dictionary[PEntryInfo] = PdfInteger.Create(value); }
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo PEntryInfo = new PdfDictionaryEntryInfo(
			"P", PdfValueTypes.Number, PdfDictionaryOptions.MaintainParsing,
			PdfVersion.PDF_1_0, PdfValueOptions.Required, null);

		// Permissions validation.
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfString Perms
		{
			// Perms is only ever written; nothing in this class reads it back.
			set { dictionary[PermsEntryInfo] = value; }
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo PermsEntryInfo = new PdfDictionaryEntryInfo(
			"Perms", PdfValueTypes.String, 0,
			PdfVersion.PDF_2_0, PdfValueOptions.Optional, null);

		// Indicates whether the metadata stream is encrypted/decrypted.
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool EncryptMetadata
		{
			// An absent entry reads as true.
			get { return ((PdfBoolean)dictionary[EncryptMetadataEntryInfo])?.Value ?? true; }
			set
			{
				// True(defaultEntryValue) value should be ommited.
				dictionary[EncryptMetadataEntryInfo] = value ? null : PdfBoolean.False;
			}
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo EncryptMetadataEntryInfo = new PdfDictionaryEntryInfo(
			"EncryptMetadata", PdfValueTypes.Boolean, PdfDictionaryOptions.MaintainParsing,
			PdfVersion.PDF_1_5, PdfValueOptions.Optional, null);

		// Indicates standard crypt filter name.
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfName StdCFName = PdfName.Intern("StdCF");

		// Encryption filter parameters.
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfCryptFilter CryptFilter
		{
			// The filter is stored under StdCF, the same name that Build writes into the stream,
			// string and embedded-file filter entries.
			get { return GetCryptFilter(StdCFName); }
			set { SetCryptFilter(StdCFName, value); }
		}

		#endregion

		#region Other properties and methods

		/// <summary>
		/// These flags are tested as a group in Build, and revision 2 dictionaries treat them as
		/// granted when parsed.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfUserAccessPermissions revision3Permissions = PdfUserAccessPermissions.FillForm | PdfUserAccessPermissions.CopyContentForAccessibility | PdfUserAccessPermissions.AssembleDocument | PdfUserAccessPermissions.PrintHighResolution;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string documentOpenPassword = String.Empty;

		public string DocumentOpenPassword
		{
			get { return documentOpenPassword; }
			set
			{
				VerifyCanChange();
				// Null becomes an empty string, so the open password stays non-null through this
				// setter and its Length can be read by the encoding check.
				documentOpenPassword = value ?? String.Empty;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string permissionsPassword;

		public string PermissionsPassword
		{
			// A null field means there is no separate permissions password. The getter then falls
			// back to the open password, while Permissions and ComputeFileEncryptionKey test the
			// raw field for null.
			get { return permissionsPassword ?? documentOpenPassword; }
			set
			{
				VerifyCanChange();
				permissionsPassword = value;
			}
		}

		/// <summary>
		/// These are the default permission sets used when none was set explicitly. userPermissions
		/// applies when there is no permissions password, and it also grants ChangeContent and
		/// CopyContent, which ownerPermissions leaves out.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfUserAccessPermissions userPermissions = PdfUserAccessPermissions.Print | PdfUserAccessPermissions.ChangeContent | PdfUserAccessPermissions.CopyContent | PdfUserAccessPermissions.CommentAndFillForm | PdfUserAccessPermissions.FillForm | PdfUserAccessPermissions.CopyContentForAccessibility | PdfUserAccessPermissions.PrintHighResolution;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfUserAccessPermissions ownerPermissions = PdfUserAccessPermissions.Print | PdfUserAccessPermissions.CommentAndFillForm | PdfUserAccessPermissions.FillForm | PdfUserAccessPermissions.CopyContentForAccessibility | PdfUserAccessPermissions.PrintHighResolution;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfUserAccessPermissions? permissions;

		public PdfUserAccessPermissions Permissions
		{
			get { return permissions ?? (permissionsPassword != null ? ownerPermissions : userPermissions); }
			set
			{
				VerifyCanChange();
				permissions = value;
			}
		}

		/// <summary>
		/// New objects default to 128-bit AES; for a sealed dictionary, the constructor overwrites
		/// this default.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfEncryptionLevel encryptionLevel = PdfEncryptionLevel.AES_128;

		public PdfEncryptionLevel EncryptionLevel
		{
			get { return encryptionLevel; }
			set
			{
				VerifyCanChange();

				// Check whether the specified encryption level is supported.
				if (value != PdfEncryptionLevel.RC4_40 && value != PdfEncryptionLevel.RC4_128
					&& value != PdfEncryptionLevel.AES_128 && value != PdfEncryptionLevel.AES_256)
					throw new ArgumentException("The specified encryption level is not supported. Supported encryption levels " +
						"for password-based encryption are: 40-bit RC4, 128-bit RC4, 128-bit AES and 256-bit AES.", nameof(value));

				encryptionLevel = value;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfEncryptionOptions options = PdfEncryptionOptions.EncryptAll;

		public PdfEncryptionOptions Options
		{
			get { return options; }
			set
			{
				// The value is stored first and then normalized, so the stored options may differ
				// from what was assigned.
				VerifyCanChange();

				options = value;

				// If encrypt metadata is true but encrypt content is false, set encrypt metadata to false.
				if ((options & PdfEncryptionOptions.EncryptMetadata) != 0 &&
					(options & PdfEncryptionOptions.EncryptContent) == 0)
					options &= ~PdfEncryptionOptions.EncryptMetadata;
			}
		}

		internal override bool EncryptMetadataStreams
		{
			// Reads the options flag rather than the EncryptMetadata entry, so a parsed dictionary
			// reports what the constructor derived.
			get { return (options & PdfEncryptionOptions.EncryptMetadata) != 0; }
		}

		/// <summary>
		/// V2 filters carry their key length in bytes, 5 or 16, while the AES filters leave Length
		/// unset.
		/// </summary>
		private static PdfCryptFilter CreateCryptFilter(PdfEncryptionLevel encryptionLevel)
		{
			if (encryptionLevel == PdfEncryptionLevel.RC4_40)
				return new PdfCryptFilter() { CFM = PdfCryptFilterMethod.V2, Length = 5 };
			else if (encryptionLevel == PdfEncryptionLevel.RC4_128)
				return new PdfCryptFilter() { CFM = PdfCryptFilterMethod.V2, Length = 16 };
			else if (encryptionLevel == PdfEncryptionLevel.AES_128)
				return new PdfCryptFilter() { CFM = PdfCryptFilterMethod.AESV2 };
			else if (encryptionLevel == PdfEncryptionLevel.AES_256)
				return new PdfCryptFilter() { CFM = PdfCryptFilterMethod.AESV3 };

			throw new InvalidOperationException("Encryption information specified in the PDF file is not according to PDF standard.");
		}

		/// <summary>
		/// Revisions up to 4 derive the key from the open password with the stored O, P, document
		/// ID and metadata flag. Revisions 5 and 6 use the permissions password when one is known,
		/// flag that choice, and pass R==5 separately. An R between 4 and 5, such as 4.5, falls
		/// through to the throw.
		/// </summary>
		private byte[] ComputeFileEncryptionKey(PdfString documentId, MD5 md5, Aes aes, SHA256 sha256, SHA384 sha384, SHA512 sha512)
		{
			var r = R;
			if (r <= 4)
				return PdfEncryptionAlgorithms.Algorithm2(documentOpenPassword, O, P, documentId, r, EncryptMetadata, Length / 8, md5);
			else if (r >= 5)
				return PdfEncryptionAlgorithms.Algorithm2A(permissionsPassword ?? documentOpenPassword, permissionsPassword != null, O, OE, U, UE, aes, sha256, sha384, sha512, r == 5);

			throw new InvalidOperationException("Encryption information specified in the PDF file is not according to PDF standard.");
		}

		/// <summary>
		/// Creates only the primitives the level needs. MD5 and RC4 are created for every level
		/// except AES_256, which instead gets AES, SHA-256/384/512 and a random generator. Build
		/// runs only on unsealed objects, so a parsed dictionary keeps its entries.
		/// </summary>
		internal override PdfSecurityHandler CreateSecurityHandler(PdfString documentId, PdfVersion? version)
		{
			var maintainBackwardCompatibility = false;
			MD5 md5 = null;
			RC4 rc4 = null;
			Aes aes = null;
			SHA256 sha256 = null;
			SHA384 sha384 = null;
			SHA512 sha512 = null;
			RandomNumberGenerator rng = null;

			if (encryptionLevel != PdfEncryptionLevel.AES_256)
			{
				// Backward compatibility is set only when a version is given and it is PDF 1.4 or
				// lower, which lets Build pick revision 3 for 128-bit RC4.
				maintainBackwardCompatibility = version.HasValue && PdfVersionHelper.CompareTo(version, PdfVersion.PDF_1_4) <= 0;
				md5 = MD5.Create();
				rc4 = RC4.Create();
			}
			else
			{
				aes = Aes.Create();
				sha256 = SHA256.Create();
				sha384 = SHA384.Create();
				sha512 = SHA512.Create();
				rng = RandomNumberGenerator.Create();
			}

			if (!IsSealed)
				Build(maintainBackwardCompatibility, documentId, md5, rc4, aes, sha256, sha384, sha512, rng);

			// The key is computed after Build so that it reads the O, U, P and other entries just
			// written.
			var key = ComputeFileEncryptionKey(documentId, md5, aes, sha256, sha384, sha512);

			switch (encryptionLevel.Algorithm)
			{
				case PdfEncryptionAlgorithm.RC4:
					return new PdfStandardRC4SecurityHandler(this, key, md5, rc4);

				case PdfEncryptionAlgorithm.AES:
					return new PdfStandardAesSecurityHandler(this, key, md5);

				default:
					throw new InvalidOperationException("Encryption information specified in the PDF file is not according to PDF standard.");
			}
		}

		/// <summary>
		/// Revisions up to 4 require passwords that PdfDocEncoding can encode. The open password is
		/// always checked, and the permissions password only when it is set.
		/// </summary>
		private void VerifyRevision4OrLessPassword()
		{
			if (IsInvalidRevision4OrLessPassword(documentOpenPassword))
				throw new InvalidPdfPasswordException(Messages.EncryptionRevision4OrLessPasswordInvalid(
					"Document Open password (supplied via PdfPasswordEncryption.DocumentOpenPassword property)"));
			if (permissionsPassword != null && IsInvalidRevision4OrLessPassword(permissionsPassword))
				throw new InvalidPdfPasswordException(Messages.EncryptionRevision4OrLessPasswordInvalid(
					"Permissions password (supplied via PdfPasswordEncryption.PermissionsPassword property)"));
		}

		private static bool IsInvalidRevision4OrLessPassword(string password)
		{
			// An empty password never counts as invalid.
			return password.Length > 0 && !PdfEncoding.CanPdfDocEncode(password);
		}

		/// <summary>
		/// CheckPassword assigns both password fields through its out parameters, so this call
		/// replaces both of them.
		/// </summary>
		internal PdfSetPasswordResult SetPassword(string password, PdfString documentId)
		{
			PdfSetPasswordResult result;
			result = CheckPassword(password, documentId, out documentOpenPassword, out permissionsPassword);

			return result;
		}

		/// <summary>
		/// For R up to 4, the password is first tried with Algorithm7, which also recovers the open
		/// password. If the password equals the recovered one, no separate permissions password is
		/// kept; otherwise the password itself becomes the permissions password. Algorithm6 then
		/// tries it as the open password. Revisions 5 and 6 try Algorithm12 first and then
		/// Algorithm11.
		/// </summary>
		private PdfSetPasswordResult CheckPassword(string password, PdfString documentId, out string documentOpenPasswordOut, out string permissionsPasswordOut)
		{
			documentOpenPasswordOut = null;
			permissionsPasswordOut = null;
			bool success = false;

			if (R <= 4)
			{
				// An unencodable password returns InvalidEncoding before any hashing, and both
				// outputs stay null.
				if (IsInvalidRevision4OrLessPassword(password))
					return PdfSetPasswordResult.InvalidEncoding;

				var rc4 = RC4.Create();
				using (var md5 = MD5.Create())
				{
					if (success = PdfEncryptionAlgorithms.Algorithm7(password, R, Length / 8, md5, rc4, O, P, documentId, EncryptMetadata, U, out var documentOpenPwd))
					{
						// For example, if the password "abc" also recovers "abc", the open
						// password becomes "abc" and the permissions password stays null.
						permissionsPasswordOut = password == documentOpenPwd ? null : password;
						documentOpenPasswordOut = documentOpenPwd;
					}
					else if (success = PdfEncryptionAlgorithms.Algorithm6(password, O, P, documentId, R, EncryptMetadata, Length / 8, md5, rc4, U))
						documentOpenPasswordOut = password;
				}
			}
			else
			{
				using var aes = Aes.Create();
				using var sha256 = SHA256.Create();
				using var sha384 = SHA384.Create();
				using var sha512 = SHA512.Create();

				// A password that passes Algorithm12 is kept only as the permissions password and
				// the open password stays null. ComputeFileEncryptionKey then passes it to
				// Algorithm2A as the permissions password.
				if (success =
#pragma warning disable CA1508 // Avoid dead conditional code.
					PdfEncryptionAlgorithms.Algorithm12(password, O, U,
						aes, sha256, sha384, sha512, R == 5))
#pragma warning restore CA1508 // Avoid dead conditional code.
					permissionsPasswordOut = password;
				else if (success = PdfEncryptionAlgorithms.Algorithm11(password, U, aes, sha256, sha384, sha512, R == 5))
					documentOpenPasswordOut = password;
			}

			if (!success)
				return PdfSetPasswordResult.Invalid;
			return PdfSetPasswordResult.Correct;
		}

		#endregion

		#region Clone method

		/// <summary>
		/// Copies only the chosen settings into an object built from a new dictionary. Dictionary
		/// entries such as O, U and P are not copied.
		/// </summary>
		internal PdfPasswordEncryption Clone()
		{
			return new PdfPasswordEncryption
			{
				documentOpenPassword = documentOpenPassword,
				permissionsPassword = permissionsPassword,
				permissions = permissions,
				encryptionLevel = encryptionLevel,
				options = options,
			};
		}

		#endregion
	}
}
