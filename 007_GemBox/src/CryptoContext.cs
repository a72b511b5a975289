/*
 * Ties one named entry on a PKCS#11 token to its signer, verifier and certificate objects. Each of
 * these is held in an OptionalValue, which can tell "not yet looked up" apart from "looked up and
 * found nothing". Signing and verifying go to those objects and throw when they are missing. The
 * Matches methods link candidates to this context by comparing their hex key or ID with the name.
 */
using System;
using System.Diagnostics;

internal sealed partial class CryptoContext
{
	#region Fields

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private OptionalValue<HsmSigner> signer;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private OptionalValue<SignatureVerifier3> verifier;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private OptionalValue<Pkcs11CertificateObject> certificate;

	/// <summary>
	/// The hex identifier that the Matches methods compare candidate objects against.
	/// </summary>
	private readonly string name;
	private readonly Pkcs11Token provider;

	#endregion

	#region Constructors

	private CryptoContext(string name, Pkcs11Token provider)
	{
		this.name = name;
		this.provider = provider;
	}

	#endregion

	#region Methods

	public string GetName()
	{
		return name;
	}

	internal Pkcs11Token GetProvider()
	{
		return provider;
	}

	internal byte[] Encrypt(byte[] data, string mechanism, object parameters, string keyType)
	{
		var hsmSigner = GetSigner();

		// Throws, with the provider's label in the message, when no signer is available; otherwise
		// the work goes to the signer's SignWithKeyType.
		if (hsmSigner == null)
			throw new InvalidOperationException(string.Format((IFormatProvider)null, StringPool.GetString(-1530267988), GetProvider().GetLabel()));

		return hsmSigner.SignWithKeyType(data, mechanism, parameters, keyType);
	}

	internal bool Verify(byte[] data, byte[] signature, string mechanism, object parameters)
	{
		var signatureVerifier = GetVerifier();

		if (signatureVerifier == null)
			throw new InvalidOperationException(string.Format((IFormatProvider)null, StringPool.GetString(-1530267844), GetProvider().GetLabel()));

		return signatureVerifier.VerifySignature(data, signature, mechanism, parameters);
	}

	internal bool IsEmpty()
	{
		// The cached signer is reset before the check; only the name, verifier and certificate
		// decide the result.
		signer = default(OptionalValue<HsmSigner>);

		return string.IsNullOrEmpty(GetName()) && verifier.GetValue() == null && certificate.GetValue() == null;
	}

	public override string ToString()
	{
		// Label lookup falls back in order: certificate, verifier, signer, name, then the default
		// type name.
		var label = GetCertificate()?.GetLabel();

		if (label == null)
			label = GetVerifier()?.GetLabel() ?? GetSigner()?.GetLabel() ?? GetName() ?? base.ToString();

		return label;
	}

	internal void Validate()
	{
	}

	/// <summary>
	/// Links a found object back to this context. The wrapper counts as set even when the value is
	/// null, which records that the lookup has been done.
	/// </summary>
	private OptionalValue<T> Wrap<T>(T value) where T : Pkcs11ObjectBase
	{
		if (value != null)
			value.SetInfo(this);

		return new OptionalValue<T>(value);
	}

	private bool MatchesSigner(HsmSigner candidate)
	{
		return candidate.GetKeyIdHex() == GetName();
	}

	private bool MatchesVerifier(SignatureVerifier3 candidate)
	{
		return candidate.GetKeyIdHex() == GetName();
	}

	private bool MatchesCertificate(Pkcs11CertificateObject candidate)
	{
		return candidate.GetIdHex() == GetName();
	}

	#endregion

	/// <summary>
	/// A set flag kept apart from the value, so a stored null can be told from the default, unset
	/// instance.
	/// </summary>
	private readonly struct OptionalValue<T>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly bool hasValue;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly T value;

		public OptionalValue(T value)
		{
			hasValue = true;
			this.value = value;
		}

		public bool IsSet()
		{
			return hasValue;
		}

		public T GetValue()
		{
			return value;
		}
	}
}
