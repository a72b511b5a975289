/*
 * Wraps a byte sequence as a name that compares and hashes by its text with ordinal,
 * case-insensitive rules, so it can serve as a dictionary or set key.
 */
using System;

internal struct CaseInsensitiveName : IEquatable<CaseInsensitiveName>
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static readonly CaseInsensitiveName Empty;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly ByteSequence value;

	internal CaseInsensitiveName(ByteSequence value)
	{
		this.value = value;
	}

	public CaseInsensitiveName(string text) : this(ByteSequence.FromNullable(text))
	{
	}

	internal ByteSequence GetValue()
	{
		// A default instance, such as Empty, holds null. Substituting ByteSequence.Empty keeps
		// ToString, Equals and hashing from calling a method on a null reference.
		return this.value ?? ByteSequence.Empty;
	}

	private string GetText()
	{
		return this.GetValue().ToString();
	}

	public override string ToString()
	{
		string result = this.GetText();
		return result;
	}

	public bool Equals(CaseInsensitiveName other)
	{
		return string.Equals(this.GetText(), other.GetText(), StringComparison.OrdinalIgnoreCase);
	}

	public override bool Equals(object obj)
	{
		bool result;
		if (obj is CaseInsensitiveName other)
		{
			result = this.Equals(other);
		}
		else
		{
			result = false;
		}

		return result;
	}

	public override int GetHashCode()
	{
		// Uses the same ordinal case-insensitive rule as Equals, so names that differ only in
		// letter case get the same hash.
		return StringComparer.OrdinalIgnoreCase.GetHashCode(this.GetText());
	}

	public static bool operator ==(CaseInsensitiveName left, CaseInsensitiveName right)
	{
		return left.Equals(right);
	}

	public static bool operator !=(CaseInsensitiveName left, CaseInsensitiveName right)
	{
		return !(left == right);
	}
}
