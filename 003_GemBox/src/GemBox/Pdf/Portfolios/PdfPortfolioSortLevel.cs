/*
 * Identifies one portfolio sort level as a field key name paired with a direction, ascending by
 * default. Equality and hashing both use the key and the direction, with a null key matching only
 * another null key. Two levels on the same field with opposite directions are therefore distinct.
 */
namespace GemBox.Pdf.Portfolios;

using GemBox.Pdf.Objects;

/// <summary>
/// Represents the identifier of a single sorting level of a <see cref="PdfPortfolio"/>.
/// </summary>
internal readonly struct PdfPortfolioSortLevel : IEquatable<PdfPortfolioSortLevel>
{
	public PdfName FieldKey { get; }

	public bool Ascending { get; }

	public PdfPortfolioSortLevel(PdfName fieldKey, bool ascending = true)
	{
		FieldKey = fieldKey;
		Ascending = ascending;
	}

	public bool Equals(PdfPortfolioSortLevel other) => (FieldKey is null ? other.FieldKey is null : FieldKey.Equals(other.FieldKey)) && Ascending == other.Ascending;

	public override bool Equals(object? obj) => obj is PdfPortfolioSortLevel other && Equals(other);

	/// <summary>
	/// A null key hashes as 0, which agrees with Equals treating two null keys as equal.
	/// </summary>
	public override int GetHashCode() => HashCode.Combine(FieldKey?.GetHashCode() ?? 0, Ascending.GetHashCode());

	public override string ToString() => (Ascending ? "Ascending" : "Descending") + " by " + FieldKey;

	public static bool operator ==(PdfPortfolioSortLevel first, PdfPortfolioSortLevel second) => first.Equals(second);

	public static bool operator !=(PdfPortfolioSortLevel first, PdfPortfolioSortLevel second) => !(first == second);
}
