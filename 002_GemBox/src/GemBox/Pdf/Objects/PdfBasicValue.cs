using System.Diagnostics.CodeAnalysis;

namespace GemBox.Pdf.Objects;

/// <summary>
/// Represents a base type for an atomic (non-composite), immutable PDF object.
/// </summary>
public abstract class PdfBasicValue : PdfBasicObject
{
	/// <summary>
	/// The private protected constructor keeps atomic value types inside this assembly.
	/// </summary>
	private protected PdfBasicValue() { }
	/// <summary>
	/// Sealed so that no value can also report itself as a container; GetOwningContainer and
	/// ResolveContainer cast non-values to PdfBasicContainer on that basis.
	/// </summary>
	internal sealed override bool IsValue() => true;
	internal sealed override bool IsContainer() => false;

	/// <summary>
	/// Determines whether the specified object is equal to the current object.
	/// </summary>
	/// <param name="obj">The object to compare with the current object.</param>
	/// <returns><c>true</c> if the specified object is equal to the current object; otherwise, <c>false</c>.</returns>
	public abstract override bool Equals(object? obj);
	/// <summary>
	/// Returns a hash code for this instance.
	/// </summary>
	/// <returns>A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.</returns>
	public abstract override int GetHashCode();
}
