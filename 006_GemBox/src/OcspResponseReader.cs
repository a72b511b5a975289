/*
 * Parses an encoded OCSP response with BouncyCastle and exposes its basic response's signature and
 * embedded certificates as bytes, returning null or an empty list when no basic response is
 * present.
 */
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Ocsp;
using Org.BouncyCastle.X509;
using System.Collections.Generic;

internal sealed class OcspResponseReader : OcspResponseBase
	{
	private readonly OcspResp response;
	private readonly BasicOcspResp basicResponse;

	internal OcspResponseReader(byte[] encoded)
		{
		response = new OcspResp(encoded);

		// Null when the response holds no basic response; the other members test for this.
		basicResponse = response.GetResponseObject() as BasicOcspResp;
		}

	[System.Runtime.CompilerServices.SpecialName]
	public override bool HasBasicResponse()
		{
		return (object)basicResponse != null;
		}

	[System.Runtime.CompilerServices.SpecialName]
	public override byte[] GetSignature()
		{
		if ((object)basicResponse == null)
			return null;

		// The raw signature bytes are wrapped as a BER octet string and returned in encoded form.
		return new BerOctetString(basicResponse.GetSignature()).GetEncoded();
		}

	public override IList<byte[]> GetCertificates()
		{
		if ((object)basicResponse == null)
			return System.Array.Empty<byte[]>();

		X509Certificate[] certificates = basicResponse.GetCerts();
		if (certificates != null && certificates.Length != 0)
			{
			byte[][] encoded = new byte[certificates.Length][];

			for (int i = 0; i < encoded.Length; i++)
				encoded[i] = certificates[i].GetEncoded();
			return encoded;
			}

		return System.Array.Empty<byte[]>();
		}
	}
