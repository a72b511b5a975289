using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Text;
using GemBox.Document;

internal sealed class CrlSignature : ByteSource2 {
	private readonly Org.BouncyCastle.X509.X509Crl crl;
	
	internal CrlSignature(byte[] encoded) {
		// Parsing happens in the constructor, so malformed input fails here and not in GetBytes.
		crl = new Org.BouncyCastle.X509.X509CrlParser().ReadCrl(encoded);
	}
	
	[SpecialName]
	public override byte[] GetBytes() {
		// Only the raw signature of the parsed list is returned, wrapped as a BER octet string and
		// DER-encoded by GetEncoded.
		return new Org.BouncyCastle.Asn1.BerOctetString(crl.GetSignature()).GetEncoded();
	}
}
