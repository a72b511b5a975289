/*
 * Holds the parsed fields of one certificate, which are fixed once built, and derives further
 * views of it on demand. Signature text, key usage, policy, constraints and the authority flag are
 * each computed on first request and cached in a mutable field, so later calls return the same
 * object. Extension-based views find their extension by comparing Id strings with string-table
 * entries and decode its value through the CryptoHelpers passed in. Equality compares subject and
 * serial, while the hash code comes from the hex signature text.
 */
using System;
using System.Diagnostics;
using System.Security.Cryptography;

internal sealed class CertificateData : IEquatable<CertificateData>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	string signatureText;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	KeyUsageInfo keyUsage;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	PolicyInfo policy;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	ConstraintInfo constraints;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	bool? isCertificateAuthority;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly CertificateName issuer;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly CertificateName subject;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly string serial;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly DateTime notBefore;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly DateTime notAfter;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly Oid algorithm;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly Extension[] extensions;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly byte[] rawData;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly byte[] signature;

	internal CertificateData(CertificateName issuer, CertificateName subject, string serial, DateTime notBefore, DateTime notAfter, Oid algorithm, Extension[] extensions, byte[] rawData, byte[] signature)
	{
		this.issuer = issuer;
		this.subject = subject;
		this.serial = serial;
		this.notBefore = notBefore;
		this.notAfter = notAfter;
		this.algorithm = algorithm;
		this.extensions = extensions;
		this.rawData = rawData;
		this.signature = signature;
	}

	public CertificateName GetIssuer()
	{
		return issuer;
	}

	public CertificateName GetSubject()
	{
		return subject;
	}

	public string GetSerial()
	{
		return serial;
	}

	public DateTime GetNotBefore()
	{
		return notBefore;
	}

	public DateTime GetNotAfter()
	{
		return notAfter;
	}

	public Oid GetAlgorithm()
	{
		return algorithm;
	}

	public Extension[] GetExtensions()
	{
		return extensions;
	}

	public byte[] GetRawData()
	{
		return rawData;
	}

	public byte[] GetSignature()
	{
		return signature;
	}

	/// <summary>
	/// Converts the signature bytes to hex through DigestAlgorithm2.ToHex on the first call and
	/// keeps the string for later calls, including those from GetHashCode.
	/// </summary>
	public string GetSignatureText()
	{
		if (signatureText == null)
			signatureText = DigestAlgorithm2.ToHex(GetSignature());

		return signatureText;
	}

	public KeyUsageInfo GetKeyUsage(CryptoHelpers helpers)
	{
		// When no extension matches, the shared KeyUsageInfo.Empty is cached, so the search does
		// not repeat on later calls; GetPolicy and GetConstraints follow the same pattern.
		if (keyUsage == null)
		{
			int index = FindExtension(StringTable.GetString(-1060773596));
			if (index >= 0)
				keyUsage = (KeyUsageInfo)helpers.Decode(GetExtensions()[index].GetValue(), typeof(KeyUsageInfo));
			else
				keyUsage = KeyUsageInfo.Empty;
		}

		return keyUsage;
	}

	public PolicyInfo GetPolicy(CryptoHelpers helpers)
	{
		if (policy == null)
		{
			int index = FindExtension(StringTable.GetString(-1060773580));
			if (index >= 0)
				policy = (PolicyInfo)helpers.Decode(GetExtensions()[index].GetValue(), typeof(PolicyInfo));
			else
				policy = PolicyInfo.Empty;
		}

		return policy;
	}

	public ConstraintInfo GetConstraints(CryptoHelpers helpers)
	{
		if (constraints == null)
		{
			int index = FindExtension(StringTable.GetString(-1060773604));
			if (index >= 0)
				constraints = (ConstraintInfo)helpers.Decode(GetExtensions()[index].GetValue(), typeof(ConstraintInfo));
			else
				constraints = ConstraintInfo.Empty;
		}

		return constraints;
	}

	public bool IsCertificateAuthority()
	{
		// True whenever an extension with the matching Id is present; the extension's value is
		// neither decoded nor inspected.
		if (!isCertificateAuthority.HasValue)
			isCertificateAuthority = FindExtension(StringTable.GetString(-1060773535)) >= 0;

		return isCertificateAuthority.GetValueOrDefault();
	}

	/// <summary>
	/// Returns a byte count chosen by algorithm id. With keySize 2048, the first id gives 2048/8 =
	/// 256, the second gives Ceiling(2048/4) = 512 (already even), and the third gives 40 +
	/// 2048/128 = 56; any other id gives 512.
	/// </summary>
	public static int ComputeBlockBytes(string algorithm, int keySize)
	{
		if (algorithm == StringTable.GetString(-1060891403))
			return keySize / 8;

		if (algorithm == StringTable.GetString(-1060891636))
		{
			// Rounded up to an even count: keySize 1025 gives Ceiling(256.25) = 257, which becomes
			// 258.
			int size = (int)Math.Ceiling(keySize / 4d);
			if (size % 2 == 1)
				size++;

			return size;
		}

		// Key sizes up to 1024 add nothing, so 1024 gives 40.
		if (algorithm == StringTable.GetString(-1060891438))
			return 40 + (keySize > 1024 ? keySize / 128 : 0);

		return 512;
	}

	public int GetPaddedSize(int keySize)
	{
		// Uses the certificate's own algorithm OID value; for the second and third ids the result
		// is the block size plus 8, e.g. 512 + 8 = 520 for a 2048-bit key with the second id.
		int size = ComputeBlockBytes(GetAlgorithm().Value, keySize);

		string value = GetAlgorithm().Value;
		if (value == StringTable.GetString(-1060891636) || value == StringTable.GetString(-1060891438))
			size += 8;

		return size;
	}

	int FindExtension(string id)
	{
		// Scans in order and returns the index of the first extension whose Id equals the given
		// string, or -1 when none does.
		for (int i = 0; i < GetExtensions().Length; i++)
		{
			if (GetExtensions()[i].Id == id)
				return i;
		}

		return -1;
	}

	public bool Equals(CertificateData other)
	{
		// Two instances are equal when their subjects are equal and their serial strings match;
		// issuer, dates and signature are not compared.
		return other != null && GetSubject().Equals(other.GetSubject()) && GetSerial() == other.GetSerial();
	}

	public override bool Equals(object obj)
	{
		CertificateData other = obj as CertificateData;
		return other != null && Equals(other);
	}

	public override int GetHashCode()
	{
		return GetSignatureText().GetHashCode();
	}

	public override string ToString()
	{
		return string.Format((IFormatProvider)null, StringTable.GetString(-1060773564), GetIssuer(), GetSubject(), GetSerial());
	}
}
