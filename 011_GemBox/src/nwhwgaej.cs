/*
 * Writes and reads the password encryption settings of a PDF document's encryption dictionary, and
 * also holds small helpers for binary records, metafile chords, inverted transforms, framed block
 * output and segment lists. EncryptionHandler keeps passwords, permissions, cipher suite and
 * encryption flags in fields. When IsReadOnlyDocument is true, its constructor fills those fields
 * from the dictionary; otherwise CreateFilterStream first writes the dictionary entries through
 * WriteEntries and one WriteRevision method. In both cases CreateFilterStream then derives the
 * file key from the stored entries and wraps it in an RC4 or AES cipher stream, so the entries
 * have to exist before the key is computed. Password checks use MD5 and RC4 for dictionary
 * versions up to 4, and AES with SHA-2 above that.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

internal sealed partial class EncryptionHandler : EncryptionDictionary {
    /// <summary>
    /// Password passed as the first password to the key and hash routines. The constructor and
    /// SetOwnerPassword keep it non-null, turning null into an empty string, but Authenticate
    /// overwrites it through an out argument.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string _userPassword;
    /// <summary>
    /// Second password; null means it was never set. GetUserPassword falls back to _userPassword,
    /// and GetPermissions picks its default according to whether this is null.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string _customString;
    /// <summary>
    /// Null until permissions are read from the dictionary or set by the caller; GetPermissions
    /// supplies a default while it is null.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PermissionFlags? _permissions;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private CipherSuite _cryptMethod;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private EncryptionFlags _cryptAll;

    /// <summary>
    /// Starts from a fresh dictionary made by PdfDictionary.bika(13). Clone builds on this
    /// constructor, so the copy shares no dictionary entries with the source.
    /// </summary>
    internal EncryptionHandler() : this(PdfDictionary.bika(13)) {
    }

    /// <summary>
    /// The defaults set here (empty password, Aes128, EncryptAll) stay in place unless the
    /// dictionary is read-only, in which case the read path below replaces them.
    /// </summary>
    internal EncryptionHandler(PdfDictionary dictionary) : base(dictionary) {
        _userPassword = string.Empty;
        _cryptMethod = CipherSuite.Aes128;
        _cryptAll = EncryptionFlags.EncryptAll;

        // The local named version comes from GetLengthValue and revision from GetVersion. The
        // dispatch checks these two numbers as a pair, and each Read method throws if the pair is
        // not one it accepts.
        if (IsReadOnlyDocument()) {
            double version = GetLengthValue();
            double revision = GetVersion();
            int permissions = bjag();

            // Examples: 1 and 3 go to ReadRevision3; 1 and 2 go to ReadRevision2; 1 and 4 also go
            // to ReadRevision2, which then throws because the revision is not 2.
            if (version == 1.0) {
                if (revision == 3.0) {
                    ReadRevision3(revision);
                }
                else {
                    ReadRevision2(revision, ref permissions);
                }
            }
            else if (version == 2.0) {
                ReadRevision3(revision);
            }
            else if (version == 4.0 || version == 5.0) {
                ReadCryptFilters(version, revision);
            }
            else {
                throw new InvalidOperationException(StringTable.bvwc(-1061135782));
            }

            // Runs after the Read methods so that bits ReadRevision2 added to permissions are
            // included before masking.
            _permissions = MaskPermissions(permissions);
        }
    }

    /// <summary>
    /// Descriptors for the entries read and written through azbf. Each pairs a name with the
    /// expected PdfObjectType, a PdfVersion, and whether the entry is required or optional.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly VersionedName VersionKey = new VersionedName(StringTable.bvwc(-1060717377), PdfObjectType.Number, 68, PdfVersion.PDF_1_0, ReferenceFlags.Required, null);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly VersionedName OwnerHashKey = new VersionedName(StringTable.bvwc(-1060729922), PdfObjectType.String, 68, PdfVersion.PDF_1_0, ReferenceFlags.Required, null);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly VersionedName UserHashKey = new VersionedName(StringTable.bvwc(-1060729962), PdfObjectType.String, 68, PdfVersion.PDF_1_0, ReferenceFlags.Required, null);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly VersionedName OwnerEncryptionKey = new VersionedName(StringTable.bvwc(-1060728871), PdfObjectType.String, 0, PdfVersion.PDF_2_0, ReferenceFlags.Optional, null);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly VersionedName UserEncryptionKey = new VersionedName(StringTable.bvwc(-1061134797), PdfObjectType.String, 0, PdfVersion.PDF_2_0, ReferenceFlags.Optional, null);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly VersionedName PermissionsKey = new VersionedName(StringTable.bvwc(-1060729930), PdfObjectType.Number, 68, PdfVersion.PDF_1_0, ReferenceFlags.Required, null);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly VersionedName PermsKey = new VersionedName(StringTable.bvwc(-1061134844), PdfObjectType.String, 0, PdfVersion.PDF_2_0, ReferenceFlags.Optional, null);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly VersionedName EncryptMetadataKey = new VersionedName(StringTable.bvwc(-1061140578), PdfObjectType.Boolean, 68, PdfVersion.PDF_1_5, ReferenceFlags.Optional, null);

    /// <summary>
    /// Interned name under which GetCryptFilter and SetCryptFilter store the single crypt filter
    /// this handler uses.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly BinarySequence StandardFilterName = BinarySequence.Intern(StringTable.bvwc(-1061134824));

    /// <summary>
    /// Prefers the explicit value from azbm. Without it, the length comes from the cipher suite, so
    /// a dictionary lacking that entry still yields a length matching _cryptMethod.
    /// </summary>
    private int GetKeyLength() {
        int? value = azbm();

        if (value != null)
            return value.GetValueOrDefault();
        else
            return _cryptMethod.aoye();
    }

    /// <summary>
    /// Only revision 2 is accepted here, and it always means 40-bit RC4 with everything encrypted.
    /// </summary>
    private void ReadRevision2(double revision, ref int permissions) {
        if (revision != 2.0)
            throw new InvalidOperationException(StringTable.bvwc(-1061135782));

        // Forces every bit of 3840 on in the permissions read, so that after masking, the all-bits
        // check in WriteEntries holds for handlers read this way.
        permissions |= 3840;

        _cryptMethod = CipherSuite.Rc40;
        _cryptAll = EncryptionFlags.EncryptAll;
    }

    /// <summary>
    /// The cipher is chosen from GetRevision alone; only 40 and 128 are accepted, and any other
    /// value throws.
    /// </summary>
    private void ReadRevision3(double revision) {
        if (revision != 3.0)
            throw new InvalidOperationException(StringTable.bvwc(-1061135782));

        switch (GetRevision()) {
            case 40:
                _cryptMethod = CipherSuite.Rc40;
                break;

            case 128:
                _cryptMethod = CipherSuite.Rc128;
                break;

            default:
                throw new InvalidOperationException(StringTable.bvwc(-1061135782));
        }

        _cryptAll = EncryptionFlags.EncryptAll;
    }

    /// <summary>
    /// Handles dictionaries that carry a crypt filter. It picks the cipher from the filter's method
    /// and then rebuilds _cryptAll from scratch from the three filter-name entries.
    /// </summary>
    private void ReadCryptFilters(double version, double revision) {
        // Valid pairs are 4 with 4, 5 with 5, and 5 with 6. For example, version 4 with revision 5
        // throws, as does version 5 with revision 4.
        if (version == 4.0 && revision != 4.0 ||
            version == 5.0 && revision != 6.0 && revision != 5.0) {
            throw new InvalidOperationException(StringTable.bvwc(-1061135782));
        }

        FormFieldSettings parms = GetCryptFilter();
        CryptMethod cfm = parms.aprf();

        // Each method is tied to one version: V2 and AESV2 only with 4, AESV3 only with 5.
        switch (cfm) {
            case CryptMethod.V2:
                if (version != 4.0)
                    throw new InvalidOperationException(StringTable.bvwc(-1061135782));
                int? literalLength = parms.aprj();

                _cryptMethod = CipherSuite.Rc128;

                // A missing length keeps Rc128. A value of 5 switches to Rc40, 16 keeps Rc128, and
                // anything else throws.
                if (literalLength != null) {
                    switch (literalLength.GetValueOrDefault()) {
                        case 16:
                            break;

                        case 5:
                            _cryptMethod = CipherSuite.Rc40;
                            break;

                        default:
                            throw new InvalidOperationException(StringTable.bvwc(-1061135782));
                    }
                }

                break;

            case CryptMethod.AESV2:
                if (version != 4.0)
                    throw new InvalidOperationException(StringTable.bvwc(-1061135782));
                _cryptMethod = CipherSuite.Aes128;
                break;

            case CryptMethod.AESV3:
                if (version != 5.0)
                    throw new InvalidOperationException(StringTable.bvwc(-1061135782));
                _cryptMethod = CipherSuite.Aes256;
                break;

            default:
                throw new InvalidOperationException(StringTable.bvwc(-1061135782));
        }

        // Starts from None because, unlike the older revisions, this format can leave streams,
        // strings or embedded files unencrypted individually.
        _cryptAll = EncryptionFlags.None;

        AddCryptFilterFlag(ref _cryptAll, azbx(), EncryptionFlags.EncryptStreams);
        AddCryptFilterFlag(ref _cryptAll, azbz(), EncryptionFlags.EncryptStrings);
        AddCryptFilterFlag(ref _cryptAll, azcb(), EncryptionFlags.EncryptEmbeddedFiles);

        // GetEncryptMetadata is true when the entry is absent. Metadata is flagged only if streams
        // are also encrypted, the same rule SetEncryptFlags applies.
        if (GetEncryptMetadata() && (_cryptAll & EncryptionFlags.EncryptStreams) != 0)
            _cryptAll |= EncryptionFlags.EncryptMetadata;
    }

    /// <summary>
    /// StdCF turns the flag on and Identity leaves it off. Any other filter name makes the whole
    /// dictionary unreadable, so the method throws.
    /// </summary>
    private static void AddCryptFilterFlag(ref EncryptionFlags cryptAll, CryptFilterMode cfName, EncryptionFlags targetAll) {
        if (cfName == CryptFilterMode.StdCF)
            cryptAll |= targetAll;
        else if (cfName != CryptFilterMode.Identity)
            throw new InvalidOperationException(StringTable.bvwc(-1061135782));
    }

    /// <summary>
    /// Chooses which revision format to write from the cipher suite, the encryption flags, whether
    /// all bits of 3840 are set in the permissions, and legacyVersion. Every WriteRevision method
    /// reads back entries it has just set, so each is self-contained and must run after
    /// SetFilterName.
    /// </summary>
    private void WriteEntries(bool legacyVersion, PdfString fileId, System.Security.Cryptography.MD5 md5, Rc4Cipher rc4KeySched,
        System.Security.Cryptography.Aes aes, System.Security.Cryptography.SHA256 sha256,
        System.Security.Cryptography.SHA384 sha384, System.Security.Cryptography.SHA512 sha512,
        System.Security.Cryptography.RandomNumberGenerator rng) {
        SetFilterName(EncryptionDictionary.FilterName);

        // 40-bit RC4 with full encryption and all those permission bits set is written as revision
        // 2 whatever the target PDF version.
        if (_cryptMethod == CipherSuite.Rc40 && _cryptAll == EncryptionFlags.EncryptAll &&
            (GetPermissions() & (PermissionFlags)3840) == (PermissionFlags)3840) {
            WriteRevision2(fileId, md5, rc4KeySched);
            return;
        }

        // Partial encryption needs per-category crypt filters, which only revisions 4 and 6 write.
        // RC4 suites therefore also go to revision 4 here.
        if (_cryptAll != EncryptionFlags.EncryptAll) {
            // With only embedded files encrypted, _customString is cleared before writing, so the
            // hashes are computed without it and GetUserPassword afterwards returns _userPassword.
            if (_cryptAll == EncryptionFlags.EncryptEmbeddedFiles)
                _customString = null;

            if (_cryptMethod == CipherSuite.Aes256) {
                WriteRevision6(aes, sha256, sha384, sha512, rng);
            }
            else {
                WriteRevision4(fileId, md5, rc4KeySched);
            }

            // Runs after the filter was created by WriteRevision4 or WriteRevision6, so
            // GetCryptFilter returns that new filter.
            if (_cryptAll == EncryptionFlags.EncryptEmbeddedFiles)
                GetCryptFilter().SetAlignment(jlv.EFOpen);
        }
        else if ((GetPermissions() & (PermissionFlags)3840) != (PermissionFlags)3840) {
            if (_cryptMethod == CipherSuite.Aes256) {
                WriteRevision6(aes, sha256, sha384, sha512, rng);
            }
            else if (_cryptMethod == CipherSuite.Aes128) {
                WriteRevision4(fileId, md5, rc4KeySched);
            }
            else if (legacyVersion) {
                WriteRevision3(fileId, md5, rc4KeySched);
            }
            else {
                WriteRevision4(fileId, md5, rc4KeySched);
            }
        }
        else {
            // All permission bits set: same choice as above, except legacy targets with Rc40 would
            // use revision 2, and Rc128 uses revision 3.
            if (_cryptMethod == CipherSuite.Aes256) {
                WriteRevision6(aes, sha256, sha384, sha512, rng);
            }
            else if (_cryptMethod == CipherSuite.Aes128) {
                WriteRevision4(fileId, md5, rc4KeySched);
            }
            else if (legacyVersion) {
                if (_cryptMethod == CipherSuite.Rc40) {
                    WriteRevision2(fileId, md5, rc4KeySched);
                }
                else {
                    WriteRevision3(fileId, md5, rc4KeySched);
                }
            }
            else {
                WriteRevision4(fileId, md5, rc4KeySched);
            }
        }
    }

    /// <summary>
    /// Writes the AES-256 format. A fresh random 32-byte file key is encrypted under both
    /// passwords, so the stored entries, not the passwords alone, determine the key later recovered
    /// by ComputeFileKey.
    /// </summary>
    private void WriteRevision6(System.Security.Cryptography.Aes aes, System.Security.Cryptography.SHA256 sha256,
        System.Security.Cryptography.SHA384 sha384, System.Security.Cryptography.SHA512 sha512,
        System.Security.Cryptography.RandomNumberGenerator rng) {
        byte[] fileKey = new byte[32];
        PdfEncryptionKeys.FillRandomBytes(rng, fileKey);

        SetLengthValue(5.0);
        SetRevision(_cryptMethod.aoye());

        FormFieldSettings parms = new FormFieldSettings();
        parms.SetFlags(CryptMethod.AESV3);

        SetCryptFilter(parms);

        // Each category gets StdCF or Identity from its flag; ReadCryptFilters maps these back
        // through AddCryptFilterFlag.
        SetStreamMethod((_cryptAll & EncryptionFlags.EncryptStreams) != 0 ? CryptFilterMode.StdCF : CryptFilterMode.Identity);
        SetStringMethod((_cryptAll & EncryptionFlags.EncryptStrings) != 0 ? CryptFilterMode.StdCF : CryptFilterMode.Identity);
        SetEmbeddedMethod((_cryptAll & EncryptionFlags.EncryptEmbeddedFiles) != 0 ? CryptFilterMode.StdCF : CryptFilterMode.Identity);

        SetVersion(6.0);

        byte[] userKey, ownerKey;

        // The user entry is built first because the owner entry calculation takes it as input; the
        // two out keys are stored afterwards as separate entries.
        PdfString userEntry = PdfString.brfa(StringEncoding.Literal, PdfEncryptionKeys.CreateRevision6UserEntries(_userPassword, fileKey, aes, sha256, sha384, sha512, rng, out userKey));
        SetOwnerHash(PdfString.brfa(StringEncoding.Literal, PdfEncryptionKeys.CreateRevision6OwnerEntries(_customString, fileKey, userEntry, aes, sha256, sha384, sha512, rng, out ownerKey)));

        SetUserHash(userEntry);
        SetOwnerEncryption(PdfString.brfa(StringEncoding.Literal, ownerKey));
        SetUserEncryption(PdfString.brfa(StringEncoding.Literal, userKey));

        // Stored before the Perms value is built, so bjag() on the next call reads the value just
        // written.
        SetPermissionsValue(ToPermissionsValue(GetPermissions()));

        bool cryptMetadata = (_cryptAll & EncryptionFlags.EncryptMetadata) != 0;
        SetPermsValue(PdfString.brfa(StringEncoding.Literal, PdfEncryptionKeys.apwj(fileKey, bjag(), cryptMetadata, aes)));

        // True removes the entry and false stores it explicitly; GetEncryptMetadata reads an
        // absent entry as true, so both directions agree.
        SetEncryptMetadata(cryptMetadata);
    }

    /// <summary>
    /// Writes the crypt-filter format for RC4 and AES-128. Unlike WriteRevision6, it validates the
    /// password characters first, since these hashes are computed from the passwords directly.
    /// </summary>
    private void WriteRevision4(PdfString fileId, System.Security.Cryptography.MD5 md5, Rc4Cipher rc4KeySched) {
        ValidatePasswords();

        SetLengthValue(4.0);
        SetRevision(_cryptMethod.aoye());

        SetCryptFilter(CreateCryptFilter(_cryptMethod));

        SetStreamMethod((_cryptAll & EncryptionFlags.EncryptStreams) != 0 ? CryptFilterMode.StdCF : CryptFilterMode.Identity);
        SetStringMethod((_cryptAll & EncryptionFlags.EncryptStrings) != 0 ? CryptFilterMode.StdCF : CryptFilterMode.Identity);
        SetEmbeddedMethod((_cryptAll & EncryptionFlags.EncryptEmbeddedFiles) != 0 ? CryptFilterMode.StdCF : CryptFilterMode.Identity);

        SetVersion(4.0);

        // SetVersion and SetRevision must run before this, because the hash reads them back. For
        // example, a revision value of 128 gives 128 / 8 = 16.
        SetOwnerHash(PdfString.brfa(StringEncoding.Literal, PdfEncryptionKeys.ComputeRevisionHash(_customString, _userPassword, GetVersion(), GetRevision() / 8, md5, rc4KeySched)));

        int pValue = ToPermissionsValue(GetPermissions());
        bool cryptMetadata = (_cryptAll & EncryptionFlags.EncryptMetadata) != 0;
        // Needs the owner hash just stored, so the order of these two Set calls cannot be swapped.
        // Metadata encryption comes from the flags, not from the dictionary.
        SetUserHash(PdfString.brfa(StringEncoding.Literal,
            PdfEncryptionKeys.CreateRandomUserEntry(_userPassword, GetOwnerHash(), pValue, fileId, GetVersion(), cryptMetadata, GetRevision() / 8, md5, rc4KeySched)));

        SetPermissionsValue(pValue);
        SetEncryptMetadata(cryptMetadata);
    }

    /// <summary>
    /// Same as WriteRevision4 but without a crypt filter or per-category methods. The metadata flag
    /// for the user hash is therefore read from the dictionary.
    /// </summary>
    private void WriteRevision3(PdfString fileId, System.Security.Cryptography.MD5 md5, Rc4Cipher rc4KeySched) {
        ValidatePasswords();

        SetLengthValue(2.0);
        SetRevision(_cryptMethod.aoye());

        SetVersion(3.0);

        SetOwnerHash(PdfString.brfa(StringEncoding.Literal, PdfEncryptionKeys.ComputeRevisionHash(_customString, _userPassword, GetVersion(), GetRevision() / 8, md5, rc4KeySched)));

        int pValue = ToPermissionsValue(GetPermissions());
        SetUserHash(PdfString.brfa(StringEncoding.Literal,
            PdfEncryptionKeys.CreateRandomUserEntry(_userPassword, GetOwnerHash(), pValue, fileId, GetVersion(), GetEncryptMetadata(), GetRevision() / 8, md5, rc4KeySched)));

        SetPermissionsValue(pValue);
    }

    /// <summary>
    /// Does not set the revision entry, so GetRevision() / 8 uses whatever is already stored. The
    /// user entry comes from CreateUserEntry rather than the random variant.
    /// </summary>
    private void WriteRevision2(PdfString fileId, System.Security.Cryptography.MD5 md5, Rc4Cipher rc4KeySched) {
        ValidatePasswords();

        SetLengthValue(1.0);

        SetVersion(2.0);

        SetOwnerHash(PdfString.brfa(StringEncoding.Literal, PdfEncryptionKeys.ComputeRevisionHash(_customString, _userPassword, GetVersion(), GetRevision() / 8, md5, rc4KeySched)));

        int pValue = ToPermissionsValue(GetPermissions());
        SetUserHash(PdfString.brfa(StringEncoding.Literal,
            PdfEncryptionKeys.CreateUserEntry(_userPassword, GetOwnerHash(), pValue, fileId, GetVersion(), GetEncryptMetadata(), GetRevision() / 8, md5, rc4KeySched)));

        SetPermissionsValue(pValue);
    }

    /// <summary>
    /// Keeps only the bits of 3900. For example, -1028 masks to 2876.
    /// </summary>
    private static PermissionFlags MaskPermissions(int permissions) {
        return (PermissionFlags)(permissions & 3900);
    }

    /// <summary>
    /// Inverse of MaskPermissions for the kept bits: sets every bit of -3904 and clears the two
    /// lowest. For example, 2876 gives -1028, and 0 gives -3904.
    /// </summary>
    private static int ToPermissionsValue(PermissionFlags permissions) {
        return (-3904 | (int)permissions) & ~3;
    }

    internal double GetVersion() {
        return ((NumericValue)azbf.biky(VersionKey)).GetDouble();
    }

    private void SetVersion(double version) {
        azbf.bikz(VersionKey, NumericValue.Create(version));
    }

    private PdfString GetOwnerHash() {
        return (PdfString)azbf.biky(OwnerHashKey);
    }

    private void SetOwnerHash(PdfString encoded) {
        azbf.bikz(OwnerHashKey, encoded);
    }

    private PdfString GetUserHash() {
        return (PdfString)azbf.biky(UserHashKey);
    }

    private void SetUserHash(PdfString encoded) {
        azbf.bikz(UserHashKey, encoded);
    }

    private PdfString GetOwnerEncryption() {
        return (PdfString)azbf.biky(OwnerEncryptionKey);
    }

    private void SetOwnerEncryption(PdfString encoded) {
        azbf.bikz(OwnerEncryptionKey, encoded);
    }

    private PdfString GetUserEncryption() {
        return (PdfString)azbf.biky(UserEncryptionKey);
    }

    private void SetUserEncryption(PdfString encoded) {
        azbf.bikz(UserEncryptionKey, encoded);
    }

    private void SetPermissionsValue(int permissions) {
        azbf.bikz(PermissionsKey, PdfInteger.bqgf(permissions));
    }

    private void SetPermsValue(PdfString encoded) {
        azbf.bikz(PermsKey, encoded);
    }

    /// <summary>
    /// An absent entry, or one that is not a BooleanValue, counts as true.
    /// </summary>
    private bool GetEncryptMetadata() {
        return ((BooleanValue)azbf.biky(EncryptMetadataKey))?.GetBoolValue() ?? true;
    }

    private void SetEncryptMetadata(bool cryptMetadata) {
        azbf.bikz(EncryptMetadataKey, cryptMetadata ? null : BooleanValue.GetFalse());
    }

    private FormFieldSettings GetCryptFilter() {
        return azch(StandardFilterName);
    }

    private void SetCryptFilter(FormFieldSettings cryptFilter) {
        SetFilter(StandardFilterName, cryptFilter);
    }

    /// <summary>
    /// Returns the _userPassword field, which is the same value ComputeFileKey passes for versions
    /// up to 4.
    /// </summary>
    public string GetOwnerPassword() {
        return _userPassword;
    }

    /// <summary>
    /// Null becomes an empty string, keeping _userPassword non-null for HasInvalidCharacters.
    /// </summary>
    public void SetOwnerPassword(string userPassword) {
        ThrowIfReadOnly();

        _userPassword = userPassword ?? string.Empty;
    }

    /// <summary>
    /// Falls back to _userPassword when no second password was set.
    /// </summary>
    public string GetUserPassword() {
        return _customString ?? _userPassword;
    }

    /// <summary>
    /// The parameter goes into _customString; null is kept as is and means "not set" everywhere
    /// else.
    /// </summary>
    public void SetUserPassword(string ownerPassword) {
        ThrowIfReadOnly();

        _customString = ownerPassword;
    }

    /// <summary>
    /// The default differs by whether _customString is set: 2852 if it is, 2876 if not. Neither
    /// default has all bits of 3840 set, so defaults never take the early revision 2 path in
    /// WriteEntries.
    /// </summary>
    public PermissionFlags GetPermissions() {
        PermissionFlags? value = _permissions;

        if (value != null)
            return value.GetValueOrDefault();
        else if (_customString != null)
            return (PermissionFlags)2852;
        else
            return (PermissionFlags)2876;
    }

    public void SetPermissions(PermissionFlags value) {
        ThrowIfReadOnly();
        _permissions = value;
    }

    public CipherSuite GetEncryptionMode() {
        return _cryptMethod;
    }

    /// <summary>
    /// Rejects any value other than the four suites that CreateCryptFilter and WriteEntries handle.
    /// </summary>
    public void SetEncryptionMode(CipherSuite method) {
        ThrowIfReadOnly();

        if (method != CipherSuite.Rc40 && method != CipherSuite.Rc128 && method != CipherSuite.Aes128 && method != CipherSuite.Aes256)
            throw new ArgumentException(StringTable.bvwc(-1061134740), StringTable.bvwc(-1061134400));

        _cryptMethod = method;
    }

    public EncryptionFlags GetEncryptFlags() {
        return _cryptAll;
    }

    /// <summary>
    /// Metadata can be encrypted only as part of streams. For example, passing EncryptMetadata
    /// alone leaves None.
    /// </summary>
    public void SetEncryptFlags(EncryptionFlags cryptAll) {
        ThrowIfReadOnly();

        _cryptAll = cryptAll;

        if ((_cryptAll & EncryptionFlags.EncryptMetadata) != 0 && (_cryptAll & EncryptionFlags.EncryptStreams) == 0)
            _cryptAll &= ~EncryptionFlags.EncryptMetadata;
    }

    /// <summary>
    /// Reports only the metadata flag, which ReadCryptFilters and SetEncryptFlags set only together
    /// with stream encryption.
    /// </summary>
    internal override bool __ndafdc12de7b0a5edbd11a151() {
        return (_cryptAll & EncryptionFlags.EncryptMetadata) != 0;
    }

    /// <summary>
    /// The lengths 5 and 16 set for the RC4 suites match the only values ReadCryptFilters accepts
    /// for V2 filters, so a written filter reads back as the same suite.
    /// </summary>
    private static FormFieldSettings CreateCryptFilter(CipherSuite cryptMethod) {
        if (cryptMethod == CipherSuite.Rc40) {
            FormFieldSettings cryptFilter = new FormFieldSettings();
            cryptFilter.SetFlags(CryptMethod.V2);
            cryptFilter.SetMaxLength(5);

            return cryptFilter;
        }

        if (cryptMethod == CipherSuite.Rc128) {
            FormFieldSettings cryptFilter = new FormFieldSettings();
            cryptFilter.SetFlags(CryptMethod.V2);
            cryptFilter.SetMaxLength(16);

            return cryptFilter;
        }

        if (cryptMethod == CipherSuite.Aes128) {
            FormFieldSettings cryptFilter = new FormFieldSettings();
            cryptFilter.SetFlags(CryptMethod.AESV2);

            return cryptFilter;
        }

        if (cryptMethod == CipherSuite.Aes256) {
            FormFieldSettings cryptFilter = new FormFieldSettings();
            cryptFilter.SetFlags(CryptMethod.AESV3);

            return cryptFilter;
        }

        throw new InvalidOperationException(StringTable.bvwc(-1061135782));
    }

    /// <summary>
    /// Recovers the file key from the entries in the dictionary, whether they were read or just
    /// written.
    /// </summary>
    private byte[] ComputeFileKey(PdfString fileId, System.Security.Cryptography.MD5 md5, System.Security.Cryptography.Aes aes,
        System.Security.Cryptography.SHA256 sha256, System.Security.Cryptography.SHA384 sha384,
        System.Security.Cryptography.SHA512 sha512) {
        double version = GetVersion();

        // Up to version 4, the key is computed with MD5 from _userPassword, the owner hash, the
        // permissions and the file ID.
        if (version <= 4.0) {
            return PdfEncryptionKeys.ComputeRevisionKey(_userPassword, GetOwnerHash(), bjag(), fileId, version, GetEncryptMetadata(),
                GetKeyLength() / 8, md5);
        }

        // From version 5, the key is decrypted with whichever password is set: _customString if
        // present (flagged true), otherwise _userPassword. A version between 4 and 5 reaches the
        // throw.
        if (version >= 5.0) {
            return PdfEncryptionKeys.DeriveFileKey(_customString ?? _userPassword, _customString != null, GetOwnerHash(),
                GetOwnerEncryption(), GetUserHash(), GetUserEncryption(), aes, sha256, sha384, sha512, version == 5.0);
        }

        throw new InvalidOperationException(StringTable.bvwc(-1061135782));
    }

    /// <summary>
    /// Creates only the crypto objects the chosen suite needs: MD5 and RC4 for everything except
    /// Aes256, and AES, SHA-2 and a random generator for Aes256. The rest stay null for the write
    /// and key steps.
    /// </summary>
    internal override PacketStream CreateFilterStream(PdfString fileId, PdfVersion? version) {
        bool legacyVersion = false;
        System.Security.Cryptography.MD5 md5 = null;
        Rc4Cipher rc4KeySched = null;
        System.Security.Cryptography.Aes aes = null;
        System.Security.Cryptography.SHA256 sha256 = null;
        System.Security.Cryptography.SHA384 sha384 = null;
        System.Security.Cryptography.SHA512 sha512 = null;
        System.Security.Cryptography.RandomNumberGenerator rng = null;

        if (_cryptMethod != CipherSuite.Aes256) {
            // True only when a version is given and Difference shows it is not above PDF_1_4. For
            // example, PDF_1_4 gives true, PDF_1_5 gives false and null gives false. This value
            // picks revision 2 or 3 for the RC4 suites in WriteEntries.
            legacyVersion = version.HasValue && !(ValueExtensions.Difference(version, PdfVersion.PDF_1_4) > 0);
            md5 = System.Security.Cryptography.MD5.Create();
            rc4KeySched = Rc4Cipher.Create();
        }
        else {
            aes = System.Security.Cryptography.Aes.Create();
            sha256 = System.Security.Cryptography.SHA256.Create();
            sha384 = System.Security.Cryptography.SHA384.Create();
            sha512 = System.Security.Cryptography.SHA512.Create();
            rng = System.Security.Cryptography.RandomNumberGenerator.Create();
        }

        // Read-only dictionaries keep their entries; every other handler rewrites them here,
        // before the key is computed from them.
        if (!IsReadOnlyDocument())
            WriteEntries(legacyVersion, fileId, md5, rc4KeySched, aes, sha256, sha384, sha512, rng);

        byte[] key = ComputeFileKey(fileId, md5, aes, sha256, sha384, sha512);

        // The RC4 and AES cipher streams both receive this handler, the key and md5; only the RC4
        // stream also gets the key schedule.
        switch (_cryptMethod.aoyd()) {
            case CipherAlgorithm.RC4:
                return new elh(this, key, md5, rc4KeySched);
            case CipherAlgorithm.AES:
                return new AesCbcCipher(this, key, md5);
            default:
                throw new InvalidOperationException(StringTable.bvwc(-1061135782));
        }
    }

    /// <summary>
    /// The empty _userPassword always passes, and a null _customString is skipped. Each password
    /// has its own error message.
    /// </summary>
    private void ValidatePasswords() {
        if (HasInvalidCharacters(_userPassword))
            throw new box(MessageFormatter2.nzt(StringTable.bvwc(-1061134373)));

        if (_customString != null && HasInvalidCharacters(_customString))
            throw new box(MessageFormatter2.nzt(StringTable.bvwc(-1061134469)));
    }

    /// <summary>
    /// Empty strings pass without calling bdxu. A null string throws on Length.
    /// </summary>
    private static bool HasInvalidCharacters(string test) {
        return test.Length > 0 && !EncodingBase.bdxu(test.AsSpan());
    }

    /// <summary>
    /// The results are written straight into the password fields, so every call replaces them; when
    /// the password matches no check, both become null.
    /// </summary>
    internal fkq Authenticate(string password, PdfString fileId) {
        return AuthenticateCore(password, fileId, out _userPassword, out _customString);
    }

    /// <summary>
    /// Checks a password against this dictionary without changing the stored passwords: the user
    /// result is discarded and the owner result lives in a local.
    /// </summary>
    public bool TryAuthenticateDocument(string password, PdfDocument document, out bool isOwnerPassword) {
        Guard2.NotNull(password, StringTable.bvwc(-1060770706));
        Guard2.NotNull(document, StringTable.bvwc(-1060851075));

        // Without a file identifier, no check can run, so the method reports failure instead of
        // throwing.
        PdfString fileId = document.FileIdentifier?.urz();

        if (fileId == null) {
            isOwnerPassword = false;

            return false;
        }

        // A password counts as the owner password only when AuthenticateCore returned a non-null
        // owner string, which it does not when the same password also works as the user password.
        if (AuthenticateCore(password, fileId, out _, out string ownerPassword) == fkq.Correct) {
            isOwnerPassword = ownerPassword != null;

            return true;
        }

        isOwnerPassword = false;

        return false;
    }

    /// <summary>
    /// Both outs start as null, so any path that does not match leaves them null and returns
    /// Invalid.
    /// </summary>
    private fkq AuthenticateCore(string newPassword, PdfString fileId, out string userString, out string ownerString) {
        userString = null;
        ownerString = null;

        bool result = false;

        // Character validation applies only to versions up to 4, and invalid characters return
        // InvalidEncoding before any hashing.
        if (GetVersion() <= 4.0) {
            if (HasInvalidCharacters(newPassword))
                return fkq.InvalidEncoding;

            Rc4Cipher rc4KeySched = Rc4Cipher.Create();

            using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create()) {
                // TryRecoverPassword is tried first and yields the recovered password. If the
                // given password equals it, the password is treated as a user password only, so
                // ownerString stays null. Otherwise VerifyUserPassword is the fallback.
                if (result = PdfEncryptionKeys.TryRecoverPassword(newPassword, GetVersion(), GetKeyLength() / 8, md5, rc4KeySched, GetOwnerHash(), bjag(), fileId, GetEncryptMetadata(), GetUserHash(), out string recovered)) {
                    ownerString = newPassword == recovered ? null : newPassword;
                    userString = recovered;
                }
                else if (result = PdfEncryptionKeys.VerifyUserPassword(newPassword, GetOwnerHash(), bjag(), fileId, GetVersion(), GetEncryptMetadata(), GetKeyLength() / 8, md5, rc4KeySched, GetUserHash()))
                    userString = newPassword;
            }
        }
        else if (result = IsOwnerPassword(newPassword)) {
            // For versions above 4, the owner check runs first. The branches below then decide
            // which user password to report alongside it.
            ownerString = newPassword;

            // A password that passes both checks is reported as the user password only, matching
            // the rule used for versions up to 4.
            if (IsUserPassword(newPassword)) {
                userString = newPassword;
                ownerString = null;
            }
            else if (IsUserPassword(string.Empty)) {
                // An empty user password that validates is reported as the user password;
                // otherwise the owner password fills both.
                userString = string.Empty;
            }
            else
                userString = ownerString;
        }
        else if (result = IsUserPassword(newPassword)) {
            userString = newPassword;
        }

        // Only Correct and Invalid come out here; InvalidEncoding returns earlier.
        return result ? fkq.Correct : fkq.Invalid;
    }

    /// <summary>
    /// Creates and disposes its own AES and SHA-2 objects on each call; the final flag is true only
    /// for version 5.
    /// </summary>
    private bool IsOwnerPassword(string owner) {
        using (System.Security.Cryptography.Aes aes = System.Security.Cryptography.Aes.Create())
        using (System.Security.Cryptography.SHA256 sha256 = System.Security.Cryptography.SHA256.Create())
        using (System.Security.Cryptography.SHA384 sha384 = System.Security.Cryptography.SHA384.Create())
        using (System.Security.Cryptography.SHA512 sha512 = System.Security.Cryptography.SHA512.Create()) {
            return PdfEncryptionKeys.VerifyOwnerValidation(owner, GetOwnerHash(), GetUserHash(), aes, sha256, sha384, sha512, GetVersion() == 5.0);
        }
    }

    /// <summary>
    /// AuthenticateCore may call this twice for one attempt, once with the password and once with
    /// an empty string, each time with fresh crypto objects.
    /// </summary>
    private bool IsUserPassword(string user) {
        using (System.Security.Cryptography.Aes aes = System.Security.Cryptography.Aes.Create())
        using (System.Security.Cryptography.SHA256 sha256 = System.Security.Cryptography.SHA256.Create())
        using (System.Security.Cryptography.SHA384 sha384 = System.Security.Cryptography.SHA384.Create())
        using (System.Security.Cryptography.SHA512 sha512 = System.Security.Cryptography.SHA512.Create()) {
            return PdfEncryptionKeys.VerifyUserValidation(user, GetUserHash(), aes, sha256, sha384, sha512, GetVersion() == 5.0);
        }
    }

    /// <summary>
    /// Copies only the five fields into a handler with a new dictionary, so the copy writes its own
    /// entries when CreateFilterStream runs.
    /// </summary>
    internal EncryptionHandler Clone() {
        return new EncryptionHandler() {
            _userPassword = _userPassword,
            _customString = _customString,
            _permissions = _permissions,
            _cryptMethod = _cryptMethod,
            _cryptAll = _cryptAll
        };
    }
}

internal static class BinaryReaderExtensions {
    /// <summary>
    /// T needs a public parameterless constructor for Activator.CreateInstance; the new instance
    /// then fills itself from the reader.
    /// </summary>
    public static T ReadRecord<T>(this BinaryReader reader) where T : IBinarySerializable {
        T obj = Activator.CreateInstance<T>();
        obj.__n3feeae33f01038b13b820d0b(reader);

        return obj;
    }

    /// <summary>
    /// Zero or negative counts do nothing. Positive counts seek relative to the current position,
    /// which needs a seekable stream.
    /// </summary>
    public static void SkipBytes(this BinaryReader reader, int remaining) {
        if (remaining > 0) {
            reader.BaseStream.Seek(remaining, SeekOrigin.Current);
        }
    }
}

/// <summary>
/// The parameterless form passes a new hln as the root; both forms pass IValue.cftx to the base.
/// </summary>
internal sealed class DefaultMetafileWriter : MetafileWriterBase {
    public DefaultMetafileWriter() : this(new hln()) {
    }

    public DefaultMetafileWriter(hln root) : base(IValue.cftx, root) {
    }
}

/// <summary>
/// Eight 16-bit fields: the end point, the start point and a bounding box. Reading and writing use
/// the same order: EndY, EndX, StartY, StartX, Bottom, Right, Top, Left.
/// </summary>
[External.Wmf.WmfRecord(Type = WmfRecordType.META_CHORD, Size = 11u)]
internal sealed class ChordRecord : WmfRecordBase {
    private short _endY;
    private short _endX;
    private short _startY;
    private short _startX;
    private short _bottom;
    private short _right;
    private short _top;
    private short _left;

    public ChordRecord() {
    }

    public short GetEndY() => _endY;
    public void SetEndY(short value) => _endY = value;

    public short GetEndX() => _endX;
    public void SetEndX(short value) => _endX = value;

    public short GetStartY() => _startY;
    public void SetStartY(short value) => _startY = value;

    public short GetStartX() => _startX;
    public void SetStartX(short value) => _startX = value;

    public short GetBottom() => _bottom;
    public void SetBottom(short value) => _bottom = value;

    public short GetRight() => _right;
    public void SetRight(short value) => _right = value;

    public short GetTop() => _top;
    public void SetTop(short value) => _top = value;

    public short GetLeft() => _left;
    public void SetLeft(short value) => _left = value;

    /// <summary>
    /// The casts to short are unchecked, so values outside the short range wrap. For example, 70000
    /// becomes 4464.
    /// </summary>
    public void SetBounds(System.Drawing.Rectangle box, System.Drawing.Point start, System.Drawing.Point end) {
        SetEndY((short)end.Y);
        SetEndX((short)end.X);
        SetStartY((short)start.Y);
        SetStartX((short)start.X);
        SetBottom((short)box.Bottom);
        SetRight((short)box.Right);
        SetTop((short)box.Top);
        SetLeft((short)box.Left);
    }

    /// <summary>
    /// Reads only the eight fields and does not call the base reader, while the writer below first
    /// writes the base part.
    /// </summary>
    public override void __n3feeae33f01038b13b820d0b(BinaryReader reader) {
        SetEndY(reader.ReadInt16());
        SetEndX(reader.ReadInt16());
        SetStartY(reader.ReadInt16());
        SetStartX(reader.ReadInt16());
        SetBottom(reader.ReadInt16());
        SetRight(reader.ReadInt16());
        SetTop(reader.ReadInt16());
        SetLeft(reader.ReadInt16());
    }

    /// <summary>
    /// The base part is written first, then the fields in the same order the reader consumes them.
    /// </summary>
    public override void __n4566adbcecd4dc6d93a4fb75(BinaryWriter writer) {
        base.__n4566adbcecd4dc6d93a4fb75(writer);
        writer.Write(GetEndY());
        writer.Write(GetEndX());
        writer.Write(GetStartY());
        writer.Write(GetStartX());
        writer.Write(GetBottom());
        writer.Write(GetRight());
        writer.Write(GetTop());
        writer.Write(GetLeft());
    }

    protected override void AppendDebugText(StringBuilder builder) {
        base.AppendDebugText(builder);
        builder.AppendLine(StringTable.bvwc(-1060895971) + GetEndY().ToString());
        builder.AppendLine(StringTable.bvwc(-1060895890) + GetEndX().ToString());
        builder.AppendLine(StringTable.bvwc(-1060895873) + GetStartY().ToString());
        builder.AppendLine(StringTable.bvwc(-1060895928) + GetStartX().ToString());
        builder.AppendLine(StringTable.bvwc(-1060896023) + GetBottom().ToString());
        builder.AppendLine(StringTable.bvwc(-1060896012) + GetRight().ToString());
        builder.AppendLine(StringTable.bvwc(-1060896058) + GetTop().ToString());
        builder.AppendLine(StringTable.bvwc(-1060896042) + GetLeft().ToString());
    }
}

/// <summary>
/// Stores the inverse of the matrix taken from a model, and maps points through that inverse while
/// keeping the original model attached to each result.
/// </summary>
internal sealed class InvertedMatrixTransform : MatrixTransformBase {
    private readonly System.Numerics.Matrix4x4 _matrix;
    private readonly dio textModel;

    public InvertedMatrixTransform() : this(RgbColor.axqj) {
    }

    public InvertedMatrixTransform(dio model) {
        textModel = model;

        // When the model matrix is singular, Invert fills the out matrix with NaN, and that is
        // what _matrix keeps.
        System.Numerics.Matrix4x4.Invert(MatrixTransformBase.awqs(model), out System.Numerics.Matrix4x4 matrix);
        _matrix = matrix;
    }

    public dio GetSourceTransform() {
        return textModel;
    }

    /// <summary>
    /// Vector3.Transform treats the vector as a position with w equal to 1, so the translation part
    /// of the inverse applies.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public eah TransformPoint(in hnf replacement) {
        return new eah(System.Numerics.Vector3.Transform(replacement.boib(), _matrix), GetSourceTransform());
    }
}

/// <summary>
/// Writes blocks to the underlying stream and counts them against the size passed to the base.
/// Optional 6-byte headers and 2-byte trailers come from fixed buffers, and running offsets track
/// the bytes since the last marked point.
/// </summary>
internal sealed class DeflateStoredBlockStream : Codec {
    private Stream stream;

    internal int writtenCount;
    internal byte[] headerBuffer;
    internal byte[] trailerBuffer;
    internal int blockCounter;
    private int resetByteOffset;
    private int pendingLength;

    public DeflateStoredBlockStream(Stream stream, int totalSize) : base(totalSize) {
        this.stream = stream;

        Initialize();
    }

    public static int DefaultBufferSize = 1024;

    /// <summary>
    /// Remaining room: Mode minus the bytes counted so far. It can be negative when more was
    /// counted than allowed.
    /// </summary>
    public override int GetMaxOutputSize() {
        return Mode - writtenCount;
    }

    /// <summary>
    /// Amounts to the smaller of writtenCount and Mode. For example, 50 counted of 100 gives 50,
    /// and 120 counted gives 100.
    /// </summary>
    public override int GetMinInputSize() {
        if (GetMaxOutputSize() >= 0)
            return writtenCount;
        else
            return Mode;
    }

    public override int __nffa31c7762b4f91d13212084() {
        return resetByteOffset;
    }

    /// <summary>
    /// The count includes the header and trailer: offset 100 with both tags gives 106 + 2 = 108,
    /// capped by the remaining room. A longTag call writes nothing and returns the uncapped count.
    /// </summary>
    public override int ProcessBlock(byte[] items, int offset, bool longTag, bool middleTag, bool endTag) {
        int totalLength = offset + (middleTag ? 6 : 0) + (endTag ? 2 : 0);

        if (!longTag) {
            if (GetMaxOutputSize() < totalLength)
                totalLength = GetMaxOutputSize();

            if (totalLength > 0) {
                if (middleTag) {
                    // Bytes 4 and 5 of the header carry the block counter, high byte first. For
                    // example, 300 gives 1 and 44.
                    headerBuffer[4] = (byte)(blockCounter >> 8);
                    headerBuffer[5] = (byte)blockCounter;

                    stream.Write(headerBuffer, 0, 6);

                    blockCounter++;

                    // The counter wraps from 65536 back to 0, so it always fits the two header
                    // bytes.
                    if (blockCounter > ushort.MaxValue)
                        blockCounter = 0;
                }

                stream.Write(items, 0, offset);
                writtenCount += totalLength;

                if (endTag)
                    stream.Write(trailerBuffer, 0, 2);

                pendingLength += totalLength;
            }
        }

        return totalLength;
    }

    /// <summary>
    /// Like ProcessBlock but without header or trailer. The written count is capped at the
    /// remaining room and never goes below zero.
    /// </summary>
    public override int ProcessChunk(byte[] items, int offset, bool longTag, bool middleTag, int mask) {
        int totalLength = offset;

        if (!longTag) {
            totalLength = offset;

            if (GetMaxOutputSize() < totalLength)
                totalLength = Math.Max(GetMaxOutputSize(), 0);

            if (offset > 0) {
                stream.Write(items, 0, totalLength);
            }

            writtenCount += totalLength;

            // A middle tag marks a new point: the old pending length plus mask is added to
            // resetByteOffset, and pending restarts at the count minus mask. For example, pending
            // 50, mask 10 and count 30 add 60 and leave 20 pending.
            if (middleTag) {
                resetByteOffset += pendingLength + mask;
                pendingLength = totalLength - mask;
            }
            else
                pendingLength += totalLength;
        }

        return totalLength;
    }

    /// <summary>
    /// Writes two fixed bytes and counts them, without touching the pending length.
    /// </summary>
    public override void Reset() {
        stream.WriteByte((byte)ByteConverter.arur(-39, 8));
        stream.WriteByte(217);
        writtenCount += 2;
    }

    /// <summary>
    /// Counts the data's length in both the written and the pending totals, writes the data, and
    /// restarts block numbering at 0.
    /// </summary>
    public override void SetContext(OutlineBrush data) {
        writtenCount += data.__nb8ee0e34f6dd88b148402dcd();
        data.__n0f67396d1fb3c374ce51f60e(stream);
        blockCounter = 0;
        pendingLength += data.__nb8ee0e34f6dd88b148402dcd();
    }

    /// <summary>
    /// Builds the fixed 6-byte header and 2-byte trailer once. Header bytes 4 and 5 are left for
    /// ProcessBlock to fill with the block counter.
    /// </summary>
    private void Initialize() {
        headerBuffer = new byte[6];
        headerBuffer[0] = byte.MaxValue;
        headerBuffer[1] = (byte)ByteConverter.aruq(-111L);
        headerBuffer[2] = 0;
        headerBuffer[3] = 4;

        trailerBuffer = new byte[2];
        trailerBuffer[0] = byte.MaxValue;
        trailerBuffer[1] = (byte)ByteConverter.aruq(-110L);
    }
}

internal sealed partial class EncryptionRecipientFactory : BufferedSourceBase {
    internal readonly dkb metadataProperties;

    internal readonly StreamSource2[] Entries;

    internal readonly StreamSource2 Trailer;

    internal readonly IDictionary<ulong, BinaryRecord> ObjectMap;

    /// <summary>
    /// Reads segmentCount segments in order. At most one segment whose amto equals the constant is
    /// moved out of the list into its own slot, and the reader's mappings become the object map
    /// when the reader is a CmapTable2.
    /// </summary>
    internal static EncryptionRecipientFactory Create(FontSource reader, uint length, ushort segmentCount, StreamValueAccessor reposition) {
        dkb metadataProperties = dkb.amtz(length, segmentCount, reposition);

        int exifIndex = -1;
        const uint exif = 1146308935u;

        StreamSource2[] appSegments = new StreamSource2[segmentCount];

        for (int segment = 0; segment < appSegments.Length; segment++) {
            StreamSource2 appSegment = StreamSource2.amts(reposition);

            // A later match overwrites exifIndex, so with several matches only the last one is
            // separated and the others stay in the list.
            if (appSegment.amto == exif)
                exifIndex = segment;

            appSegments[segment] = appSegment;
        }

        StreamSource2 exifSegment = default;

        // Shifts the later segments down by one and shrinks the array. For example, with four
        // segments and a match at index 1, the array becomes indexes 0, 2 and 3. Without a match,
        // exifSegment stays default.
        if (exifIndex >= 0) {
            exifSegment = appSegments[exifIndex];

            for (int segment = exifIndex + 1; segment < appSegments.Length; segment++) {
                appSegments[segment - 1] = appSegments[segment];
            }

            System.Array.Resize(ref appSegments, appSegments.Length - 1);
        }

        // Readers other than CmapTable2 get a new empty dictionary, so ObjectMap is never null.
        return new EncryptionRecipientFactory(reader, metadataProperties, appSegments, exifSegment,
            reader is CmapTable2 metadataStream ? metadataStream.mappings : new Dictionary<ulong, BinaryRecord>());
    }
}
