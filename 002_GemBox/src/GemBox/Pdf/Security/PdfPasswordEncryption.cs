/*
 * Models the standard password security handler: it turns passwords, permissions, a level and
 * options into encryption dictionary entries, and turns a loaded dictionary back into those
 * settings. When the dictionary is read-only, the constructor maps its version, revision, P and
 * crypt filter values onto a level and options, and throws on any pairing it does not accept.
 * Authenticate checks a password against the O and U entries and stores the recovered passwords in
 * fields. EncryptString writes fresh entries only when the dictionary is writable, then derives
 * the file key from the stored passwords and returns an RC4 or AES handler, so a loaded file must
 * be authenticated first.
 */
using GemBox.Pdf.Filters;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Text;
using System;
using System.Diagnostics;
using System.Security.Cryptography;

namespace GemBox.Pdf.Security
{
    /// <summary>
    /// Provides options for PDF password-based encryption.
    /// </summary>
    public sealed partial class PdfPasswordEncryption : PdfEncryption
    {
        /// <summary>
        /// Starts empty and the setter maps null to empty, but Authenticate overwrites it with null
        /// when a password is rejected, because Check clears its out values first.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string documentOpenPassword;
        /// <summary>
        /// Null means there is no separate permissions password; PermissionsPassword then reports
        /// the open password, and both the default Permissions and GetNormalKey branch on this
        /// null.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string permissionsPassword;
        /// <summary>
        /// Null until it is set or decoded from a loaded dictionary; while it is null, the
        /// Permissions getter returns a default set.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfUserAccessPermissions? permissions;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfEncryptionLevel encryptionLevel;
        /// <summary>
        /// Bit flags; the Options setter and SetCryptFilterOptions both keep EncryptMetadata only
        /// when EncryptStreams is also present.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfEncryptionOptions encryptionOptions;

        /// <summary>
        /// Creates an empty dictionary of its own; Clone uses this so the copy starts without any
        /// of the source's entries.
        /// </summary>
        internal PdfPasswordEncryption() : this(PdfDictionary.Create(13))
        {
        }

        internal PdfPasswordEncryption(PdfDictionary dictionary) : base(dictionary)
        {
            // These defaults hold for a new instance; for a read-only dictionary they are replaced
            // by the values derived below.
            this.documentOpenPassword = string.Empty;
            this.encryptionLevel = PdfEncryptionLevel.AES_128;
            this.encryptionOptions = PdfEncryptionOptions.EncryptAll;

            // A read-only dictionary has its settings derived from its entries; a writable one
            // keeps the defaults until EncryptString writes entries from them.
            if (this.IsDictionaryReadOnly())
            {
                double version = this.GetVersion();
                double revision = this.GetRevision();
                // P is read before the version checks because the revision 2 path can change it
                // through the ref parameter.
                int permissions = this.GetP();
                if (version == 1)
                {
                    // Version 1 also accepts revision 3, handled the same way as version 2; any
                    // other revision must be 2.
                    if (revision == 3)
                        this.SetRevision3Options(revision);
                    else
                        this.SetRevision2Options(revision, ref permissions);
                }
                else if (version == 2)
                {
                    this.SetRevision3Options(revision);
                }
                else if (version == 4 || version == 5)
                {
                    // Versions 4 and 5 describe the level through crypt filter dictionaries
                    // instead of a plain key length.
                    this.SetCryptFilterOptions(version, revision);
                }
                else
                    throw new InvalidOperationException(PdfResourceStrings.ResolveString(1898115802));

                // Decoded last so that it includes any bits SetRevision2Options added to P.
                this.permissions = DecodePermissions(permissions);
            }
        }

        /// <summary>
        /// Entry descriptors used by the accessors below; the revision, O, U and P descriptors are
        /// marked Required, while OwnerKeyEntry, UserKeyEntry, PermsEntry and EncryptMetadataEntry
        /// are Optional.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfPropertyInfo RevisionEntry = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898421578), PdfObjectType.Number, 68, PdfVersion.PDF_1_0, PdfEntryRequirement.Required, null);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfPropertyInfo OwnerEntry = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898417225), PdfObjectType.String, 68, PdfVersion.PDF_1_0, PdfEntryRequirement.Required, null);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfPropertyInfo UserEntry = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898417249), PdfObjectType.String, 68, PdfVersion.PDF_1_0, PdfEntryRequirement.Required, null);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfPropertyInfo OwnerKeyEntry = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898414244), PdfObjectType.String, 0, PdfVersion.PDF_2_0, PdfEntryRequirement.Optional, null);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfPropertyInfo UserKeyEntry = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898116723), PdfObjectType.String, 0, PdfVersion.PDF_2_0, PdfEntryRequirement.Optional, null);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfPropertyInfo PermissionsEntry = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898417217), PdfObjectType.Number, 68, PdfVersion.PDF_1_0, PdfEntryRequirement.Required, null);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfPropertyInfo PermsEntry = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898116708), PdfObjectType.String, 0, PdfVersion.PDF_2_0, PdfEntryRequirement.Optional, null);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfPropertyInfo EncryptMetadataEntry = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898118959), PdfObjectType.Boolean, 68, PdfVersion.PDF_1_5, PdfEntryRequirement.Optional, null);
        /// <summary>
        /// Key under which GetDefaultCryptFilter reads and SetDefaultCryptFilter stores the default
        /// crypt filter.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfName StandardCryptFilterName = PdfName.GetOrCreate(PdfResourceStrings.ResolveString(1898116760));

        /// <summary>
        /// Prefers the key length stored in the dictionary, so a loaded file is checked with its
        /// own length, and falls back to the level's length when none is stored. The result is in
        /// bits; callers divide by 8, so 128 becomes a 16-byte key.
        /// </summary>
        private int GetEffectiveKeyLength()
        {
            if (this.GetKeyLengthBits() is int keyLengthBits)
                return keyLengthBits;
            return this.encryptionLevel.KeyLength;
        }

        /// <summary>
        /// Revision 2 only: ORs 3840 (bits 8 through 11) into the caller's P before decoding, so
        /// those bits always come out set, and fixes the level at RC4_40 with everything encrypted.
        /// </summary>
        private void SetRevision2Options(double revision, ref int permissions)
        {
            if (revision != 2)
                throw new InvalidOperationException(PdfResourceStrings.ResolveString(1898115802));

            permissions |= 3840;
            this.encryptionLevel = PdfEncryptionLevel.RC4_40;
            this.encryptionOptions = PdfEncryptionOptions.EncryptAll;
        }

        private void SetRevision3Options(double revision)
        {
            if (revision != 3)
                throw new InvalidOperationException(PdfResourceStrings.ResolveString(1898115802));

            // Only stored key lengths of 40 and 128 are accepted; any other length throws.
            switch (this.GetKeyLength())
            {
                case 40:
                    this.encryptionLevel = PdfEncryptionLevel.RC4_40;
                    break;
                case 128:
                    this.encryptionLevel = PdfEncryptionLevel.RC4_128;
                    break;
                default:
                    throw new InvalidOperationException(PdfResourceStrings.ResolveString(1898115802));
            }
            this.encryptionOptions = PdfEncryptionOptions.EncryptAll;
        }

        private void SetCryptFilterOptions(double version, double revision)
        {
            // Version 4 needs revision 4 and version 5 needs revision 5 or 6; for example, version
            // 5 with revision 4 throws.
            if ((version == 4 && revision != 4) ||
                (version == 5 && revision != 6 && revision != 5))
                throw new InvalidOperationException(PdfResourceStrings.ResolveString(1898115802));

            var cryptFilter = this.GetDefaultCryptFilter();
            // The default crypt filter's method picks the level, and each method is valid only
            // with its own version: V2 and AESV2 with 4, AESV3 with 5.
            switch (cryptFilter.GetPrimaryName())
            {
                case CryptFilterMethod.V2:
                    if (version != 4)
                        throw new InvalidOperationException(PdfResourceStrings.ResolveString(1898115802));
                    // The filter number selects the RC4 strength, and an absent number counts as
                    // 128-bit; 5 and 16 are the values CreateCryptFilter writes for RC4_40 and
                    // RC4_128.
                    switch (cryptFilter.GetNumber())
                    {
                        case 5:
                            this.encryptionLevel = PdfEncryptionLevel.RC4_40;
                            break;
                        case null:
                        case 16:
                            this.encryptionLevel = PdfEncryptionLevel.RC4_128;
                            break;
                        default:
                            throw new InvalidOperationException(PdfResourceStrings.ResolveString(1898115802));
                    }
                    break;
                case CryptFilterMethod.AESV2:
                    if (version != 4)
                        throw new InvalidOperationException(PdfResourceStrings.ResolveString(1898115802));
                    this.encryptionLevel = PdfEncryptionLevel.AES_128;
                    break;
                case CryptFilterMethod.AESV3:
                    if (version != 5)
                        throw new InvalidOperationException(PdfResourceStrings.ResolveString(1898115802));
                    this.encryptionLevel = PdfEncryptionLevel.AES_256;
                    break;
                default:
                    throw new InvalidOperationException(PdfResourceStrings.ResolveString(1898115802));
            }

            // Options are rebuilt from None using the stream, string and embedded-file filter
            // names. For example, stream StdCF, string Identity and embedded StdCF give
            // EncryptStreams plus EncryptEmbeddedFiles.
            this.encryptionOptions = PdfEncryptionOptions.None;
            AddEncryptionOption(ref this.encryptionOptions, this.GetStreamCryptFilter(), PdfEncryptionOptions.EncryptStreams);
            AddEncryptionOption(ref this.encryptionOptions, this.GetStringCryptFilter(), PdfEncryptionOptions.EncryptStrings);
            AddEncryptionOption(ref this.encryptionOptions, this.GetEmbeddedFilesCryptFilter(), PdfEncryptionOptions.EncryptEmbeddedFiles);

            // Metadata counts as encrypted only when the EncryptMetadata entry is not false and
            // streams are encrypted, the same rule the Options setter enforces.
            if (this.GetEncryptMetadata() && (this.encryptionOptions & PdfEncryptionOptions.EncryptStreams) != 0)
                this.encryptionOptions |= PdfEncryptionOptions.EncryptMetadata;
        }

        /// <summary>
        /// StdCF adds the option, Identity leaves it out, and any other filter name throws as
        /// unsupported.
        /// </summary>
        private static void AddEncryptionOption(ref PdfEncryptionOptions options, PdfCryptFilterName name, PdfEncryptionOptions option)
        {
            switch (name)
            {
                case PdfCryptFilterName.StdCF:
                    options |= option;
                    break;
                case PdfCryptFilterName.Identity:
                    break;
                default:
                    throw new InvalidOperationException(PdfResourceStrings.ResolveString(1898115802));
            }
        }

        /// <summary>
        /// Builds the cipher handler. AES_256 needs AES, three SHA-2 hashes and a random generator;
        /// every other level needs MD5 and RC4, so the unused set stays null.
        /// </summary>
        internal override CryptHandler EncryptString(PdfString id, PdfVersion? documentVersion)
        {
            bool useMD5 = false;
            MD5 md5 = null;
            Rc4Cipher encrypter = null;
            Aes aes = null;
            SHA256 sha256 = null;
            SHA384 sha384 = null;
            SHA512 sha512 = null;
            RandomNumberGenerator rng = null;

            if (this.encryptionLevel == PdfEncryptionLevel.AES_256)
            {
                aes = Aes.Create();
                sha256 = SHA256.Create();
                sha384 = SHA384.Create();
                sha512 = SHA512.Create();
                rng = RandomNumberGenerator.Create();
            }
            else
            {
                // Holds only when the document version is known and is PDF 1.4 or earlier; for
                // example, 1.3 gives true, and an unknown version gives false.
                useMD5 = documentVersion.HasValue && (PdfVersionCodec.Compare(documentVersion, PdfVersion.PDF_1_4) <= 0);
                md5 = MD5.Create();
                encrypter = Rc4Cipher.Create();
            }

            // A read-only dictionary keeps its loaded entries; only a writable one gets newly
            // computed entries, and the key is derived afterwards from whichever entries are
            // present.
            if (!this.IsDictionaryReadOnly())
            {
                this.SetFilterSettings(useMD5, id, md5, encrypter, aes, sha256, sha384, sha512, rng);
            }

            // Must follow SetFilterSettings, because the key is computed from the O, U, P and
            // related entries read back from the dictionary.
            var normalKey = this.GetNormalKey(id, md5, aes, sha256, sha384, sha512);

            // Chooses the handler by algorithm family; the RC4 handler also receives the RC4
            // cipher, while the AES handler receives only MD5.
            switch (this.encryptionLevel.Algorithm)
            {
                case PdfEncryptionAlgorithm.RC4:
                    return new ObjectEncryptor(this, normalKey, md5, encrypter);
                case PdfEncryptionAlgorithm.AES:
                    return new AesCipher(this, normalKey, md5);
                default:
                    throw new InvalidOperationException(PdfResourceStrings.ResolveString(1898115802));
            }
        }

        /// <summary>
        /// Writes the handler entries. RC4_40 always gets a version 1 dictionary, partial options
        /// always get a crypt filter layout, and EncryptAll picks the layout by level and by
        /// useMD5.
        /// </summary>
        private void SetFilterSettings(bool useMD5, PdfString id, MD5 md5, Rc4Cipher encrypter, Aes aes, SHA256 sha256, SHA384 sha384, SHA512 sha512, RandomNumberGenerator rng)
        {
            this.SetFilterName(PdfEncryption.standardFilterName);
            if (this.encryptionLevel == PdfEncryptionLevel.RC4_40)
            {
                this.SetRC4_40(id, md5, encrypter);
            }
            else if (this.encryptionOptions != PdfEncryptionOptions.EncryptAll)
            {
                // When only embedded files are encrypted, the permissions password is dropped
                // before any entries are computed, which also makes the default Permissions the
                // wider set.
                if (this.encryptionOptions == PdfEncryptionOptions.EncryptEmbeddedFiles)
                    this.permissionsPassword = null;

                // Any level other than AES_256 goes through SetAES_128 here, and that method
                // writes a crypt filter that matches the level, so RC4_128 gets a V2 filter with
                // number 16.
                if (this.encryptionLevel == PdfEncryptionLevel.AES_256)
                    this.SetAES_256(aes, sha256, sha384, sha512, rng);
                else
                    this.SetAES_128(id, md5, encrypter);

                // EFOpen is set after the call above because both SetAES methods install a new
                // default crypt filter, which would replace a filter marked earlier.
                if (this.encryptionOptions == PdfEncryptionOptions.EncryptEmbeddedFiles)
                    this.GetDefaultCryptFilter().SetSecondaryName(EmbeddedFileMode.EFOpen);
            }
            else // Password.Options == PdfEncryptionOptions.EncryptAll
            {
                // Tests whether FillForm, CopyContentForAccessibility, AssembleDocument and
                // PrintHighResolution are all granted. In both branches RC4_128 is written as a
                // revision 3 dictionary only when useMD5 holds; otherwise it uses the version 4
                // crypt filter layout.
                if ((this.Permissions & (PdfUserAccessPermissions.FillForm | PdfUserAccessPermissions.CopyContentForAccessibility | PdfUserAccessPermissions.AssembleDocument | PdfUserAccessPermissions.PrintHighResolution))
                    != (PdfUserAccessPermissions.FillForm | PdfUserAccessPermissions.CopyContentForAccessibility | PdfUserAccessPermissions.AssembleDocument | PdfUserAccessPermissions.PrintHighResolution))
                {
                    if (this.encryptionLevel == PdfEncryptionLevel.AES_256)
                        this.SetAES_256(aes, sha256, sha384, sha512, rng);
                    else if (this.encryptionLevel == PdfEncryptionLevel.AES_128)
                        this.SetAES_128(id, md5, encrypter);
                    else if (useMD5)
                        this.SetRC4_128(id, md5, encrypter);
                    else
                        this.SetAES_128(id, md5, encrypter);
                }
                else
                {
                    if (this.encryptionLevel == PdfEncryptionLevel.AES_256)
                        this.SetAES_256(aes, sha256, sha384, sha512, rng);
                    else if (this.encryptionLevel == PdfEncryptionLevel.AES_128)
                        this.SetAES_128(id, md5, encrypter);
                    else if (useMD5)
                    {
                        if (this.encryptionLevel == PdfEncryptionLevel.RC4_40)
                            this.SetRC4_40(id, md5, encrypter);
                        else
                            this.SetRC4_128(id, md5, encrypter);
                    }
                    else
                        this.SetAES_128(id, md5, encrypter);
                }
            }
        }

        /// <summary>
        /// Revision 6 layout: a random 32-byte file key is wrapped by the user and owner entries. U
        /// is built before O because the owner entry is computed from it, and P is stored before
        /// Perms because ComputePermsEntry reads it back through GetP.
        /// </summary>
        private void SetAES_256(Aes aes, SHA256 sha256, SHA384 sha384, SHA512 sha512, RandomNumberGenerator rng)
        {
            var key = new byte[32];
            PdfEncryption2.FillRandomBytes(rng, key);

            this.SetVersion(5);
            this.SetKeyLength(this.encryptionLevel.KeyLength);

            var cryptFilter = new PdfTypedDictionary();
            cryptFilter.SetPrimaryName(CryptFilterMethod.AESV3);
            this.SetDefaultCryptFilter(cryptFilter);

            // Each filter name is StdCF when its option bit is set and Identity otherwise;
            // SetCryptFilterOptions maps these names back to options when a file is loaded.
            this.SetStreamCryptFilter((this.encryptionOptions & PdfEncryptionOptions.EncryptStreams) != 0 ? PdfCryptFilterName.StdCF : PdfCryptFilterName.Identity);
            this.SetStringCryptFilter((this.encryptionOptions & PdfEncryptionOptions.EncryptStrings) != 0 ? PdfCryptFilterName.StdCF : PdfCryptFilterName.Identity);
            this.SetEmbeddedFileCryptFilter((this.encryptionOptions & PdfEncryptionOptions.EncryptEmbeddedFiles) != 0 ? PdfCryptFilterName.StdCF : PdfCryptFilterName.Identity);

            this.SetRevision(6);
            var u = PdfString.CreateNotEncrypted(PdfStringForm.Literal, PdfEncryption2.BuildUserEntryRevision6(this.documentOpenPassword, key, aes, sha256, sha384, sha512, rng, out var userKeySalt));
            // PermissionsPassword falls back to the open password, so the owner entry is built
            // from the open password when no separate permissions password is set.
            this.SetO(PdfString.CreateNotEncrypted(PdfStringForm.Literal, PdfEncryption2.BuildOwnerEntryRevision6(this.PermissionsPassword, key, u, aes, sha256, sha384, sha512, rng, out var ownerKeySalt)));
            this.SetU(u);
            this.SetOE(PdfString.CreateNotEncrypted(PdfStringForm.Literal, ownerKeySalt));
            this.SetUE(PdfString.CreateNotEncrypted(PdfStringForm.Literal, userKeySalt));
            this.SetP(EncodePermissions(this.Permissions));
            var encryptMetadata = (this.encryptionOptions & PdfEncryptionOptions.EncryptMetadata) != 0;
            this.SetPerms(PdfString.CreateNotEncrypted(PdfStringForm.Literal, PdfEncryption2.ComputePermsEntry(key, this.GetP(), encryptMetadata, aes)));
            // Stored last; SetEncryptMetadata writes an explicit value only for false.
            this.SetEncryptMetadata(encryptMetadata);
        }

        /// <summary>
        /// Version 4, revision 4 layout. The revision is set before O because ComputeRc4Key reads
        /// it, O is set before U because U is computed from GetO, and P is passed to the U
        /// computation before it is stored.
        /// </summary>
        private void SetAES_128(PdfString id, MD5 md5, Rc4Cipher encrypter)
        {
            this.ValidatePasswords();
            this.SetVersion(4);
            this.SetKeyLength(this.encryptionLevel.KeyLength);
            // CreateCryptFilter follows encryptionLevel, so this method also serves the RC4 levels
            // that SetFilterSettings routes here.
            this.SetDefaultCryptFilter(CreateCryptFilter(this.encryptionLevel));
            this.SetStreamCryptFilter((this.encryptionOptions & PdfEncryptionOptions.EncryptStreams) != 0 ? PdfCryptFilterName.StdCF : PdfCryptFilterName.Identity);
            this.SetStringCryptFilter((this.encryptionOptions & PdfEncryptionOptions.EncryptStrings) != 0 ? PdfCryptFilterName.StdCF : PdfCryptFilterName.Identity);
            this.SetEmbeddedFileCryptFilter((this.encryptionOptions & PdfEncryptionOptions.EncryptEmbeddedFiles) != 0 ? PdfCryptFilterName.StdCF : PdfCryptFilterName.Identity);
            this.SetRevision(4);
            // Key lengths are converted from bits to bytes; for example, 128 gives 16.
            this.SetO(PdfString.CreateNotEncrypted(PdfStringForm.Literal, PdfEncryption2.ComputeRc4Key(this.permissionsPassword, this.documentOpenPassword, this.GetRevision(), this.GetKeyLength() / 8, md5, encrypter)));
            int p = EncodePermissions(this.Permissions);
            bool encryptMetadata = (this.encryptionOptions & PdfEncryptionOptions.EncryptMetadata) != 0;
            this.SetU(PdfString.CreateNotEncrypted(PdfStringForm.Literal, PdfEncryption2.ComputeUserValueRevision3(this.documentOpenPassword, this.GetO(), p, id, this.GetRevision(), encryptMetadata, this.GetKeyLength() / 8, md5, encrypter)));
            this.SetP(p);
            this.SetEncryptMetadata(encryptMetadata);
        }

        /// <summary>
        /// Version 2, revision 3 layout with no crypt filters; the ordering is the same as in
        /// SetAES_128, but the EncryptMetadata flag is read from the dictionary instead of from the
        /// options.
        /// </summary>
        private void SetRC4_128(PdfString id, MD5 md5, Rc4Cipher encrypter)
        {
            this.ValidatePasswords();
            this.SetVersion(2);
            this.SetKeyLength(this.encryptionLevel.KeyLength);
            this.SetRevision(3);
            this.SetO(PdfString.CreateNotEncrypted(PdfStringForm.Literal, PdfEncryption2.ComputeRc4Key(this.permissionsPassword, this.documentOpenPassword, this.GetRevision(), this.GetKeyLength() / 8, md5, encrypter)));
            int p = EncodePermissions(this.Permissions);
            this.SetU(PdfString.CreateNotEncrypted(PdfStringForm.Literal, PdfEncryption2.ComputeUserValueRevision3(this.documentOpenPassword, this.GetO(), p, id, this.GetRevision(), this.GetEncryptMetadata(), this.GetKeyLength() / 8, md5, encrypter)));
            this.SetP(p);
        }

        /// <summary>
        /// Version 1, revision 2 layout; no key length is written here, so the byte length comes
        /// from GetKeyLength, and U uses the revision 2 computation.
        /// </summary>
        private void SetRC4_40(PdfString id, MD5 md5, Rc4Cipher encrypter)
        {
            this.ValidatePasswords();
            this.SetVersion(1);
            this.SetRevision(2);
            this.SetO(PdfString.CreateNotEncrypted(PdfStringForm.Literal, PdfEncryption2.ComputeRc4Key(this.permissionsPassword, this.documentOpenPassword, this.GetRevision(), this.GetKeyLength() / 8, md5, encrypter)));
            int p = EncodePermissions(this.Permissions);
            this.SetU(PdfString.CreateNotEncrypted(PdfStringForm.Literal, PdfEncryption2.ComputeUserValueRevision2(this.documentOpenPassword, this.GetO(), p, id, this.GetRevision(), this.GetEncryptMetadata(), this.GetKeyLength() / 8, md5, encrypter)));
            this.SetP(p);
        }

        /// <summary>
        /// Keeps only the bits in 3900, which are bits 2 to 5 and 8 to 11; for example, P = -3904
        /// decodes to 0.
        /// </summary>
        private static PdfUserAccessPermissions DecodePermissions(int p)
        {
            return (PdfUserAccessPermissions)(p & 3900);
        }

        /// <summary>
        /// Sets every bit outside 3903 (bits 6, 7 and 12 upward), keeps the given flags, and then
        /// clears bits 0 and 1 with -4. For example, no flags give -3904, and flag value 4 gives
        /// -3900, which DecodePermissions maps back to 4.
        /// </summary>
        private static int EncodePermissions(PdfUserAccessPermissions permissions)
        {
            return (-3904 | (int)permissions) & -4;
        }

        /// <summary>
        /// Casts and dereferences directly, so a missing revision entry throws a
        /// NullReferenceException and a non-number entry throws an InvalidCastException.
        /// </summary>
        internal double GetRevision()
        {
            return ((PdfNumber)this.dictionary.GetEntry(PdfPasswordEncryption.RevisionEntry)).Value;
        }

        private void SetRevision(double revision)
        {
            this.dictionary.SetEntry(PdfPasswordEncryption.RevisionEntry, PdfNumber.Create(revision));
        }

        private PdfString GetO()
        {
            return (PdfString)this.dictionary.GetEntry(PdfPasswordEncryption.OwnerEntry);
        }

        private void SetO(PdfString o)
        {
            this.dictionary.SetEntry(PdfPasswordEncryption.OwnerEntry, o);
        }

        private PdfString GetU()
        {
            return (PdfString)this.dictionary.GetEntry(PdfPasswordEncryption.UserEntry);
        }

        private void SetU(PdfString u)
        {
            this.dictionary.SetEntry(PdfPasswordEncryption.UserEntry, u);
        }

        private PdfString GetOE()
        {
            return (PdfString)this.dictionary.GetEntry(PdfPasswordEncryption.OwnerKeyEntry);
        }

        private void SetOE(PdfString oE)
        {
            this.dictionary.SetEntry(PdfPasswordEncryption.OwnerKeyEntry, oE);
        }

        private PdfString GetUE()
        {
            return (PdfString)this.dictionary.GetEntry(PdfPasswordEncryption.UserKeyEntry);
        }

        private void SetUE(PdfString uE)
        {
            this.dictionary.SetEntry(PdfPasswordEncryption.UserKeyEntry, uE);
        }

        private void SetP(int p)
        {
            this.dictionary.SetEntry(PdfPasswordEncryption.PermissionsEntry, PdfInteger.Create(p));
        }

        private void SetPerms(PdfString perms)
        {
            this.dictionary.SetEntry(PdfPasswordEncryption.PermsEntry, perms);
        }

        /// <summary>
        /// A missing entry reads as true, so metadata is encrypted by default.
        /// </summary>
        private bool GetEncryptMetadata()
        {
            return ((PdfBoolean)this.dictionary.GetEntry(PdfPasswordEncryption.EncryptMetadataEntry))?.Value ?? true;
        }

        /// <summary>
        /// Writes null for true and PdfBoolean.False for false, which pairs with the getter's
        /// default of true.
        /// </summary>
        private void SetEncryptMetadata(bool encryptMetadata)
        {
            this.dictionary.SetEntry(PdfPasswordEncryption.EncryptMetadataEntry, encryptMetadata ? null : PdfBoolean.False);
        }

        private PdfTypedDictionary GetDefaultCryptFilter()
        {
            return this.GetCryptFilter(PdfPasswordEncryption.StandardCryptFilterName);
        }

        private void SetDefaultCryptFilter(PdfTypedDictionary defaultCryptFilter)
        {
            this.AddCryptFilter(PdfPasswordEncryption.StandardCryptFilterName, defaultCryptFilter);
        }

        /// <summary>
        /// Revisions up to 4 compute the key from the open password and the O, P and ID values.
        /// Revisions 5 and up unwrap the key with the permissions password when one is stored,
        /// flagged as such, or with the open password otherwise. Only a revision between 4 and 5,
        /// or NaN, reaches the throw.
        /// </summary>
        private byte[] GetNormalKey(PdfString id, MD5 md5, Aes aes, SHA256 sha256, SHA384 sha384, SHA512 sha512)
        {
            var revision = this.GetRevision();
            if (revision <= 4)
                return PdfEncryption2.ComputeFileKey(this.documentOpenPassword, this.GetO(), this.GetP(), id, revision, this.GetEncryptMetadata(), (this.GetEffectiveKeyLength() / 8), md5);

            if (revision >= 5)
                return PdfEncryption2.DeriveEncryptionKey(this.permissionsPassword ?? this.documentOpenPassword, this.permissionsPassword != null, this.GetO(), this.GetOE(), this.GetU(), this.GetUE(), aes, sha256, sha384, sha512, revision == 5);

            throw new InvalidOperationException(PdfResourceStrings.ResolveString(1898115802));
        }

        /// <summary>
        /// An empty password passes, and a non-empty one must be PDF document text; the permissions
        /// password is checked only when one is set.
        /// </summary>
        private void ValidatePasswords()
        {
            if (HasInvalidCharacters(this.documentOpenPassword))
                throw new InvalidPdfPasswordException(PdfExceptionMessages.FormatLocation(PdfResourceStrings.ResolveString(1898116955)));
            if (this.permissionsPassword != null && HasInvalidCharacters(this.permissionsPassword))
                throw new InvalidPdfPasswordException(PdfExceptionMessages.FormatLocation(PdfResourceStrings.ResolveString(1898117051)));
        }

        private static bool HasInvalidCharacters(string s)
        {
            return s.Length > 0 && !PdfEncoding.IsPdfDocText(s.AsSpan());
        }

        /// <summary>
        /// Writes both out values straight into the fields on every call, including nulls when the
        /// password fails, and GetNormalKey later derives the key from them.
        /// </summary>
        internal AuthenticationResult Authenticate(string password, PdfString id)
        {
            return this.Check(password, id, out this.documentOpenPassword, out this.permissionsPassword);
        }

        /// <summary>
        /// Determines whether the specified password is valid for the specified document.
        /// </summary>
        /// <param name="password">Password</param>
        /// <param name="document">Document.</param>
        /// <param name="isPermissionsPassword"><see langword="true"/> if the <paramref name="password"/> has permissions privileges, <see langword="false"/> if the password has document opening privileges.</param>
        /// <returns><see langword="true"/> if the <paramref name="password"/> is valid for the <paramref name="document" />; otherwise, <see langword="false"/>.</returns>
        /// <exception cref="ArgumentNullException"></exception>
        public bool CheckPassword(string password, PdfDocument document, out bool isPermissionsPassword)
        {
            PdfArgumentChecks.ThrowIfNull(password, PdfResourceStrings.ResolveString(1898329412));
            PdfArgumentChecks.ThrowIfNull(document, PdfResourceStrings.ResolveString(1898344911));

            // A document without an ID returns false before any check, whatever the revision.
            var id = document.Id?.GetLiteral();
            if (id is null)
            {
                isPermissionsPassword = false;
                return false;
            }
            // Discards the out values so that, unlike Authenticate, the passwords stored in this
            // instance stay unchanged.
            var result = this.Check(password, id, out var _, out var _permissionsPassword);
            if (result == AuthenticationResult.Correct)
            {
                // Check returns a non-null permissions password only when the password matched as
                // owner and differs from the open password.
                isPermissionsPassword = _permissionsPassword != null;
                return true;
            }
            else
            {
                isPermissionsPassword = false;
                return false;
            }
        }

        private AuthenticationResult Check(string password, PdfString id, out string documentOpenPassword, out string permissionsPassword)
        {
            // Both outputs are cleared first, so a rejected password always leaves them null.
            documentOpenPassword = null;
            permissionsPassword = null;
            bool isCorrect = false;

            var revision = this.GetRevision();
            // Revisions up to 4: the owner check runs first and recovers the open password from O;
            // if the given password equals it, only the open password is recorded. Otherwise the
            // user check is tried.
            if (revision <= 4)
            {
                // Encoding is checked only for these revisions; a password that is not document
                // text returns InvalidEncoding before any hashing.
                if (HasInvalidCharacters(password))
                {
                    return AuthenticationResult.InvalidEncoding;
                }

                var encrypter = Rc4Cipher.Create();
                using (MD5 md5 = MD5.Create())
                {
                    if (isCorrect = PdfEncryption2.TryAuthenticateOwner(password, revision, (this.GetEffectiveKeyLength() / 8), md5, encrypter, this.GetO(), this.GetP(), id, this.GetEncryptMetadata(), this.GetU(), out var _documentOpenPassword))
                    {
                        permissionsPassword = password == _documentOpenPassword ? null : password;
                        documentOpenPassword = _documentOpenPassword;
                    }
                    else if (isCorrect = PdfEncryption2.CheckUserPassword(password, this.GetO(), this.GetP(), id, revision, this.GetEncryptMetadata(), (this.GetEffectiveKeyLength() / 8), md5, encrypter, this.GetU()))
                    {
                        documentOpenPassword = password;
                    }
                }
            }
            else if (isCorrect = this.IsPermissionsPassword(password))
            {
                // Revisions 5 and up: an owner match is also tested as the user password, and if
                // it is one, only the open password is kept. Otherwise the open password is empty
                // when the empty string opens the file, or the owner password doubles as the open
                // password.
                permissionsPassword = password;
                if (this.IsDocumentOpenPassword(password))
                {
                    documentOpenPassword = password;
                    permissionsPassword = null;
                }
                else if (this.IsDocumentOpenPassword(string.Empty))
                {
                    documentOpenPassword = string.Empty;
                }
                else
                {
                    documentOpenPassword = permissionsPassword;
                }
            }
            else if (isCorrect = this.IsDocumentOpenPassword(password))
            {
                documentOpenPassword = password;
            }

            if (!isCorrect)
                return AuthenticationResult.Invalid;

            return AuthenticationResult.Correct;
        }

        /// <summary>
        /// Creates and disposes fresh AES and SHA-2 instances on each call; the last argument tells
        /// the validator whether the revision is 5 rather than 6.
        /// </summary>
        private bool IsPermissionsPassword(string permissionsPassword)
        {
            using (var aes = Aes.Create())
            using (var sha256 = SHA256.Create())
            using (var sha384 = SHA384.Create())
            using (var sha512 = SHA512.Create())
            {
                return PdfEncryption2.ValidateOwnerPasswordRevision6(permissionsPassword, this.GetO(), this.GetU(), aes, sha256, sha384, sha512, this.GetRevision() == 5);
            }
        }

        private bool IsDocumentOpenPassword(string documentOpenPassword)
        {
            using (var aes = Aes.Create())
            using (var sha256 = SHA256.Create())
            using (var sha384 = SHA384.Create())
            using (var sha512 = SHA512.Create())
            {
                return PdfEncryption2.ValidateUserPasswordRevision6(documentOpenPassword, this.GetU(), aes, sha256, sha384, sha512, this.GetRevision() == 5);
            }
        }

        /// <summary>
        /// Copies the settings into a new instance that has its own empty dictionary; no dictionary
        /// entries are copied.
        /// </summary>
        internal PdfPasswordEncryption Clone()
        {
            return new PdfPasswordEncryption()
            {
                documentOpenPassword = this.documentOpenPassword,
                permissionsPassword = this.permissionsPassword,
                permissions = this.permissions,
                encryptionLevel = this.encryptionLevel,
                encryptionOptions = this.encryptionOptions
            };
        }

        /// <summary>
        /// Gets or sets the document open password.
        /// </summary>
        public string DocumentOpenPassword
        {
            get => this.documentOpenPassword;
            set
            {
                this.ThrowIfReadOnly();

                this.documentOpenPassword = value ?? string.Empty;
            }
        }

        /// <summary>
        /// Gets or sets the permissions password.
        /// </summary>
        public string PermissionsPassword
        {
            // Falls back to the open password when no separate permissions password is stored.
            get => this.permissionsPassword ?? this.documentOpenPassword;
            set
            {
                this.ThrowIfReadOnly();

                this.permissionsPassword = value;
            }
        }

        /// <summary>
        /// Gets or sets the access permissions for the encrypted document.
        /// </summary>
        public PdfUserAccessPermissions Permissions
        {
            get
            {
                if (this.permissions is PdfUserAccessPermissions _permissions)
                    return _permissions;

                // Without explicit permissions, a separate permissions password narrows the
                // default by leaving out ChangeContent and CopyContent; without one, both are
                // granted.
                if (this.permissionsPassword != null)
                    return (PdfUserAccessPermissions.Print | PdfUserAccessPermissions.CommentAndFillForm | PdfUserAccessPermissions.FillForm | PdfUserAccessPermissions.CopyContentForAccessibility | PdfUserAccessPermissions.PrintHighResolution);
                else
                    return (PdfUserAccessPermissions.Print | PdfUserAccessPermissions.ChangeContent | PdfUserAccessPermissions.CopyContent | PdfUserAccessPermissions.CommentAndFillForm | PdfUserAccessPermissions.FillForm | PdfUserAccessPermissions.CopyContentForAccessibility | PdfUserAccessPermissions.PrintHighResolution);
            }
            set
            {
                this.ThrowIfReadOnly();
                this.permissions = value;
            }
        }

        /// <summary>
        /// Gets or sets the encryption level.
        /// </summary>
        /// <exception cref="ArgumentException"></exception>
        public PdfEncryptionLevel EncryptionLevel
        {
            get
            {
                return this.encryptionLevel;
            }
            set
            {
                this.ThrowIfReadOnly();
                // Only the four predefined levels are accepted; any other instance throws.
                if (value != PdfEncryptionLevel.RC4_40 && value != PdfEncryptionLevel.RC4_128 && value != PdfEncryptionLevel.AES_128 && value != PdfEncryptionLevel.AES_256)
                    throw new ArgumentException(PdfResourceStrings.ResolveString(1898116748), PdfResourceStrings.ResolveString(1898116896));
                this.encryptionLevel = value;
            }
        }

        /// <summary>
        /// Gets or sets the encryption options.
        /// </summary>
        public PdfEncryptionOptions Options
        {
            get { return this.encryptionOptions; }
            set
            {
                this.ThrowIfReadOnly();

                this.encryptionOptions = value;

                // EncryptMetadata is dropped unless EncryptStreams is also set; for example,
                // EncryptStrings with EncryptMetadata is stored as EncryptStrings alone.
                if ((this.encryptionOptions & PdfEncryptionOptions.EncryptMetadata) != 0 && (this.encryptionOptions & PdfEncryptionOptions.EncryptStreams) == 0)
                    this.encryptionOptions &= ~(PdfEncryptionOptions.EncryptMetadata);
            }
        }

        /// <summary>
        /// The Options setter has already tied EncryptMetadata to stream encryption, so this is
        /// true only when streams are encrypted as well.
        /// </summary>
        internal override bool RequiresCryptFilterInfo() => (this.encryptionOptions & PdfEncryptionOptions.EncryptMetadata) != 0;

        /// <summary>
        /// Maps each level to its default crypt filter: V2 with number 5 or 16 for the RC4 levels,
        /// AESV2 or AESV3 for the AES levels. SetCryptFilterOptions reads these values back.
        /// </summary>
        private static PdfTypedDictionary CreateCryptFilter(PdfEncryptionLevel encryptionLevel)
        {
            if (encryptionLevel == PdfEncryptionLevel.RC4_40)
            {
                var v2 = new PdfTypedDictionary();
                v2.SetPrimaryName(CryptFilterMethod.V2);
                v2.SetNumber(5);
                return v2;
            }
            if (encryptionLevel == PdfEncryptionLevel.RC4_128)
            {
                var v2 = new PdfTypedDictionary();
                v2.SetPrimaryName(CryptFilterMethod.V2);
                v2.SetNumber(16);
                return v2;
            }
            if (encryptionLevel == PdfEncryptionLevel.AES_128)
            {
                var aesv2 = new PdfTypedDictionary();
                aesv2.SetPrimaryName(CryptFilterMethod.AESV2);
                return aesv2;
            }
            if (encryptionLevel == PdfEncryptionLevel.AES_256)
            {
                var aesv3 = new PdfTypedDictionary();
                aesv3.SetPrimaryName(CryptFilterMethod.AESV3);
                return aesv3;
            }
            throw new InvalidOperationException(PdfResourceStrings.ResolveString(1898115802));
        }
    }
}
