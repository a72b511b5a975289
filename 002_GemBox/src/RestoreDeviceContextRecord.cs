/*
 * EMF EMR_RESTOREDC record holding one signed 32-bit saved device context value. It is built
 * either by Create or by reading that integer from a stream, and it writes the integer back. On
 * replay it passes the value to the handler's RestoreState. Equality, hashing and ToString cover
 * the base record plus this value, and Copy duplicates it via the copy constructor.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;

internal sealed class RestoreDeviceContextRecord : Box {
	private readonly int savedDc;

	private RestoreDeviceContextRecord(ResourceContext2 recordType, uint recordSize, int savedDc)
		: base(recordType, recordSize) {
		this.savedDc = savedDc;
	}

	protected RestoreDeviceContextRecord(RestoreDeviceContextRecord other)
		: base(other) {
		savedDc = other.savedDc;
	}

	protected override Type GetRuntimeType() {
		return typeof(RestoreDeviceContextRecord);
	}

	public int GetSavedDepth() {
		return savedDc;
	}

	public static RestoreDeviceContextRecord Create(int savedDc) {
		// 12 bytes: the EMF record type and size fields plus the four-byte value.
		return new(ResourceContext2.EMR_RESTOREDC, 12, savedDc);
	}

	public static RestoreDeviceContextRecord Read2(Stream fileStream, ResourceContext2 recordType, uint recordSize) {
		// The payload is a single Int32, since the record type and size arrive already read.
		int savedDc = StreamExtensions5.ReadInt32(fileStream);

		return new(recordType, recordSize, savedDc);
	}

	protected override void __nbed1cf21110f12aea916a81a(Stream fileStream) {
		// Writes only the payload value.
		StreamExtensions5.WriteInt32(fileStream, GetSavedDepth());
	}

	public override void __nea8dcac322bcebc51ac1b747(GraphicsStateTracker recordHandler) {
		// Replays the record by passing the stored value to RestoreState.
		recordHandler.RestoreState(GetSavedDepth());
	}

	public override string ToString() {
		var result = new StringBuilder(85);
		result.Append(ResourceStrings.ResolveString(1898434413));
		result.Append(ResourceStrings.ResolveString(1898437097));

		// AppendFields always returns true here, so a space always precedes the closing brace.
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

		result.Append(ResourceStrings.ResolveString(1898434456));
		result.Append(GetSavedDepth());

		return true;
	}

	#region Equals, GetHashCode, operator == and operator !=

	public static bool operator !=(RestoreDeviceContextRecord? left, RestoreDeviceContextRecord? right) {
		return !(left == right);
	}

	public static bool operator ==(RestoreDeviceContextRecord? left, RestoreDeviceContextRecord? right) {
		return ReferenceEquals(left, right) || left is not null && left.Equals(right);
	}

	public override int GetHashCode() {
		int hashCode = base.GetHashCode();

		unchecked {
			// unchecked lets the hash wrap on overflow instead of throwing.
			hashCode = hashCode * -1521134295 + EqualityComparer<int>.Default.GetHashCode(savedDc);
		}

		return hashCode;
	}

	public override bool Equals(object? obj) {
		return Equals(obj as RestoreDeviceContextRecord);
	}

	[SuppressMessage("Minor Code Smell", "S1206:\"Equals(Object)\" and \"GetHashCode()\" should be overridden in pairs", Justification = "Bug in rule. Both GetHashCode and Equals are defined.")]
	public sealed override bool Equals(Box? other) {
		// Routes through Equals(object), so a Box of another type reaches the typed Equals as
		// null.
		return this.Equals((object?)other);
	}

	public bool Equals(RestoreDeviceContextRecord? other) {
		// Reference identity short-circuits. Otherwise the base state and savedDc must match.
		return ReferenceEquals(this, other) || base.Equals(other) && EqualityComparer<int>.Default.Equals(savedDc, other.savedDc);
	}

	#endregion

	public override RestoreDeviceContextRecord Copy() {
		return new RestoreDeviceContextRecord(this);
	}
}
