internal sealed partial class EncryptionContext
{
	/// <summary>
	/// Each lookup field uses OptionalValue, whose default state is distinct from a wrapped null.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private EncryptionContext.OptionalValue<Pkcs11SigningKey> signingKey;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private EncryptionContext.OptionalValue<SignatureVerifier> verifier;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private EncryptionContext.OptionalValue<CertificateObject> certificate;

	private readonly string name;

	private readonly Token handler;

	private EncryptionContext(string issuerName, Token result)
	{
		this.name = issuerName;
		this.handler = result;
	}

	public string GetName()
	{
		return this.name;
	}

	internal Token GetHandler()
	{
		return this.handler;
	}

	/// <summary>
	/// Produces a signature over contents with the signing key from acri, passing filter, parameter
	/// and hashName through to SignData. It throws InvalidOperationException naming the handler's
	/// label when no key is available.
	/// </summary>
	internal byte[] Decrypt(byte[] contents, string filter, object parameter, string hashName)
	{
		Pkcs11SigningKey result = this.acri();
		if (result == null)
		{
			throw new System.InvalidOperationException(string.Format(null, ResourceStrings.ResolveString(1898326919), this.GetHandler().Label()));
		}
		return result.SignData(contents, filter, parameter, hashName);
	}

	/// <summary>
	/// Checks signature against contents using the verifier from acrj, and throws
	/// InvalidOperationException naming the handler's label when there is none.
	/// </summary>
	internal bool Verify(byte[] signature, byte[] contents, string filter, object parameter)
	{
		SignatureVerifier result = this.acrj();
		if (result == null)
		{
			throw new System.InvalidOperationException(string.Format(null, ResourceStrings.ResolveString(1898326071), this.GetHandler().Label()));
		}
		return result.Verify2(signature, contents, filter, parameter);
	}

	/// <summary>
	/// True only when the name is null or empty and the stored verifier and certificate values are
	/// both null.
	/// </summary>
	internal bool IsEmpty()
	{
		this.signingKey = default(EncryptionContext.OptionalValue<Pkcs11SigningKey>);
		return string.IsNullOrEmpty(this.GetName()) && this.verifier.GetValue() == null && this.certificate.GetValue() == null;
	}

	public override string ToString()
	{
		// Uses the first non-null name in order: the acrk result, the verifier, the signing key,
		// this context's own name, then the type's default text.
		return this.acrk()?.GetName() ?? this.acrj()?.GetName() ?? this.acri()?.GetName() ?? this.GetName() ?? base.ToString();
	}

	internal void Initialize()
	{
	}

	/// <summary>
	/// Sets this context as owner of a non-null object. It wraps even null, so the result reports
	/// HasValue true in every case, unlike the default value.
	/// </summary>
	private EncryptionContext.OptionalValue<T> Attach<T>(T t) where T : ObjectBase
	{
		if (t != null)
		{
			t.SetOwner(this);
		}
		return new EncryptionContext.OptionalValue<T>(t);
	}

	private bool MatchesSigningKey(Pkcs11SigningKey rootCertificate)
	{
		// Plain string equality, so the match is ordinal and case-sensitive.
		return rootCertificate.avlz() == this.GetName();
	}

	private bool MatchesVerifier(SignatureVerifier certificate)
	{
		return certificate.avlz() == this.GetName();
	}

	private bool MatchesCertificate(CertificateObject OCSPResponse)
	{
		return OCSPResponse.GetIdHex() == this.GetName();
	}

	/// <summary>
	/// A read-only holder whose default value has hasValue false, while any constructed one has
	/// hasValue true even when it holds null.
	/// </summary>
	private readonly struct OptionalValue<T0>
	{
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private readonly bool hasValue;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private readonly T0 value;

		public OptionalValue(T0 value)
		{
			this.hasValue = true;
			this.value = value;
		}

		public bool HasValue()
		{
			return this.hasValue;
		}

		public T0 GetValue()
		{
			return this.value;
		}
	};
};
