/*
 * Verifies a signature whose certificates come from a PDF string or an array of strings, and
 * builds that same kind of value from a set of certificates. BuildChain feeds the decoded
 * certificates into an ItemCollections and takes the first primary item as the signer.
 * VerifySignature gets the signature value, key bytes and certificate from base-class helpers and
 * tries the digests in HashAlgorithms in turn.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

internal sealed class SignatureVerifier2 : BaseObject
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PdfValue certificates;

	internal SignatureVerifier2(byte[] data, PdfValue certificatesObject)
		: base(data)
	{
		certificates = certificatesObject;
	}

	/// <summary>
	/// Order in which VerifySignature tries digests; the first one that verifies ends the search.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly DigestAlgorithm[] HashAlgorithms = new DigestAlgorithm[5]
	{
		DigestAlgorithm.SHA1,
		DigestAlgorithm.SHA256,
		DigestAlgorithm.SHA384,
		DigestAlgorithm.SHA512,
		DigestAlgorithm.RIPEMD160
	};

	internal override bool AllowsHashOnly()
	{
		return true;
	}

	internal override SignatureSubFilter PaddingMode()
	{
		return SignatureSubFilter.PKCS1;
	}

	private protected override ItemCollections BuildChain(out CertificateWrapper signingCertificate)
	{
		ItemCollections collections = new ItemCollections(EnumerateCertificates(certificates), null, null);
		// With no primary items the signer is null and the collections are still returned.
		signingCertificate = ((collections.GetPrimaryItems().Count > 0) ? collections.GetPrimaryItems()[0] : null);
		return collections;
	}

	internal bool VerifySignature(Stream documentStream)
	{
		byte[] array = StreamHelper.ruu(documentStream);
		byte[] array2 = bwke();
		// An empty signature value, or one whose first byte is not 4, fails before the key is
		// read.
		if (array2.Length < 1 || array2[0] != 4)
		{
			return false;
		}
		byte[] publicKeyBytes;
		// Any exception while reading the key bytes counts as a failed verification rather than
		// propagating.
		try
		{
			publicKeyBytes = bwkb();
		}
		catch
		{
			return false;
		}
		CertificateWrapper certificate = bwjw();
		CryptoHelpers signatureProvider = CmsEngine.boba;
		DigestAlgorithm[] array3 = HashAlgorithms;
		// Returns false only after all five digests have been tried and none verified.
		foreach (DigestAlgorithm hashAlgorithm in array3)
		{
			if (signatureProvider.__n0c3b5fd59c2d5a2558068363(array, publicKeyBytes, certificate, hashAlgorithm.ToString(), CryptoContext.azku()))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Adds the byte count of the key, the bytes needed to write that count, and 2. For 2048 bits:
	/// 256 bytes, hex "100" needs 2 bytes, giving 260; for 1024 bits: 128, "80" needs 1, giving
	/// 131.
	/// </summary>
	internal static int GetEncodedLength(int keySize)
	{
		int num = (keySize + 7) / 8;
		int num2 = (Convert.ToString(num, 16).Length + 1) / 2;
		return 2 + num2 + num;
	}

	internal static PdfValue BuildIdentifierSet(CertificateWrapper singingCertificate, IEnumerable<CertificateWrapper> certificates)
	{
		HashSet<CertificateWrapper> hashSet = new HashSet<CertificateWrapper>();
		if (singingCertificate != null)
		{
			hashSet.Add(singingCertificate);
		}
		if (certificates != null)
		{
			foreach (CertificateWrapper certificate in certificates)
			{
				hashSet.Add(certificate);
			}
		}
		// Duplicates, judged by CertificateWrapper equality, collapse first; exactly one
		// certificate yields a bare hex string, and any other count, zero included, yields an
		// array.
		if (hashSet.Count == 1)
		{
			return PdfString.brfa(StringEncoding.Hexadecimal, hashSet.First().GetRawData());
		}
		PdfArray array = PdfArray.bbxq(hashSet.Count);
		foreach (CertificateWrapper item in hashSet)
		{
			array.Add(PdfString.brfa(StringEncoding.Hexadecimal, item.GetRawData()));
		}
		return array;
	}

	/// <summary>
	/// Runs lazily, only when enumerated; array elements that are not strings are skipped, and any
	/// value that is neither an array nor a string yields nothing.
	/// </summary>
	private static IEnumerable<CertificateWrapper> EnumerateCertificates(PdfValue certificatesObject)
	{
		switch (certificatesObject.__nf4a2788f9aeacdc340dc7741())
		{
			case ValueKind.Array:
				PdfArray array = (PdfArray)certificatesObject;
				for (int i = 0; i < array.Count; i++)
				{
					PdfString item = array[i].atsj() as PdfString;
					if (item != null)
					{
						ByteSegment itemBytes = item.__n93dc68627e8dd21cc28aca15();
						yield return new CertificateWrapper(itemBytes.bekd());
					}
				}
				break;
			case ValueKind.String:
				ByteSegment bytes = ((PdfString)certificatesObject).__n93dc68627e8dd21cc28aca15();
				yield return new CertificateWrapper(bytes.bekd());
				break;
		}
	}
}
