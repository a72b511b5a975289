using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace GemBox.Pdf.Security
{
	/// <summary>
	/// Signer used for delay and re-signing signatures.
	/// </summary>
	public sealed class PdfDelayOrReSignDigitalId : PdfDigitalId
	{
		/// <summary>
		/// Set each time ComputeSignature2 runs, to the hash that is being signed.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private byte[]? _signatureHash;

		// Null value indicates that '_signatureValue' is not up to date and re-signing is needed.
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private byte[]? _signatureValue;

		/// <summary>
		/// Reported as IsAccessible, so false tells the signing path not to hash.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool _calculateHash = true;

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfDelayOrReSignDigitalId"/> class.
		/// </summary>
		/// <param name="certificate"><see cref="PdfCertificate"/> that contains the public key used to verify a signature.</param>
		/// <exception cref="ArgumentNullException"><paramref name="certificate"/> is <see langword="null"/>.</exception>
		public PdfDelayOrReSignDigitalId(PdfCertificate certificate)
			: base(certificate ?? throw new ArgumentNullException(nameof(certificate)))
		{
		}

		/// <summary>
		/// Gets or sets a value that specifies whether the hash of the signature should be calculated.
		/// </summary>
		public bool CalculateHash
		{
			get => _calculateHash;
			set => _calculateHash = value;
		}

		/// <summary>
		/// Gets the hash calculated for the signature, or <see langword="null"/> if the hash is not available.
		/// </summary>
		public byte[]? Hash
		{
			// Returns null until a save has run ComputeSignature2.
			get => (byte[]?)_signatureHash?.Clone();
		}

		internal void SetHash(byte[] signatureHash)
		{
			_signatureHash = signatureHash;
		}

		/// <summary>
		/// <para>Gets or sets the signature.</para>
		/// <para>If you don't set a signature for this object, the signature will be created and initialized during the save process.</para>
		/// </summary>
		/// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
		public byte[]? Signature
		{
			// Both the getter and the setter copy, so the stored signature can't be changed from
			// outside.
			get => (byte[]?)_signatureValue?.Clone();

			[param: DisallowNull]
			set
			{
				if (value == null)
					throw new ArgumentNullException(nameof(value));

				_signatureValue = (byte[])value.Clone();
			}
		}

		internal override bool IsSignaturePending2()
		{
			// Surfaces through ICryptoProvider.IsUserKeySet in the base class, which uses that
			// slot to mean "signature still pending".
			return _signatureValue == null;
		}

		internal override bool IsAccessible()
		{
			return CalculateHash;
		}

		/// <summary>
		/// The hash is recorded first so it can be read from Hash even when only a placeholder is
		/// returned.
		/// </summary>
		private protected override byte[] ComputeSignature2(byte[] hash, string hashAlgorithmOidName, object? store)
		{
			SetHash(hash);

			// With no signature supplied, a zero-filled buffer sized from the key length is
			// written so a real signature can be placed into it later.
			return _signatureValue ?? new byte[Certificate.GetHandle().GetKeyBytesWithPadding(Certificate.ComputeHashCode())];
		}
	}
}
