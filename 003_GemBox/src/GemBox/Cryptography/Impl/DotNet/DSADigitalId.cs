using System;
using System.Security.Cryptography;

#if NETFRAMEWORK || NETSTANDARD2_0
using System.Security.Cryptography.X509Certificates;
#else
using SysX509Certificates = System.Security.Cryptography.X509Certificates;
#endif

namespace GemBox.Cryptography.Impl.DotNet
{
	/// <summary>
	/// Represents a DSADigitalId type.
	/// </summary>
	/// <preliminary/>
	internal sealed class DSADigitalId : DSA
	{
		private readonly IDigitalId digitalId;
		private readonly DSA certificatePublicKey;

		internal DSADigitalId(IDigitalId digitalId, DSA certificatePublicKey)
		{
			KeySizeValue = certificatePublicKey.KeySize;
			LegalKeySizesValue = new KeySizes[] { new KeySizes(KeySizeValue, KeySizeValue, 0) };

			this.digitalId = digitalId;
			this.certificatePublicKey = certificatePublicKey;
		}

		public override void ImportParameters(DSAParameters parameters)
		{
			throw new NotSupportedException();
		}

		public override DSAParameters ExportParameters(bool includePrivateParameters)
		{
			if (includePrivateParameters)
				throw new NotSupportedException();

			return certificatePublicKey.ExportParameters(includePrivateParameters);
		}

		public override byte[] CreateSignature(byte[] rgbHash)
		{
			return digitalId.ExternalSignHash(rgbHash, null, null);
		}

		public override bool VerifySignature(byte[] rgbHash, byte[] rgbSignature)
		{
			if (digitalId.HasExternalPublicKey)
				return digitalId.ExternalVerifyHash(rgbHash, rgbSignature, null, null);

			return certificatePublicKey.VerifySignature(rgbHash, rgbSignature);
		}

		protected override byte[] HashData(byte[] data, int offset, int count, HashAlgorithmName hashAlgorithm)
			=> HashAlgorithmOids.ComputeHash(hashAlgorithm.Name, data, offset, count);

		protected override byte[] HashData(System.IO.Stream data, HashAlgorithmName hashAlgorithm)
			=> HashAlgorithmOids.ComputeHash(hashAlgorithm.Name, data);

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				certificatePublicKey.Dispose();

			base.Dispose(disposing);
		}
	}
}
