/*
 * Immutable record read from a stream as a rectangle, two unsigned and two signed 32-bit integers
 * and a trailing EntryTable, in that order. Each getter exposes one field, but getter and field
 * names differ, so only the code fixes the pairing. Equality, hashing and ToString cover the base
 * record plus all six fields, and Copy duplicates the record through the copy constructor.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;

internal sealed class ImageHeaderRecord : Box {
	private readonly IntRect bounds;
	private readonly uint ihArgs;
	private readonly uint cbPalette;
	private readonly int offPalette;
	private readonly int cScans;
	private readonly EntryTable data;

	private ImageHeaderRecord(ResourceContext2 recordType, uint recordSize, IntRect bounds, uint ihArgs, uint cbPalette, int offPalette, int cScans, EntryTable data)
		: base(recordType, recordSize) {
		this.bounds = bounds;
		this.ihArgs = ihArgs;
		this.cbPalette = cbPalette;
		this.offPalette = offPalette;
		this.cScans = cScans;
		this.data = data;
	}

	protected ImageHeaderRecord(ImageHeaderRecord other)
		: base(other) {
		bounds = other.bounds;
		ihArgs = other.ihArgs;
		cbPalette = other.cbPalette;
		offPalette = other.offPalette;
		cScans = other.cScans;
		data = other.data;
	}

	protected override Type GetRuntimeType() {
		return typeof(ImageHeaderRecord);
	}

	public IntRect GetHeader() {
		return bounds;
	}

	public uint GetXResolution() {
		return ihArgs;
	}

	public uint GetYResolution() {
		return cbPalette;
	}

	public int GetBitDepth() {
		return offPalette;
	}

	public int GetColorType() {
		return cScans;
	}

	public EntryTable GetExtra() {
		return data;
	}

	/// <summary>
	/// The read order decides which field each value lands in: ihArgs, cbPalette, offPalette,
	/// cScans, then data.
	/// </summary>
	public static ImageHeaderRecord Read3(Stream fileStream, ResourceContext2 recordType, uint recordSize) {
		IntRect bounds = IntRect.Read(fileStream);
		uint ihArgs = StreamExtensions5.ReadUInt32(fileStream);
		uint cbPalette = StreamExtensions5.ReadUInt32(fileStream);
		int offPalette = StreamExtensions5.ReadInt32(fileStream);
		int cScans = StreamExtensions5.ReadInt32(fileStream);
		EntryTable data = EntryTable.Read(fileStream);

		return new(recordType, recordSize, bounds, ihArgs, cbPalette, offPalette, cScans, data);
	}

	public override string ToString() {
		var result = new StringBuilder(87);
		result.Append(ResourceStrings.ResolveString(1898436398));
		result.Append(ResourceStrings.ResolveString(1898437097));

		// AppendFields here always returns true, so a space always precedes the closing brace.
		if (AppendFields(result))
			result.Append(' ');

		result.Append('}');

		return result.ToString();
	}

	protected override bool AppendFields(StringBuilder result) {
		bool mustAppendComma = base.AppendFields(result);

		// The separator is added only when the base class has written fields of its own.
		if (mustAppendComma)
			result.Append(ResourceStrings.ResolveString(1898437567));

		result.Append(ResourceStrings.ResolveString(1898438463));
		result.Append(GetHeader().ToString());
		result.Append(ResourceStrings.ResolveString(1898436372));
		result.Append(GetXResolution());
		result.Append(ResourceStrings.ResolveString(1898436355));
		result.Append(GetYResolution());
		result.Append(ResourceStrings.ResolveString(1898436440));
		result.Append(GetBitDepth());
		result.Append(ResourceStrings.ResolveString(1898436425));
		result.Append(GetColorType());
		result.Append(ResourceStrings.ResolveString(1898437898));
		result.Append(GetExtra());

		return true;
	}

	#region Equals, GetHashCode, operator == and operator !=

	public static bool operator !=(ImageHeaderRecord? left, ImageHeaderRecord? right) {
		return !(left == right);
	}

	public static bool operator ==(ImageHeaderRecord? left, ImageHeaderRecord? right) {
		// ReferenceEquals covers two nulls. A null left operand with a non-null right yields
		// false.
		return ReferenceEquals(left, right) || left is not null && left.Equals(right);
	}

	public override int GetHashCode() {
		int hashCode = base.GetHashCode();

		// unchecked lets the multiply-and-add wrap on overflow instead of throwing in checked
		// builds.
		unchecked {
			hashCode = hashCode * -1521134295 + EqualityComparer<IntRect>.Default.GetHashCode(bounds);
			hashCode = hashCode * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(ihArgs);
			hashCode = hashCode * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(cbPalette);
			hashCode = hashCode * -1521134295 + EqualityComparer<int>.Default.GetHashCode(offPalette);
			hashCode = hashCode * -1521134295 + EqualityComparer<int>.Default.GetHashCode(cScans);
			hashCode = hashCode * -1521134295 + EqualityComparer<EntryTable>.Default.GetHashCode(data);
		}

		return hashCode;
	}

	public override bool Equals(object? obj) {
		// Any object that is not an ImageHeaderRecord arrives at the typed Equals as null.
		return Equals(obj as ImageHeaderRecord);
	}

	[SuppressMessage("Minor Code Smell", "S1206:\"Equals(Object)\" and \"GetHashCode()\" should be overridden in pairs", Justification = "Bug in rule. Both GetHashCode and Equals are defined.")]
	public sealed override bool Equals(Box? other) {
		// Routes through Equals(object), so a Box of another record type reaches the typed
		// comparison as null.
		return this.Equals((object?)other);
	}

	public bool Equals(ImageHeaderRecord? other) {
		// Reference identity short-circuits. Otherwise the base state and every field must match.
		return ReferenceEquals(this, other) || base.Equals(other)
			&& EqualityComparer<IntRect>.Default.Equals(bounds, other.bounds)
			&& EqualityComparer<uint>.Default.Equals(ihArgs, other.ihArgs)
			&& EqualityComparer<uint>.Default.Equals(cbPalette, other.cbPalette)
			&& EqualityComparer<int>.Default.Equals(offPalette, other.offPalette)
			&& EqualityComparer<int>.Default.Equals(cScans, other.cScans)
			&& EqualityComparer<EntryTable>.Default.Equals(data, other.data);
	}

	#endregion

	public override ImageHeaderRecord Copy() {
		// The copy constructor assigns each field from this instance.
		return new ImageHeaderRecord(this);
	}
}
