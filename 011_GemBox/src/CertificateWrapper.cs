/// <summary>
/// Wraps a certificate given as an X509Certificate2, as raw bytes or as text, and answers the
/// Certificate interface through a CertificateData handle. The handle is built through
/// CmsEngine.boba on first use and cached, and subject, issuer, names, usages, serial number,
/// export, equality and hashing all read from it. FromText decodes armored text itself and
/// otherwise parses through X509Certificate2 and keeps only the exported certificate bytes. The
/// interface members describe a certificate with no key material: no private key, nothing persisted
/// or bound, exportable, and signing or verifying throws NotSupportedException.
/// </summary>
internal sealed class CertificateWrapper : System.IEquatable<CertificateWrapper>, Certificate
{
	/// <summary>
	/// Stores the string object itself without decoding it; only the null check runs here.
	/// </summary>
	public CertificateWrapper(string base64)
		: this((object)base64, StringTable.bvwc(-1061141197))
	{
	}

	internal CertificateWrapper(byte[] rawData)
		: this((object)rawData, StringTable.bvwc(-1061141246))
	{
	}

	/// <summary>
	/// EnsureNativeCertificate runs before the null check, so a null argument fails the type test
	/// and raises ArgumentException instead of ArgumentNullException.
	/// </summary>
	public CertificateWrapper(object nativeCertificate)
		: this(EnsureNativeCertificate(nativeCertificate), StringTable.bvwc(-1060715232))
	{
	}

	/// <summary>
	/// Shared by the three forwarding constructors; paramName lets the exception name the caller's
	/// own argument.
	/// </summary>
	private CertificateWrapper(object nativeCertificate, string paramName)
	{
		this.nativeCertificate = nativeCertificate ?? throw new System.ArgumentNullException(paramName);
	}

	/// <summary>
	/// Starts with the handle already present, so GetHandle never builds one for this instance; the
	/// stored native object is whatever GetSignature returns.
	/// </summary>
	internal CertificateWrapper(CertificateData nativeX509Helper)
	{
		this.nativeX509Helper = nativeX509Helper;
		this.nativeCertificate = nativeX509Helper.GetSignature();
	}

	internal object GetTarget()
	{
		return this.nativeCertificate;
	}

	public static CertificateWrapper FromText(string base64String)
	{
		Guard2.NotNull(base64String, StringTable.bvwc(-1061141232));
		// Text with the exact ordinal prefix and suffix is base64-decoded directly; any other text
		// is handed to X509Certificate2 as ASCII bytes.
		if (TryStripArmor(base64String, StringTable.bvwc(-1061141142), StringTable.bvwc(-1061141180), out byte[] rawData))
		{
			return new CertificateWrapper(rawData);
		}
		var cer = new System.Security.Cryptography.X509Certificates.X509Certificate2(System.Text.Encoding.ASCII.GetBytes(base64String));
		// Exporting as X509ContentType.Cert keeps the certificate alone, so the wrapper holds
		// plain certificate bytes whatever format was parsed.
		var certificate = new CertificateWrapper(cer.Export(System.Security.Cryptography.X509Certificates.X509ContentType.Cert));
		cer.Dispose();
		return certificate;
	}

	private static bool TryStripArmor(string text, string prefix, string suffix, out byte[] rawData)
	{
		if (text.StartsWith(prefix, System.StringComparison.Ordinal)
			&& text.EndsWith(suffix, System.StringComparison.Ordinal))
		{
			// Decodes only the text between the markers: with a 5-character prefix, a 3-character
			// suffix and 20 characters of text, Substring(5, 12). Convert.FromBase64String skips
			// white space and throws FormatException on other invalid input.
			rawData = System.Convert.FromBase64String(text.Substring(prefix.Length, text.Length - (prefix.Length + suffix.Length)));
			return true;
		}
		rawData = null;
		return false;
	}

	public static CertificateWrapper Create(
		string commonName,
		object publicKey,
		CertificateKey authority,
		System.DateTimeOffset validFrom,
		System.DateTimeOffset validTo,
		byte[] serialNumber,
		System.Security.Cryptography.X509Certificates.X509ExtensionCollection extensions,
		DigestAlgorithm signatureAlgorithm,
		CryptoContext keyUsageFlag)
	{
		Guard2.NotNull(commonName, StringTable.bvwc(-1061140828));
		Guard2.NotNull(publicKey, StringTable.bvwc(-1061140810));
		Guard2.NotNull(authority, StringTable.bvwc(-1061140835));

		// Only an armored string key is replaced by its decoded bytes; other strings and
		// non-string keys pass through unchanged.
		if (publicKey is string && TryStripArmor((string)publicKey, StringTable.bvwc(-1061140846), StringTable.bvwc(-1061140749), out byte[] rawData))
		{
			publicKey = rawData;
		}

		// The signature algorithm travels as its enum name string.
		return new CertificateWrapper(CmsEngine.boba.__n5dca1fc398f2fe882ec940a1(commonName, publicKey, authority, validFrom, validTo, serialNumber, extensions, signatureAlgorithm.ToString(), keyUsageFlag));
	}

	private static object EnsureNativeCertificate(object ncert)
	{
		if (!(ncert is System.Security.Cryptography.X509Certificates.X509Certificate2))
		{
			throw new System.ArgumentException(StringTable.bvwc(-1061140782), StringTable.bvwc(-1061140907));
		}
		return ncert;
	}

	internal CertificateData GetHandle()
	{
		// Built once and reused by every query below.
		if (this.nativeX509Helper == null)
		{
			this.nativeX509Helper = CmsEngine.boba.__n517def7e8549fe22ffd0ee47(this);
		}
		return this.nativeX509Helper;
	}

	public string GetSubject()
	{
		return this.GetHandle().GetIssuer().adiq();
	}

	public string GetIssuer()
	{
		return this.GetHandle().GetIssuer().adir(StringTable.bvwc(-1061140568));
	}

	internal int GetKeyId()
	{
		// Zero doubles as "not yet computed", so a key id that comes out as 0 is recomputed on
		// every call.
		if (this.certHashCode == 0)
		{
			this.certHashCode = CmsEngine.boba.__ne6633109e5e0dee03f6ccb1e(this);
		}
		return this.certHashCode;
	}

	internal string[] GetNames()
	{
		return this.GetHandle().GetKeyUsage(CmsEngine.boba).wzx();
	}

	internal string[] GetUsages()
	{
		return this.GetHandle().GetPolicy(CmsEngine.boba).suz();
	}

	internal string[] GetPolicyIdentifiers()
	{
		return this.GetHandle().GetPolicy(CmsEngine.boba).sva();
	}

	internal string GetSerialNumber()
	{
		return this.GetHandle().GetConstraints(CmsEngine.boba).aaoa();
	}

	internal bool HasPrivateKey()
	{
		return this.GetHandle().IsCertificateAuthority();
	}

	internal string GetPublicKeyText()
	{
		return DigestAlgorithm2.oej(this.GetHandle().GetRawData());
	}

	public byte[] GetRawData()
	{
		// Returns a copy, so callers cannot change the bytes held by the handle.
		return (byte[])this.GetHandle().GetSignature().Clone();
	}

	public bool Equals(CertificateWrapper other)
	{
		// Equality and GetHashCode both come from the handle, which keeps them consistent;
		// comparing builds the handle on both sides.
		return other != null && this.GetHandle().Equals(other.GetHandle());
	}

	public override bool Equals(object obj)
	{
		return obj is CertificateWrapper other && this.Equals(other);
	}

	public override int GetHashCode()
	{
		return this.GetHandle().GetHashCode();
	}

	public override string ToString()
	{
		return this.GetHandle().ToString();
	}

	internal byte[] Export(DigestAlgorithm signatureAlgorithm, bool isRfc3280)
	{
		return CmsEngine.boba.__n427428281fbd7cc0fdf90367(this.GetHandle(), signatureAlgorithm.ToString(), isRfc3280);
	}

	object Certificate.GetNativeObject()
	{
		return this.GetTarget();
	}

	/// <summary>
	/// Always null: this wrapper carries no private key.
	/// </summary>
	object Certificate.GetPrivateKey()
	{
		return null;
	}

	System.Security.Cryptography.X509Certificates.X509KeyStorageFlags Certificate.GetStorageFlags()
	{
		return System.Security.Cryptography.X509Certificates.X509KeyStorageFlags.DefaultKeySet;
	}

	bool Certificate.IsHardwareBacked()
	{
		return false;
	}

	bool Certificate.IsMachineBound()
	{
		return false;
	}

	bool Certificate.IsUserBound()
	{
		return false;
	}

	bool Certificate.IsPersisted()
	{
		return false;
	}

	bool Certificate.IsExportable()
	{
		return true;
	}

	byte[] Certificate.SignHash(byte[] rgbHash, string strHashAlgorithm, object keyType)
	{
		throw new System.NotSupportedException();
	}

	bool Certificate.VerifyHash(byte[] hash, byte[] signature, string hashAlgorithmName, object keyType)
	{
		throw new System.NotSupportedException();
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly object nativeCertificate;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private CertificateData nativeX509Helper;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private int certHashCode;
}
