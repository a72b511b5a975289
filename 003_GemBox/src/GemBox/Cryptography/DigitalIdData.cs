/*
 * Holds certificate data and a private-key flag, both set once by the internal constructor and
 * read-only afterwards.
 */
namespace GemBox.Cryptography {
	/// <exclude/>
	sealed class DigitalIdData {
		public bool HasPrivateKey { get; }
		public X509.CertificateData CertificateData { get; }

		internal DigitalIdData(bool hasPrivateKey, X509.CertificateData certificateData) {
			this.HasPrivateKey = hasPrivateKey;
			this.CertificateData = certificateData;
		}
	}
}
