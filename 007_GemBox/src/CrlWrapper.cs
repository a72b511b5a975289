/*
 * Parses certificate revocation list bytes with BouncyCastle's X509CrlParser and exposes the
 * list's signature wrapped in a BER-encoded octet string.
 */
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.X509;

sealed class CrlWrapper : BinaryEncodable
{
    private readonly X509Crl crl;

    internal CrlWrapper(byte[] crlData)
    {
        crl = new X509CrlParser().ReadCrl(crlData);
    }

    public override byte[] GetEncodedSignature()
    {
        return new BerOctetString(crl.GetSignature()).GetEncoded();
    }
}
