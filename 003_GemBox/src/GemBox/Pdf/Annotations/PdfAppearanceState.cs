/*
 * Wraps an optional PDF name as an equatable value that keys appearance states. Empty holds no
 * name. Equality, hashing and text form each handle that null case on their own, so empty states
 * compare equal, hash to 0 and print as an empty string.
 */
using System;
using System.Diagnostics;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Annotations;

using String = System.String;
using DebuggerBrowsableState = System.Diagnostics.DebuggerBrowsableState;
using DebuggerDisplayAttribute = System.Diagnostics.DebuggerDisplayAttribute;

[DebuggerDisplay("{" + nameof(value) + "}")]
internal readonly struct PdfAppearanceState : IEquatable<PdfAppearanceState>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly PdfAppearanceState Empty = new PdfAppearanceState((PdfName?) null);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly PdfName? value;

	internal PdfAppearanceState(PdfName? value)
	{
		this.value = value;
	}

	public PdfAppearanceState(string? value)
		: this(PdfName.Create(value))
	{
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal bool IsEmpty => value == null;

	public override string ToString()
	{
		if (value == null)
			return String.Empty;

		return value.ToString();
	}

	public bool Equals(PdfAppearanceState other)
	{
		// A null name matches only another null name; otherwise the comparison goes to
		// PdfName.Equals.
		if (value == null)
			return other.value == null;

		return value.Equals(other.value);
	}

	public override bool Equals(object? obj)
	{
		return obj is PdfAppearanceState other && Equals(other);
	}

	public override int GetHashCode()
	{
		// Every empty state hashes to 0, which agrees with Equals treating all null names as
		// equal.
		if (value == null)
			return 0;

		return value.GetHashCode();
	}

	public static bool operator ==(PdfAppearanceState first, PdfAppearanceState second)
	{
		return first.Equals(second);
	}

	public static bool operator !=(PdfAppearanceState first, PdfAppearanceState second)
	{
		return !(first == second);
	}
}
