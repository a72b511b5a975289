/*
 * Lists the OIDs of the attribute types this code recognizes and builds a lookup from each one to
 * its name. CryptoAttributeObject.Oid resolves through this table and falls back to an unnamed Oid
 * for anything absent. No aliases are added, so every friendly name here maps to exactly one
 * value.
 */
namespace GemBox.Cryptography {

	static class CryptoAttributeObjectOids {
		public const string ContentType = "1.2.840.113549.1.9.3";
		public const string MessageDigest = "1.2.840.113549.1.9.4";
		public const string SigningTime = "1.2.840.113549.1.9.5";
		public const string AdobeRevocationInfoArchival = "1.2.840.113583.1.1.8";
		public const string SigningCertificate = "1.2.840.113549.1.9.16.2.12";
		public const string SigningCertificateV2 = "1.2.840.113549.1.9.16.2.47";
		public const string PolicyId = "1.2.840.113549.1.9.16.2.15";
		public const string TimeStampToken = "1.2.840.113549.1.9.16.2.14";
		public static readonly OidRepository All = new OidRepository {
			{ ContentType, "ContentType" },
			{ MessageDigest, "MessageDigest" },
			{ SigningTime, "SigningTime" },
			{ AdobeRevocationInfoArchival, "AdobeRevocationInfoArchival" },
			{ SigningCertificate, "SigningCertificate" },
			{ SigningCertificateV2, "SigningCertificateV2" },
			{ PolicyId, "PolicyId" },
			{ TimeStampToken, "TimeStampToken" }
		}.Seal();
	}
}
