/*
 * Acts as an ECDsa key that sends hash signing to an IDigitalId's external signer and answers
 * key-size and public-parameter queries from the certificate's ECDsa public key. Verification uses
 * the external verifier when the digital id reports an external public key, and the certificate
 * key otherwise. Private-parameter export, import and key generation throw NotSupportedException.
 * Disposing the wrapper also disposes the certificate key.
 */
using System;
using System.Security.Cryptography;

namespace GemBox.Cryptography.Impl.DotNet
{
	/// <summary>
	/// Represents an ECDsaDigitalId type.
	/// </summary>
	/// <preliminary/>
	internal sealed class ECDsaDigitalId : ECDsa
	{
		private readonly IDigitalId digitalId;
		private readonly ECDsa certificatePublicKey;

		internal ECDsaDigitalId(IDigitalId digitalId, ECDsa certificatePublicKey)
		{
			KeySizeValue = certificatePublicKey.KeySize;
			// Only one key size is legal, the certificate key's own; a 256-bit key yields
			// KeySizes(256, 256, 0).
			LegalKeySizesValue = new KeySizes[] { new KeySizes(KeySizeValue, KeySizeValue, 0) };

			this.digitalId = digitalId;
			this.certificatePublicKey = certificatePublicKey;
		}

		public override void ImportParameters(ECParameters parameters)
		{
			throw new NotSupportedException();
		}

		public override ECParameters ExportParameters(bool includePrivateParameters)
		{
			if (includePrivateParameters)
				throw new NotSupportedException();

			return certificatePublicKey.ExportParameters(includePrivateParameters);
		}

		public override ECParameters ExportExplicitParameters(bool includePrivateParameters)
		{
			if (includePrivateParameters)
				throw new NotSupportedException();

			return certificatePublicKey.ExportExplicitParameters(includePrivateParameters);
		}

		public override byte[] SignHash(byte[] hash)
		{
			// ECDSA has no padding or digest-info step, so the raw hash goes out with null
			// algorithm name and padding.
			return digitalId.ExternalSignHash(hash, null, null);
		}

		public override bool VerifyHash(byte[] hash, byte[] signature)
		{
			// The external verifier must match the external signer; the certificate key serves
			// only when no external public key exists.
			if (digitalId.HasExternalPublicKey)
				return digitalId.ExternalVerifyHash(hash, signature, null, null);

			return certificatePublicKey.VerifyHash(hash, signature);
		}

		protected override byte[] HashData(byte[] data, int offset, int count, HashAlgorithmName hashAlgorithm)
			=> HashAlgorithmOids.ComputeHash(hashAlgorithm.Name, data, offset, count);

		protected override byte[] HashData(System.IO.Stream data, HashAlgorithmName hashAlgorithm)
			=> HashAlgorithmOids.ComputeHash(hashAlgorithm.Name, data);

		public override void GenerateKey(ECCurve curve)
		{
			throw new NotSupportedException();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				certificatePublicKey.Dispose();

			base.Dispose(disposing);
		}
	}
}
