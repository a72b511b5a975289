/*
 * Holds the decoded fields of an X.509 certificate and derives further values on demand. The
 * thumbprint, usage, policy, alternative name and CA flag are each computed on first request and
 * cached in a mutable field. Later calls therefore return the first result, even if a different
 * CryptoProvider is passed. Extension lookups go through FindExtension, and an absent extension
 * caches an Empty value rather than null, so the search is not repeated. The static GetOutputSize
 * estimates signature sizes from the key size.
 */
using System;
using System.Diagnostics;
using System.Security.Cryptography;

internal sealed class CertificateInfo2 : IEquatable<CertificateInfo2>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string thumbprint;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private StringList usage;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private StringListPair policy;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private TextValue altName;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool? isCertificateAuthority;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly DistinguishedName issuer;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly DistinguishedName subject;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string serialNumber;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly DateTime notBefore;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly DateTime notAfter;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Oid signatureAlgorithm;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly CertExtension[] extensions;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte[] signature;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte[] rawData;

	internal CertificateInfo2(DistinguishedName issuer, DistinguishedName subject, string serialNumber, DateTime notBefore, DateTime notAfter, Oid signatureAlgorithm, CertExtension[] extensions, byte[] signature, byte[] rawData)
	{
		this.issuer = issuer;
		this.subject = subject;
		this.serialNumber = serialNumber;
		this.notBefore = notBefore;
		this.notAfter = notAfter;
		this.signatureAlgorithm = signatureAlgorithm;
		this.extensions = extensions;
		this.signature = signature;
		this.rawData = rawData;
	}

	public DistinguishedName GetIssuer() => issuer;

	public DistinguishedName GetSubject() => subject;

	public string GetSerialNumber() => serialNumber;

	public DateTime GetNotBefore() => notBefore;

	public DateTime GetNotAfter() => notAfter;

	public Oid GetSignatureAlgorithm() => signatureAlgorithm;

	public CertExtension[] GetExtensions() => extensions;

	public byte[] GetSignature() => signature;

	public byte[] GetRawData() => rawData;

	public string GetThumbprint()
	{
		// The hash of the raw encoded bytes is computed once and reused by GetHashCode.
		if (thumbprint == null)
			thumbprint = HashAlgorithms.ComputeHashHex(GetRawData());
		return thumbprint;
	}

	public StringList GetUsage(CryptoProvider provider)
	{
		if (usage == null)
		{
			int index = FindExtension(StringPool.GetString(-1530269659));
			// A missing extension yields StringList.Empty, a non-null value that keeps the null
			// check above from running the lookup again.
			if (index >= 0)
				usage = (StringList)provider.Decode(GetExtensions()[index].GetRawData(), typeof(StringList));
			else
				usage = StringList.Empty;
		}
		return usage;
	}

	public StringListPair GetPolicy(CryptoProvider provider)
	{
		if (policy == null)
		{
			int index = FindExtension(StringPool.GetString(-1530269643));
			if (index >= 0)
				policy = (StringListPair)provider.Decode(GetExtensions()[index].GetRawData(), typeof(StringListPair));
			else
				policy = StringListPair.Empty;
		}
		return policy;
	}

	public TextValue GetAltName(CryptoProvider provider)
	{
		if (altName == null)
		{
			int index = FindExtension(StringPool.GetString(-1530269603));
			if (index >= 0)
				altName = (TextValue)provider.Decode(GetExtensions()[index].GetRawData(), typeof(TextValue));
			else
				altName = TextValue.Empty;
		}
		return altName;
	}

	public bool IsCertificateAuthority()
	{
		if (!isCertificateAuthority.HasValue)
			isCertificateAuthority = FindExtension(StringPool.GetString(-1530269598)) >= 0;
		return isCertificateAuthority.GetValueOrDefault();
	}

	/// <summary>
	/// Sizes are chosen by the algorithm string, compared against the same values GetKeyAlgorithm
	/// gives for RSA, EC and DSA keys. RSA is bits/8, so 2048 gives 256. EC is ceil(bits/4) rounded
	/// up to even, so 256 gives 64, and 521 gives ceil(130.25)=131, bumped to 132. DSA is 40, plus
	/// bits/128 above 1024, so 2048 gives 56. Any other string gives 512.
	/// </summary>
	public static int GetOutputSize(string algorithm, int keySize)
	{
		if (algorithm == StringPool.GetString(-1530273755))
			return keySize / 8;

		if (algorithm == StringPool.GetString(-1530273668))
		{
			int size = (int)Math.Ceiling(keySize / 4d);
			if (size % 2 == 1)
				size++;
			return size;
		}

		if (algorithm == StringPool.GetString(-1530273726))
			return 40 + (keySize > 1024 ? keySize / 128 : 0);

		return 512;
	}

	public int GetPaddedSize(int keySize)
	{
		// The signature algorithm OID value is compared with the key algorithm strings, so only an
		// OID equal to one of them gets a size other than 512. EC and DSA add 8 more; for example,
		// EC 256 gives 64+8=72.
		int size = GetOutputSize(GetSignatureAlgorithm().Value, keySize);
		string algorithm = GetSignatureAlgorithm().Value;
		if (algorithm == StringPool.GetString(-1530273668) || algorithm == StringPool.GetString(-1530273726))
			size += 8;
		return size;
	}

	private int FindExtension(string objectId)
	{
		// Linear scan that returns the index of the first extension whose ObjectId matches, or -1
		// if none does.
		for (int i = 0; i < GetExtensions().Length; i++)
		{
			if (GetExtensions()[i].ObjectId == objectId)
				return i;
		}
		return -1;
	}

	/// <summary>Determines wheter the specified object is equal to the current object.</summary>
	/// <param name="other">The other certificate.</param>
	/// <returns>true if the specified object is equal to the current object; otherwise, false.</returns>
	public bool Equals(CertificateInfo2 other) => other != null && GetSubject().Equals(other.GetSubject()) && GetSerialNumber() == other.GetSerialNumber();

	/// <summary>Determines wheter the specified object is equal to the current object.</summary>
	/// <param name="obj">The other object.</param>
	/// <returns>true if the specified object is equal to the current object; otherwise, false.</returns>
	public override bool Equals(object obj) => obj is CertificateInfo2 other && Equals(other);

	/// <summary>Returns the hash code for this instance.</summary>
	/// <returns>A hash code for the current object.</returns>
	public override int GetHashCode() => GetThumbprint().GetHashCode();

	/// <summary>Returns a string that represents the current object.</summary>
	/// <returns>A string that represents the current object.</returns>
	public override string ToString() => string.Format((IFormatProvider)null, StringPool.GetString(-1530269563), GetIssuer(), GetSubject(), GetSerialNumber());
}
