/*
 * Wraps a certificate held as a string, a DER byte array, an X509Certificate2 or a native handle,
 * and reaches all of its properties through a native handle that is created lazily. The
 * constructors only store the raw value. The handle is built on the first GetNativeHandle call and
 * is then reused by the subject, issuer, usage, serial, thumbprint, equality and export methods.
 * The static factories parse text, either by decoding a base64 body between a resource-string
 * header and footer or by loading it through X509Certificate2, and they create new certificates
 * through DigestChain.
 */
using System;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;

internal sealed class Certificate : IEquatable<Certificate>,
	CredentialBase
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly object rawValue;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private CertificateHandle nativeHandle;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private int cachedHashCode;
	/// <summary>
	/// The text is stored unparsed; ParseCertificate is the path that actually decodes certificate
	/// text.
	/// </summary>
	public Certificate(string text) : this((object)text, ResourceStrings.GetString(-1864909381))
	{
	}

	internal Certificate(byte[] data) : this((object)data, ResourceStrings.GetString(-1864909396))
	{
	}

	/// <summary>
	/// Anything that is not an X509Certificate2, including null (which `is` rejects), throws
	/// ArgumentException before anything is stored.
	/// </summary>
	public Certificate(object certificate) : this(EnsureX509Certificate(certificate), ResourceStrings.GetString(-1865252223))
	{
	}

	private Certificate(object value, string paramName)
	{
		// Throws ArgumentNullException, named by paramName, when value is null.
		rawValue = value ?? throw new ArgumentNullException(paramName);
	}

	internal Certificate(CertificateHandle handle)
	{
		nativeHandle = handle;
		// The raw value is the handle's byte array, which is the same data GetRawData clones.
		rawValue = handle.btpn();
	}

	internal object GetRawValue()
	{
		return rawValue;
	}

	public static Certificate ParseCertificate(string text)
	{
		ArgumentValidator.NotNull(text, ResourceStrings.GetString(-1864744480));
		if(TryExtractBase64(text, ResourceStrings.GetString(-1864744490), ResourceStrings.GetString(-1864744908), out byte[] data))
		{
			return new Certificate(data);
		}

		// Any other text is handed to X509Certificate2 as ASCII bytes and re-exported in DER
		// (Cert) form, so this path also stores a byte array.
		var x509 = new X509Certificate2(System.Text.Encoding.ASCII.GetBytes(text));
		var result = new Certificate(x509.Export(X509ContentType.Cert));
		x509.Dispose();
		return result;
	}

	private static bool TryExtractBase64(string text, string header, string footer, out byte[] data)
	{
		if(text.StartsWith(header, StringComparison.Ordinal) && text.EndsWith(footer, StringComparison.Ordinal))
		{
			// The decoded body is whatever lies between the header and footer. With a 5-character
			// header, a 3-character footer and 20 characters of text, Substring(5, 12) is decoded.
			// Convert.FromBase64String skips whitespace such as line breaks and throws
			// FormatException on other invalid characters.
			data = System.Convert.FromBase64String(
				text.Substring(header.Length, text.Length - (header.Length + footer.Length)));
			return true;
		}

		data = null;
		return false;
	}

	public static Certificate CreateWithOptions(
		string name, object key, ClientBase issuer, DateTimeOffset notBefore, DateTimeOffset notAfter, byte[] serialNumber,
		System.Security.Cryptography.X509Certificates.X509ExtensionCollection extensions, HashAlgorithm2 hashAlgorithm, CertificateOptions options)
	{
		ArgumentValidator.NotNull(name, ResourceStrings.GetString(-1864744940));
		ArgumentValidator.NotNull(key, ResourceStrings.GetString(-1864744958));
		ArgumentValidator.NotNull(issuer, ResourceStrings.GetString(-1864744837));
		// A string key wrapped in the key header and footer is replaced by its decoded bytes; any
		// other key, including unwrapped text, passes through unchanged.
		if(key is string keyText && TryExtractBase64(keyText, ResourceStrings.GetString(-1864744850),
				ResourceStrings.GetString(-1864744883), out byte[] keyData))
		{
			key = keyData;
		}

		// The hash algorithm is passed by its ToString name.
		return new Certificate(
			DigestChain.Instance.__n1b5312d65ef1b8902b73972c(name, key, issuer, notBefore, notAfter, serialNumber, extensions, hashAlgorithm.ToString(), options));
	}

	private static object EnsureX509Certificate(object certificate)
	{
		if(!(certificate is X509Certificate2))
		{
			throw new ArgumentException(
				ResourceStrings.GetString(-1864909410), ResourceStrings.GetString(-1864744786));
		}

		return certificate;
	}

	internal CertificateHandle GetNativeHandle()
	{
		// Creates the handle from this certificate on first use and caches it, so every later
		// property call shares one handle.
		return nativeHandle ?? (nativeHandle = DigestChain.Instance.__n0f1cee081b5196135e54d453(this));
	}

	public string GetSubject()
	{
		return GetNativeHandle().btpf().axru();
	}

	public string GetIssuer()
	{
		return GetNativeHandle().btpf().axrv(ResourceStrings.GetString(-1864909800));
	}

	internal int GetHashCodeValue()
	{
		// A computed value of zero cannot be told apart from the not-yet-computed state, so such a
		// certificate recomputes on every call.
		return cachedHashCode == 0 ? cachedHashCode = DigestChain.Instance.__ne2ffb45f85a6faea682d88d8(this) : cachedHashCode;
	}

	internal string[] GetEnhancedKeyUsages()
	{
		return GetNativeHandle().btpp(DigestChain.Instance).cefw();
	}

	internal string[] GetPolicyOids()
	{
		return GetNativeHandle().btpq(DigestChain.Instance).cipc();
	}

	internal string[] GetCriteriaOids()
	{
		return GetNativeHandle().btpq(DigestChain.Instance).cipd();
	}

	internal string GetSerial()
	{
		return GetNativeHandle().btpr(DigestChain.Instance).bndn();
	}

	internal bool HasPrivateKey()
	{
		return GetNativeHandle().btps();
	}

	internal string GetThumbprintHex()
	{
		return HashCatalog.ComputeHashHex(GetNativeHandle().btpm());
	}

	public byte[] GetRawData()
	{
		// Returns a copy, so callers cannot alter the handle's bytes.
		return (byte[])GetNativeHandle().btpn().Clone();
	}

	public bool Equals(Certificate other)
	{
		// Equality is decided by the native handles, and GetHashCode uses the same handle, which
		// keeps the two consistent.
		return other != null && GetNativeHandle().Equals(other.GetNativeHandle());
	}

	public override bool Equals(object obj)
	{
		return obj is Certificate other && Equals(other);
	}

	public override int GetHashCode()
	{
		return GetNativeHandle().GetHashCode();
	}

	public override string ToString()
	{
		return GetNativeHandle().ToString();
	}

	internal byte[] ExportBytes(HashAlgorithm2 hashAlgorithm, bool includeChain)
	{
		return DigestChain.Instance.__ncf685b0cc08a016734d3afef(GetNativeHandle(), hashAlgorithm.ToString(), includeChain);
	}

	/// <summary>
	/// The explicit CredentialBase members return the raw value and otherwise fixed answers: null,
	/// DefaultKeySet, false for four flags and true for the last.
	/// </summary>
	object CredentialBase.__nb21f7d8a568aa40ca8c11689()
	{
		return GetRawValue();
	}

	object CredentialBase.__n9706a9734d10ea977aca04b4()
	{
		return null;
	}

	X509KeyStorageFlags CredentialBase.__n018b5af526076665fb8913ce()
	{
		return X509KeyStorageFlags.DefaultKeySet;
	}

	bool CredentialBase.__n8e6ca1f1687f575c569452a1()
	{
		return false;
	}

	bool CredentialBase.__n6603d1eaaccbf68f85751639()
	{
		return false;
	}

	bool CredentialBase.__ndee332024e98609c15a5f581()
	{
		return false;
	}

	bool CredentialBase.__n53133668022bc0c839fd1c52()
	{
		return false;
	}

	bool CredentialBase.__n48bb8cc54dec208a587d0f63()
	{
		return true;
	}
}
