/*
 * Holds the raw bytes of a signature and parses them lazily through DigestChain.Instance into
 * signedData, which all signer-level queries reuse. The certificates, the nested signature and the
 * parsed structure are each computed on first request and then cached. IsDetached is virtual; when
 * it returns true, several queries answer without parsing, and GetContent deserializes the raw
 * bytes instead.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Security.Cryptography;

internal partial class SignedDocument
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte[] data;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private FontData signedData;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Certificate certificate;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private CertificateChain signer;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private CachedResult<DigestCalculator> digestCache;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private CachedResult<BinaryBlob> nestedSignatureCache;

	public DigestCalculator Attributes { get; }

	/// <summary>
	/// The cache can hold a computed null, so HasValue rather than a null check decides whether the
	/// lookup already ran.
	/// </summary>
	public SignedDocument NestedSignature
	{
		get
		{
			if (!nestedSignatureCache.HasValue())
			{
				if (IsDetached())
				{
					nestedSignatureCache = (BinaryBlob)null;
				}
				else
				{
					// Single throws unless the parsed data has exactly one signer entry.
					byte[] array = GetSignedData().GetMarks().Single().FindCertificateBytes(ResourceStrings.GetString(-1865305674), false);
					nestedSignatureCache = ((array == null) ? null : new BinaryBlob(array));
				}
			}
			return (BinaryBlob)nestedSignatureCache;
		}
	}

	internal SignedDocument(byte[] data)
	{
		this.data = data;
	}

	internal virtual bool IsDetached()
	{
		return false;
	}

	private protected FontData GetSignedData()
	{
		return signedData ?? (signedData = DigestChain.Instance.Parse(data, true, false));
	}

	/// <summary>
	/// Classifies by the content-type string. One value means RFC3161. Another means PKCS7_SHA1
	/// when the encapsulated content is non-empty, else CAdES when either of two attributes is
	/// present, else PKCS7. Any other value gives Unknown.
	/// </summary>
	internal virtual SignatureSubFilter DetectFormat()
	{
		FontData obj = GetSignedData();
		var content = obj.GetFont();
		string value = content.GetContentType().Value;
		if (!(value == ResourceStrings.GetString(-1865305120)))
		{
			if (value == ResourceStrings.GetString(-1865305205))
			{
				if (content.GetContent().Length != 0)
				{
					return SignatureSubFilter.PKCS7_SHA1;
				}
				SignatureInfo signature = obj.GetMarks().Single();
				if (signature.FindCertificateBytes(ResourceStrings.GetString(-1865305364), true) != null || signature.FindCertificateBytes(ResourceStrings.GetString(-1865305822), true) != null)
				{
					return SignatureSubFilter.CAdES;
				}
				return SignatureSubFilter.PKCS7;
			}
			return SignatureSubFilter.Unknown;
		}
		return SignatureSubFilter.RFC3161;
	}

	/// <summary>
	/// Turns any parse or lookup exception into Unknown, which also keeps ToString from throwing.
	/// </summary>
	internal SignatureSubFilter GetFormat()
	{
		try
		{
			return DetectFormat();
		}
		catch
		{
			return SignatureSubFilter.Unknown;
		}
	}

	public Certificate GetCertificate()
	{
		// Both getters share one lazy load keyed on signer; ReadCertificates fills certificate
		// through its out parameter in the same call.
		if (signer == null)
		{
			signer = ReadCertificates(out certificate);
		}
		return certificate;
	}

	public CertificateChain GetSigner()
	{
		if (signer == null)
		{
			signer = ReadCertificates(out certificate);
		}
		return signer;
	}

	public HashAlgorithm2 GetHashAlgorithm()
	{
		if (IsDetached())
		{
			return HashAlgorithm2.Unknown;
		}
		return DigestChain.FromName(GetSignedData().GetMarks().Single().GetDigestOid().Value);
	}

	public CertificateOptions DigestAlgorithm
	{
		// One signature OID selects the alternate options and six others the default; any other
		// OID gives null, and detached documents get the default.
		get
		{
			if (IsDetached())
			{
				return CertificateOptions.CreateDefault();
			}
			string value = GetSignedData().GetMarks().Single().GetSignatureOid().Value;
			if (value == ResourceStrings.GetString(-1865307261))
			{
				return CertificateOptions.CreateAlternate();
			}
			if (value == ResourceStrings.GetString(-1865305232) || value == ResourceStrings.GetString(-1865307418) || value == ResourceStrings.GetString(-1865304512) || value == ResourceStrings.GetString(-1865307848) || value == ResourceStrings.GetString(-1865307896) || value == ResourceStrings.GetString(-1865307816))
			{
				return CertificateOptions.CreateDefault();
			}
			return null;
		}
	}

	/// <summary>
	/// The signature is cloned so that callers cannot change the parsed data.
	/// </summary>
	public byte[] GetContent()
	{
		return (byte[])(IsDetached() ? DigestChain.Instance.Deserialize(data, typeof(byte[])) : GetSignedData().GetMarks().Single().GetSignature().Clone());
	}

	internal byte[] GetEncapsulatedContent()
	{
		return GetSignedData().GetFont().GetContent();
	}

	/// <summary>
	/// Returns the internal array itself, not a copy.
	/// </summary>
	internal byte[] GetRawData()
	{
		return data;
	}

	internal string GetBase64()
	{
		return HashCatalog.ComputeHashHex(data);
	}

	/// <summary>
	/// Re-encodes the content, falls back to the raw bytes on any exception, and returns a fresh
	/// clone in every case.
	/// </summary>
	public byte[] GetDataCopy()
	{
		byte[] array;
		if (IsDetached())
		{
			try
			{
				array = DigestChain.Instance.Serialize(GetContent(), true);
			}
			catch
			{
				array = data;
			}
		}
		else
		{
			try
			{
				array = GetSignedData().GetData();
			}
			catch
			{
				array = data;
			}
		}
		return (byte[])array.Clone();
	}

	public override string ToString()
	{
		return GetFormat().ToString();
	}
}
