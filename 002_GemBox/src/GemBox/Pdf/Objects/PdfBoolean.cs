using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace GemBox.Pdf.Objects;

/// <summary>
/// Represents a PDF Boolean object value. An object of this type may be either true or false.
/// </summary>
public sealed class PdfBoolean : PdfBasicValue
{
	/// <summary>
	/// The constructor is private, so True and False are the only instances and FromBool always
	/// returns one of them.
	/// </summary>
	private PdfBoolean(bool value)
	{
		Value = value;
	}

	/// <summary>
	/// Represents a <c>false</c> value.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static PdfBoolean False { get; } = new(false);
	/// <summary>
	/// Represents a <c>true</c> value.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static PdfBoolean True { get; } = new(true);
	/// <summary>
	/// Gets a value indicating whether the PDF object is <see langword="true"/> or <see langword="false"/>.
	/// </summary>
	public bool Value { get; }
	/// <summary>
	/// Returns the type of this PDF object.
	/// </summary>
	public override PdfBasicObjectType ObjectType => PdfBasicObjectType.Boolean;

	internal static PdfBoolean FromBool(bool value)
	{
		return value ? True : False;
	}
	/// <summary>
	/// A null input gives null rather than False.
	/// </summary>
	internal static PdfBoolean? FromBool(bool? value)
	{
		return value is not null ? FromBool(value.GetValueOrDefault()) : null;
	}
	/// <summary>
	/// Unlike FromBool, false yields null, so no object is produced at all for false.
	/// </summary>
	internal static PdfBoolean? FromBoolOrNull(bool value)
	{
		return value ? True : null;
	}

	/// <summary>
	/// Determines whether the specified object is equal to the current object.
	/// </summary>
	/// <param name="obj">The object to compare with the current object.</param>
	/// <returns><c>true</c> if the specified object is equal to the current object; otherwise, <c>false</c>.</returns>
	public override bool Equals(object? obj)
	{
		// Equality compares Value, not references, and is consistent with GetHashCode: true hashes
		// to 1, false to 0.
		return obj is PdfBoolean other && Equals(other);
	}
	private bool Equals(PdfBoolean? other)
	{
		if (other is null)
			return false;

		return this.Value == other.Value;
	}
	/// <summary>
	/// Returns a hash code for this instance.
	/// </summary>
	/// <returns>A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.</returns>
	public override int GetHashCode() => Value ? 1 : 0;

	/// <summary>
	/// Returns a string that represents the current object.
	/// </summary>
	/// <returns>A string that represents the current object.</returns>
	public override string ToString() => Value ? ResourceStrings.ResolveString(1898379135) : ResourceStrings.ResolveString(1898379109);
}
