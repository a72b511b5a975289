/*
 * Immutable pair of a display value and an optional export value that describes one choice item,
 * with value equality over both strings compared ordinally.
 */
using System;
using System.Diagnostics;

namespace GemBox.Pdf.Forms;

internal readonly struct PdfChoiceFieldItem : IEquatable<PdfChoiceFieldItem>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly PdfChoiceFieldItem None = default;

	internal PdfChoiceFieldItem(string value) : this(value, null)
	{
	}

	internal PdfChoiceFieldItem(string value, string? exportValue)
	{
		Value = value;
		ExportValue = exportValue;
	}

	public string Value { get; }

	public string? ExportValue { get; }

	public override string ToString()
	{
		// An empty export value is shown the same as a missing one, so the text is either the
		// display value alone or "display : export".
		return (string.IsNullOrEmpty(ExportValue)) ? Value : (Value + " : " + ExportValue);
	}

	#region IEquatable

	public bool Equals(PdfChoiceFieldItem other) => string.Equals(Value, other.Value) && string.Equals(ExportValue, other.ExportValue);

	public override bool Equals(object? obj) => obj is PdfChoiceFieldItem other && Equals(other);

	public override int GetHashCode() => HashCode.Combine(Value.GetHashCode(), ExportValue?.GetHashCode() ?? 0);

	public static bool operator ==(PdfChoiceFieldItem first, PdfChoiceFieldItem second) => first.Equals(second);

	public static bool operator !=(PdfChoiceFieldItem first, PdfChoiceFieldItem second) => !(first == second);

	#endregion
}
