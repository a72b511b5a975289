/*
 * Parses an encoded OCSP response with BouncyCastle and exposes its signature and certificates
 * when it carries a basic response.
 */
using System;
using System.Collections.Generic;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Ocsp;
using Org.BouncyCastle.X509;

internal sealed class OcspResponseData : OcspResponseData2
{
	private readonly OcspResp response;
	private readonly BasicOcspResp basicResponse;

	internal OcspResponseData(byte[] encoded)
	{
		response = new OcspResp(encoded);
		// basicResponse stays null when the response object is not a BasicOcspResp; the getters
		// then return null or an empty list.
		basicResponse = response.GetResponseObject() as BasicOcspResp;
	}

	public override bool HasBasicResponse()
	{
		return basicResponse != null;
	}

	public override byte[] GetSignature()
	{
		if (basicResponse == null)
		{
			return null;
		}
		// The raw signature bytes are wrapped in a BER octet string before encoding.
		return new BerOctetString(basicResponse.GetSignature()).GetEncoded();
	}

	public override IList<byte[]> GetCertificates()
	{
		if (basicResponse == null)
		{
			return Array.Empty<byte[]>();
		}

		X509Certificate[] certificates = basicResponse.GetCerts();
		if (certificates != null && certificates.Length != 0)
		{
			byte[][] result = new byte[certificates.Length][];
			for (int i = 0; i < result.Length; i++)
			{
				// Each certificate is returned in its encoded form, in the order GetCerts gives.
				result[i] = certificates[i].GetEncoded();
			}
			return result;
		}
		return Array.Empty<byte[]>();
	}
}
