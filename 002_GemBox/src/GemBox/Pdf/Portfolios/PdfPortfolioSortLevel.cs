using System;
using System.Diagnostics;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Portfolios;

/// <summary>
/// Represents a single sort level of a PDF portfolio: the field key to sort by and the sort direction.
/// </summary>
public readonly struct PdfPortfolioSortLevel : IEquatable<PdfPortfolioSortLevel>
{
	/// <summary>
	/// A default instance has a null field key. Equality and hashing handle null, and ToString
	/// prints only the direction text.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PdfName fieldKey;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly bool ascending;

	/// <summary>
	/// Initializes a new instance of the <see cref="PdfPortfolioSortLevel"/> structure.
	/// </summary>
	/// <param name="fieldKey">The key of the field to sort by.</param>
	/// <param name="ascending">Whether the sort direction is ascending.</param>
	public PdfPortfolioSortLevel(PdfName fieldKey, bool ascending = true)
	{
		this.fieldKey = fieldKey;
		this.ascending = ascending;
	}

	/// <summary>Gets the key of the field to sort by.</summary>
	public PdfName FieldKey => fieldKey;

	/// <summary>Gets a value indicating whether the sort direction is ascending.</summary>
	public bool Ascending => ascending;

	/// <inheritdoc/>
	public bool Equals(PdfPortfolioSortLevel other) => (FieldKey != null ? FieldKey.Equals(other.FieldKey) : other.FieldKey == null) && Ascending == other.Ascending;

	/// <inheritdoc/>
	public override bool Equals(object obj)
	{
		// Boxed values of other types, and null, are never equal.
		if (obj is PdfPortfolioSortLevel other)
			return Equals(other);

		return false;
	}

	/// <inheritdoc/>
	public override int GetHashCode() => HashCode.Combine(EqualityExtensions.GetSafeHashCode(FieldKey), Ascending.GetHashCode());

	/// <inheritdoc/>
	public override string ToString() => (Ascending ? ResourceStrings.ResolveString(1898102791) : ResourceStrings.ResolveString(1898102806)) + ResourceStrings.ResolveString(1898102839) + FieldKey?.ToString();

	/// <summary>Determines whether two sort levels are equal.</summary>
	public static bool operator ==(PdfPortfolioSortLevel first, PdfPortfolioSortLevel second) => first.Equals(second);

	/// <summary>Determines whether two sort levels are not equal.</summary>
	public static bool operator !=(PdfPortfolioSortLevel first, PdfPortfolioSortLevel second) => !(first == second);
}
