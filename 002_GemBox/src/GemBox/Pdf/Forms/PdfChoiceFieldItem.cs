using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Forms;

/// <summary>
/// List box or combo box item.
/// </summary>
public struct PdfChoiceFieldItem : IEquatable<PdfChoiceFieldItem>
{
	/// <summary>
	/// The value of this item.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string value;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly PdfChoiceFieldItem Empty;

	/// <summary>
	/// The export value of this item.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string exportValue;

	/// <summary>
	/// List box or combo box item value.
	/// </summary>
	public readonly string Value => value;

	/// <summary>
	/// List box or combo box item export value.
	/// </summary>
	public readonly string ExportValue => exportValue;

	/// <summary>
	/// Creates an item with no export value.
	/// </summary>
	internal PdfChoiceFieldItem(string value)
		: this(value, null)
	{
	}

	internal PdfChoiceFieldItem(string value, string exportValue)
	{
		this.value = value;
		this.exportValue = exportValue;
	}

	static PdfChoiceFieldItem()
	{
	}

	/// <exclude />
	public override string ToString()
	{
		// With no export value the item text is only its value; otherwise the two are joined with
		// a separator.
		if (string.IsNullOrEmpty(ExportValue))
		{
			return Value;
		}
		return Value + PdfResourceStrings.ResolveString(1898365272) + ExportValue;
	}

	/// <exclude />
	public bool Equals(PdfChoiceFieldItem other)
	{
		if (Value == other.Value)
		{
			return ExportValue == other.ExportValue;
		}
		return false;
	}

	/// <exclude />
	public override bool Equals(object obj)
	{
		if (obj is PdfChoiceFieldItem)
		{
			PdfChoiceFieldItem other = (PdfChoiceFieldItem)obj;
			return Equals(other);
		}
		return false;
	}

	/// <exclude />
	public override int GetHashCode()
	{
		// Combines the hashes of both strings, with null values hashing to 0, to match Equals,
		// which compares both strings.
		return HashCode.Combine<int, int>(Value?.GetHashCode() ?? 0, EqualityExtensions.GetSafeHashCode<string>(ExportValue));
	}

	/// <summary>
	/// Compares two <see cref="T:GemBox.Pdf.Forms.PdfChoiceFieldItem" /> objects and returns a value indicating whether they are equal.
	/// </summary>
	/// <param name="first">The first <see cref="T:GemBox.Pdf.Forms.PdfChoiceFieldItem" /> to compare.</param>
	/// <param name="second">The second <see cref="T:GemBox.Pdf.Forms.PdfChoiceFieldItem" /> to compare.</param>
	/// <returns>True if the objects are equal; otherwise, false.</returns>
	/// <exclude />
	public static bool operator ==(PdfChoiceFieldItem first, PdfChoiceFieldItem second)
	{
		return first.Equals(second);
	}

	/// <summary>
	/// Compares two <see cref="T:GemBox.Pdf.Forms.PdfChoiceFieldItem" /> objects and returns a value indicating whether they are not equal.
	/// </summary>
	/// <param name="first">The first <see cref="T:GemBox.Pdf.Forms.PdfChoiceFieldItem" /> to compare.</param>
	/// <param name="second">The second <see cref="T:GemBox.Pdf.Forms.PdfChoiceFieldItem" /> to compare.</param>
	/// <returns>True if the objects are not equal; otherwise, false.</returns>
	/// <exclude />
	public static bool operator !=(PdfChoiceFieldItem first, PdfChoiceFieldItem second)
	{
		return !(first == second);
	}
}
