using System;
using System.Security.Cryptography;

#pragma warning disable CA1416 // This call site is reachable on all platforms.

#if NETFRAMEWORK || NETSTANDARD2_0
using System.Security.Cryptography.X509Certificates;
#else
using SysX509Certificates = System.Security.Cryptography.X509Certificates;
#endif

namespace GemBox.Cryptography.Impl.DotNet
{
	/// <summary>
	/// Represents a RSADigitalId type.
	/// </summary>
	/// <preliminary/>
	internal sealed class RSADigitalId : RSA
	{
		private readonly IDigitalId digitalId;
		private readonly RSA certificatePublicKey;

		internal RSADigitalId(IDigitalId digitalId, RSA certificatePublicKey)
		{
			KeySizeValue = certificatePublicKey.KeySize;
			LegalKeySizesValue = new KeySizes[] { new KeySizes(KeySizeValue, KeySizeValue, 0) };

			this.digitalId = digitalId;
			this.certificatePublicKey = certificatePublicKey;
		}

		public override void ImportParameters(RSAParameters parameters)
		{
			throw new NotSupportedException();
		}

		public override RSAParameters ExportParameters(bool includePrivateParameters)
		{
			if (includePrivateParameters)
				throw new NotSupportedException();

			return certificatePublicKey.ExportParameters(includePrivateParameters);
		}

		public override byte[] SignHash(byte[] hash, HashAlgorithmName hashAlgorithm, RSASignaturePadding padding)
		{
			if (padding == null || padding.Mode == RSASignaturePaddingMode.Pkcs1)
			{
				if (digitalId.GenerateDigestInfoForExternal)
					hash = CryptoService.DotNet.GenerateDigestInfo(hashAlgorithm.Name, hash);
			}

			return digitalId.ExternalSignHash(hash, hashAlgorithm.Name, padding);
		}

		public override bool VerifyHash(byte[] hash, byte[] signature, HashAlgorithmName hashAlgorithm, RSASignaturePadding padding)
		{
			if (digitalId.HasExternalPublicKey)
			{
				if (padding == null || padding.Mode == RSASignaturePaddingMode.Pkcs1)
				{
					if (digitalId.GenerateDigestInfoForExternal)
						hash = CryptoService.DotNet.GenerateDigestInfo(hashAlgorithm.Name, hash);
				}

				return digitalId.ExternalVerifyHash(hash, signature, hashAlgorithm.Name, padding);
			}

			return certificatePublicKey.VerifyHash(hash, signature, hashAlgorithm, padding);
		}

		protected override byte[] HashData(byte[] data, int offset, int count, HashAlgorithmName hashAlgorithm)
			=> HashAlgorithmOids.ComputeHash(hashAlgorithm.Name, data, offset, count);

		protected override byte[] HashData(System.IO.Stream data, HashAlgorithmName hashAlgorithm)
			=> HashAlgorithmOids.ComputeHash(hashAlgorithm.Name, data);

		public override byte[] Decrypt(byte[] data, RSAEncryptionPadding padding)
		{
			throw new NotSupportedException();
		}

		public override byte[] Encrypt(byte[] data, RSAEncryptionPadding padding)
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
