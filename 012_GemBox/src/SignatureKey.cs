/*
 * A key that pairs a required identifier with the base key's kind and time source. Two keys are
 * equal only when the base comparison passes and the identifiers match ordinally. The hash
 * combines amcu() with the identifier.
 */
using System;

internal sealed class SignatureKey : BaseKey, IEquatable<SignatureKey>
{
	private readonly string identifier;

	public SignatureKey(string identifier) : this(identifier, DateTimeSource.Unknown)
	{
	}

	public SignatureKey(string identifier, DateTimeSource source) : base(ValueKind.Signature, source)
	{
		// A null identifier throws, with its text taken from StringResources.
		this.identifier = identifier ?? throw new ArgumentNullException(StringResources.GetString(1104303245));
	}

	public string GetIdentifier() => identifier;

	public override bool Equals(BaseKey other) => other is SignatureKey key && Equals(key);

	public bool Equals(SignatureKey? other)
	{
		if (other == null)
			return false;

		if (ReferenceEquals(this, other))
			return true;

		return base.Equals(other) && string.Equals(GetIdentifier(), other.GetIdentifier());
	}

	public override bool Equals(object? obj) => obj is SignatureKey key && Equals(key);

	public override int GetHashCode() => HashCode.Combine(amcu(), GetIdentifier());
}
