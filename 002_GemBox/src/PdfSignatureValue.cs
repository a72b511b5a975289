/*
 * Signature content holding raw signature bytes plus a PDF object with DER certificates, reported
 * as a PKCS1 timestamp. Validation decodes the certificates from a single string or an array of
 * strings and treats the first one as the signer. VerifySignature checks the whole stream against
 * the signature value with each listed hash algorithm in turn. Static helpers encode certificates
 * back into PDF objects and compute an encoded length from a bit length.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

using GemBox.Pdf;
using GemBox.Pdf.Forms;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Security;

internal sealed class PdfSignatureValue: PdfSignatureContent
{
	/// <summary>
	/// Order matters: VerifySignature stops at the first algorithm that verifies, trying SHA1 first
	/// and RIPEMD160 last.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfHashAlgorithm[] hashAlgorithms =
	[
		PdfHashAlgorithm.SHA1,
		PdfHashAlgorithm.SHA256,
		PdfHashAlgorithm.SHA384,
		PdfHashAlgorithm.SHA512,
		PdfHashAlgorithm.RIPEMD160
	];
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PdfBasicObject certificates;

	internal PdfSignatureValue(byte[] value, PdfBasicObject certificates): base(value)
	{
		this.certificates = certificates;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal override bool IsTimestamp()
	{
		return true;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal override PdfSignatureFormat GetFormat()
	{
		return PdfSignatureFormat.PKCS1;
	}

	private protected override PdfSignatureValidationInfo ValidateSignature(out PdfCertificate certificate)
	{
		PdfSignatureValidationInfo info = new PdfSignatureValidationInfo(GetCertificates(this.certificates), null, null);
		// The certificate is null when the object is neither a string nor an array, or when an
		// array holds no strings.
		certificate = ((info.Certificates.Count > 0) ? info.Certificates[0] : null);
		return info;
	}

	internal bool VerifySignature(Stream stream)
	{
		byte[] data = StreamExtensions3.ToByteArrayFast(stream);
		byte[] content = GetContentBytes();

		// Content that is empty or whose first byte is not 4 fails without any hash being tried.
		if (content.Length < 1 || content[0] != 4)
		{
			return false;
		}

		byte[] value;
		try
		{
			// Any exception while reading Value counts as a failed verification.
			value = base.Value;
		}
		catch
		{
			return false;
		}

		var signerCertificate = base.SignerCertificate;
		var cryptoProvider = HashAlgorithmRegistry.CertificateInterop;

		foreach (PdfHashAlgorithm hashAlgorithm in hashAlgorithms)
		{
			bool result = cryptoProvider.__n83edaf8981eb73fad4a523bc(data, value, signerCertificate, hashAlgorithm.ToString(), PdfRSASignaturePadding.Pkcs1);
			if (result)
			{
				return true;
			}
		}

		return false;
	}

	internal static int GetEncodedLength(int bitLength)
	{
		// Bytes needed for the bits, plus hex digits of that count halved and rounded up, plus 2.
		// For 2048 bits: 256 bytes, hex "100" has 3 digits giving 2, so the total is 260.
		int num = (bitLength + 7) / 8;
		return 2 + (Convert.ToString(num, 16).Length + 1) / 2 + num;
	}

	internal static PdfBasicObject CreateCertificateValue(PdfCertificate certificate, IEnumerable<PdfCertificate> certificates)
	{
		// The set drops duplicate certificates and ignores a null certificate or a null
		// collection.
		HashSet<PdfCertificate> hashSet = [];

		if (certificate != null)
		{
			hashSet.Add(certificate);
		}

		if (certificates != null)
		{
			foreach (PdfCertificate item in certificates)
			{
				hashSet.Add(item);
			}
		}

		// A single certificate is stored as a bare hex string. Zero or several certificates become
		// an array.
		if (hashSet.Count == 1)
		{
			return PdfString.bowi(PdfStringForm.Hexadecimal, hashSet.First().GetRawData());
		}

		PdfArray pdfArray = PdfArray.Create(hashSet.Count);

		foreach (PdfCertificate item2 in hashSet)
		{
			pdfArray.Add(PdfString.bowi(PdfStringForm.Hexadecimal, item2.GetRawData()));
		}

		return pdfArray;
	}

	private static IEnumerable<PdfCertificate> GetCertificates(PdfBasicObject aBasicDER)
	{
		switch (aBasicDER.ObjectType)
		{
			default:
				yield break;
			case PdfBasicObjectType.String:
				yield return new PdfCertificate(((PdfString)aBasicDER).__n004fb3ac266f947c471777a5().jgg());
				break;
			case PdfBasicObjectType.Array:
			{
				PdfArray PdfArrayDERs = (PdfArray)aBasicDER;
				for (int i = 0; i < PdfArrayDERs.Count; i++)
				{
					// Elements are resolved before the type check, and anything that is not a
					// string is skipped.
					if (PdfArrayDERs[i].ResolveDirect() is PdfString pdfString)
					{
						yield return new PdfCertificate(pdfString.__n004fb3ac266f947c471777a5().jgg());
					}
				}

				break;
			}
		}
	}
}
