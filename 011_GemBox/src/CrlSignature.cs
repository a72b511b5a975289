/*
 * Parses CRL bytes with BouncyCastle once, when constructed; GetBytes returns the CRL's signature
 * encoded as a BER octet string.
 */
using System;
using System.Runtime.CompilerServices;

internal sealed class CrlSignature : ByteSource
{
	private readonly Org.BouncyCastle.X509.X509Crl crl;

	internal CrlSignature(Byte[] data) {
		crl = new Org.BouncyCastle.X509.X509CrlParser().ReadCrl(data);
	}

	[SpecialName]
	public override Byte[] GetBytes() {
		return new Org.BouncyCastle.Asn1.BerOctetString(crl.GetSignature()).GetEncoded();
	}
}
