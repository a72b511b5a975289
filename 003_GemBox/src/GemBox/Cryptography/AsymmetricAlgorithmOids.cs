/*
 * Maps the OIDs of the three supported key algorithms to names, and adds "ECC" as an extra alias
 * that resolves to ECDsa.
 */
namespace GemBox.Cryptography {

	static class AsymmetricAlgorithmOids {
		public const string RSA = "1.2.840.113549.1.1.1";
		public const string DSA = "1.2.840.10040.4.1";
		public const string ECDsa = "1.2.840.10045.2.1";
		public static readonly OidRepository All = new OidRepository {
			{ RSA, "RSA" },
			{ DSA, "DSA" },
			{ ECDsa, "ECDsa" }
		}.AddFriendlyName("ECC", ECDsa).Seal();
	}
}
