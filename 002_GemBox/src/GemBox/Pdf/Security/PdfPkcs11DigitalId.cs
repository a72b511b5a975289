/*
 * Wraps one PKCS#11 object set (an EncryptionContext) as a PdfDigitalId. The base class receives a
 * PdfCertificate built from the object's encoded certificate, or null when the context has no
 * certificate. Label and Fingerprint read through to the private key, the public key and the
 * certificate. CreateCertificate can build a certificate signed by this digital ID from the key
 * objects. SignData hands the data, the hash name, the public key and the current Pin to the
 * context, so Pin must be set before signing.
 */
using System;
using System.Diagnostics;
using System.Security.Cryptography.X509Certificates;
using Net.Pkcs11Interop.Common;

namespace GemBox.Pdf.Security {
    public sealed class PdfPkcs11DigitalId : PdfDigitalId {

		#region [Fields]

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly EncryptionContext digitalId;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string password;

		#endregion

		#region [Constructors]

		internal PdfPkcs11DigitalId(EncryptionContext digitalId)
			: base(digitalId.GetCertificate() != null ? new PdfCertificate(digitalId.GetCertificate().GetEncoded()) : null) {

			this.digitalId = digitalId;
		}

		#endregion

		#region [Properties]

		public string Id => digitalId.GetName();

		public string Label
		{
			get
			{
				string result;
				// The first non-empty label wins, checked in the order private key, public key,
				// certificate; an empty string is skipped just like null.
				if (!string.IsNullOrEmpty(result = digitalId.GetPrivateKey()?.GetLabel()))
					return result;

				if (!string.IsNullOrEmpty(result = digitalId.GetPublicKey()?.GetLabel()))
					return result;

				if (!string.IsNullOrEmpty(result = digitalId.GetCertificate()?.GetLabel()))
					return result;

				return null;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public string Pin {
			get => password;
			set => password = value;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal override string Fingerprint
		{
			get
			{
				string result;
				// A non-null base value takes precedence. Otherwise the key type of the signing
				// private key is used, or that of the public key when there is no such private
				// key.
				if ((result = base.Fingerprint) != null)
					return result;

				CKK? keyType = digitalId.GetPrivateKey() is Pkcs11SigningKey privateKey ? privateKey.GetKeyType() :
					digitalId.GetPublicKey()?.GetKeyType();
				if (keyType.HasValue)
					switch (keyType.GetValueOrDefault()) {
						case CKK.CKK_RSA:
							return "RSA";
						case CKK.CKK_EC:
							return "ECDsa";
						case CKK.CKK_DSA:
							return "DSA";
						default:
							// Any other key type falls back to the enum member's name.
							return keyType.GetValueOrDefault().ToString();
					}

				return null;
			}
		}

		#endregion

		#region [Methods]

		/// <summary>
		/// Returns null when there is no signing private key, when no public key value can be read,
		/// or when certificate creation throws. Subject and validity values are read first from the
		/// public key object, and from the private key only if something is still missing.
		/// </summary>
		public PdfCertificate CreateCertificate(string subjectName = null, DateTimeOffset? notBefore = null, DateTimeOffset? notAfter = null) {

			if (digitalId.GetPrivateKey() is Pkcs11SigningKey privateKey)
				if (digitalId.GetPublicKey() is var keyId) {
					object publicKey = null;

					keyId?.ReadCertificateData(HashAlgorithmRegistry.CertificateInterop, ref subjectName, ref publicKey, ref notBefore, ref notAfter);
					if (subjectName == null || publicKey == null || !notBefore.HasValue || !notAfter.HasValue)
						privateKey.ReadCertificateData(HashAlgorithmRegistry.CertificateInterop, ref subjectName, ref publicKey, ref notBefore, ref notAfter);

					if (publicKey != null) {
						// The subject defaults to "CN=" plus the first non-null of the public key
						// label, the private key label and the context name, else "Unknown".
						if (subjectName == null) {
							var csn = "CN=";
							var cln = keyId?.GetLabel();
							if (cln == null)
								cln = privateKey.GetLabel() ?? digitalId.GetName() ?? "Unknown";
							subjectName = csn + cln;
						}

						// Example: when called on any day without dates, notBefore becomes that
						// day's UTC midnight and notAfter the same moment one year later.
						if (!notBefore.HasValue)
							notBefore = DateTime.UtcNow.Date;
						if (!notAfter.HasValue)
							notAfter = notBefore.GetValueOrDefault().AddYears(1);

						// Any exception from creation is swallowed, and the method then returns
						// null.
						try {
							var result = PdfCertificate.Create(subjectName, publicKey, this, notBefore.GetValueOrDefault(), notAfter.GetValueOrDefault(), null,
								new X509ExtensionCollection { new X509KeyUsageExtension(X509KeyUsageFlags.NonRepudiation | X509KeyUsageFlags.DigitalSignature, true) },
								PdfHashAlgorithm.SHA256, null);
							return result;
						} catch {
						}
					}
				}
			return null;
		}

		private protected override byte[] SignData(byte[] bytes, string hashAlgorithm, object publicKey)
			=> digitalId.Decrypt(bytes, hashAlgorithm, publicKey, Pin);

		#endregion
    }
}
