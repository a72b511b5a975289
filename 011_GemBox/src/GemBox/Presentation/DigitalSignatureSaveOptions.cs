using System;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace GemBox.Presentation
{
	/// <summary>
	/// Provides a base class for all document save options that can perform digital signing on the saved document.
	/// </summary>
	public abstract partial class DigitalSignatureSaveOptions : ISignatureOptions
	{
		/// <summary>
		/// Represents an exception that is thrown when there are multiple <see cref="DigitalSignatureSaveOptions"/> found within the same data scope and something is ambiguous.
		/// </summary>
		private sealed class SignatureValidationException : InvalidOperationException
		{
			/// <summary>
			/// HelpLink comes from the first rule, so infos needs at least one entry or indexing
			/// throws.
			/// </summary>
			internal SignatureValidationException(ValidationRule[] infos) : base(GetMessage(infos))
			{
				this.HelpLink = infos[0].GetFormat();
			}

			private static string GetMessage(ValidationRule[] infos)
			{
				// Each rule is formatted with the invariant culture and joined with ", ".
				var joinedInfos = StringJoiner.Join(infos.Select(x => string.Format(System.Globalization.CultureInfo.InvariantCulture, Throw.MsgHintFormat, x.GetPropertyName(), x.GetFormat())), ", ", false);
				var savableType = typeof(PdfDigitalSignatureSaveOptions).FullName;

				return Throw.MsgFoundWithinSameDataScopeMsg + joinedInfos + Throw.MsgUseOnlyOneOfMsg + savableType + Throw.MsgFormatSaveOptionsOfSameSavableTypeMsg;
			}
		}

		internal sealed class ValidationErrorFactory : ValidationRule.ValidationRuleGroup
		{
			internal ValidationErrorFactory(ValidationRule[] infos) : base(infos)
			{
			}

			/// <summary>
			/// One shared instance is built over ValidationRule.Infos.
			/// </summary>
			public static readonly ValidationRule Instance = new ValidationErrorFactory(ValidationRule.Infos);

			/// <summary>
			/// Conflicts between rules surface as SignatureValidationException.
			/// </summary>
			protected override Exception CreateConflictExceptionFor(ValidationRule[] infos) => new SignatureValidationException(infos);
		}


		/// <summary>
		/// At most one of these three certificate sources is non-null. Each public setter clears
		/// the other two and resets the cached signature data and hash.
		/// </summary>
		private object certificate;
		private byte[] certificateBytes;
		private string certificatePath;
		private SignatureData infoAccessCache;
		/// <summary>
		/// Zero means the hash is not computed yet. A computed hash of 0 is therefore recomputed on
		/// every call.
		/// </summary>
		private int hashCode;
		private bool useMachineKeySet;
		private string password;
		private string reason;

		internal DigitalSignatureSaveOptions()
		{
		}


		/// <summary>
		/// Gets or sets a certificate as an object.
		/// </summary>
		/// <remarks>
		/// The object can be an object of a type <see cref="X509Certificate2"/> or <b>string</b> that represents a certificate path to a .pfx file. The default value is <b>null</b>.
		/// </remarks>
		public object Certificate { get => this.certificate; set { this.ResetCache(); this.certificateBytes = null; this.certificatePath = null; this.certificate = value; } }

		/// <summary>
		/// Gets or sets a certificate as an array of bytes, typically read from a .pfx file.
		/// </summary>
		public byte[] CertificateBytes { get => this.certificateBytes; set { this.ResetCache(); this.certificate = null; this.certificatePath = null; this.certificateBytes = value; } }

		/// <summary>
		/// Gets or sets a path to a .pfx file containing a certificate.
		/// </summary>
		public string CertificatePath { get => this.certificatePath; set { this.ResetCache(); this.certificate = null; this.certificateBytes = null; this.certificatePath = value; } }

		/// <summary>
		/// Gets or sets a value indicating whether certificate's private key will be added to the local machine key set instead of the local user key set.
		/// </summary>
		/// <remarks>
		/// The default value is <b>false</b>.
		/// </remarks>
		public bool UseMachineKeySet { get => this.useMachineKeySet; set => this.useMachineKeySet = value; }

		/// <summary>
		/// Gets or sets a value password to access a certificate that has been read from a .pfx file.
		/// </summary>
		public string CertificatePassword { get => this.password; set => this.password = value; }

		/// <summary>
		/// Gets or sets a string to describe the reason for the digital signature.
		/// </summary>
		public string Reason { get => this.reason; set => this.reason = value; }

		/// <summary>
		/// Gets or sets the display signature of the digital signature.
		/// </summary>
		/// <remarks>
		/// The display signature is a drawing, saved in the same document, that will be set as a visual of the digital signature. Default value is <b>null</b> which means that no display signature will be used.
		/// </remarks>
		public GeometryShape Signature { get => this.signature; set => this.signature = value; }


		/// <summary>
		/// The precedence is object, then bytes, then path. Because the setters keep one source at
		/// a time, this yields the one set last, unless it was set to null.
		/// </summary>
		private protected object CertificateSource => this.certificate ?? this.certificateBytes ?? (object)this.certificatePath;

		/// <summary>
		/// The value is computed once and kept until ResetCache clears it.
		/// </summary>
		private protected SignatureData SignatureDataCache => this.infoAccessCache ?? (this.infoAccessCache = ValidationErrorFactory.Instance.WithSelectedValue(this));

		private protected int GetCacheKey()
		{
			return this.hashCode == 0 ? this.hashCode = ValidationErrorFactory.Instance.GetHashCodeOfSelectedValueFrom(this) : this.hashCode;
		}

		/// <summary>
		/// Only the certificate setters call this. Changing UseMachineKeySet, CertificatePassword
		/// or Reason leaves the cache in place.
		/// </summary>
		private protected virtual void ResetCache()
		{
			this.infoAccessCache = null;
			this.hashCode = 0;
		}

		object ISignatureOptions.GetCertificate()
		{
			return this.CertificateSource;
		}

		object ISignatureOptions.GetPrivateKey()
		{
			// The certificate password is what gets passed on as the private key.
			return this.CertificatePassword;
		}

		X509KeyStorageFlags ISignatureOptions.GetKeyStorageFlags()
		{
			// False maps to DefaultKeySet, not to the user key set flag.
			return this.UseMachineKeySet ? X509KeyStorageFlags.MachineKeySet : X509KeyStorageFlags.DefaultKeySet;
		}

		/// <summary>
		/// This member and the ones below return constants and do not look at the certificate.
		/// </summary>
		bool ISignatureOptions.IsExternalSigning()
		{
			return false;
		}

		bool ISignatureOptions.IsCertificateValid()
		{
			return false;
		}

		bool ISignatureOptions.CanExport()
		{
			return false;
		}

		bool ISignatureOptions.IsRevoked()
		{
			return false;
		}

		bool ISignatureOptions.IsTrusted()
		{
			return true;
		}

		byte[] ISignatureOptions.Encrypt(byte[] value, string hashAlgorithmName, object pkcs1PaddingScheme)
		{
			// Encrypt and Verify always throw NotSupportedException.
			throw new NotSupportedException();
		}

		bool ISignatureOptions.Verify(byte[] signature, byte[] data, string hashAlgorithmName, object pkcs1PaddingScheme)
		{
			throw new NotSupportedException();
		}
	}
}
