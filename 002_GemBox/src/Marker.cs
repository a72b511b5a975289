/*
 * Represents a select-object record that carries an object index. It is built with a fixed size of
 * 12, read from a stream, written back as one unsigned integer, and applied by passing the index
 * to the graphics state tracker. It is compared, hashed and copied by value.
 */
using System;
using System.IO;
using System.Text;

internal sealed partial class Marker : Box {
	private Marker(ResourceContext2 type, uint size, uint objectIndex) : base(type, size) {
		this.objectIndex = objectIndex;
	}
	protected Marker(Marker other) : base(other) {
		objectIndex = other.objectIndex;
	}
	protected override Type GetRuntimeType() {
		return typeof(Marker);
	}
	public uint GetObjectIndex() {
		return objectIndex;
	}
	public static Marker CreateSelectObject(uint objectIndex) {
		return new Marker(ResourceContext2.EMR_SELECTOBJECT, 12U, objectIndex);
	}
	public static Marker ReadSelectObject(Stream stream, ResourceContext2 type, uint size) {
		uint index = StreamExtensions5.ReadUInt32(stream);
		// Zero is rejected only when reading; CreateSelectObject accepts any value.
		if (index == 0) {
			throw new DocumentException("The object index must be greater than zero.");
		}
		return new Marker(type, size, index);
	}
	protected override void WriteData(Stream stream) {
		StreamExtensions5.WriteUInt32(stream, GetObjectIndex());
	}
	public override void Apply(GraphicsStateTracker tracker) {
		tracker.ApplyObject(GetObjectIndex());
	}
	public override string ToString() {
		StringBuilder builder = new StringBuilder("{ ");
		builder.Append("TYPE=");
		// AppendFields always returns true, so a space always comes before the closing brace.
		if (AppendFields(builder)) {
			builder.Append(' ');
		}
		builder.Append('}');
		return builder.ToString();
	}
	protected override bool AppendFields(StringBuilder builder) {
		if (base.AppendFields(builder)) {
			builder.Append(" | ");
		}
		builder.Append("OBJECT_INDEX=");
		builder.Append(GetObjectIndex().ToString());
		return true;
	}
	public static bool operator !=(Marker left, Marker right) {
		return !(left == right);
	}
	public static bool operator ==(Marker left, Marker right) {
		// Two nulls are equal, and a null left side against a non-null right side is unequal
		// without calling Equals.
		return ReferenceEquals(left, right) || !ReferenceEquals(left, null) && left.Equals(right);
	}
	public override int GetHashCode() {
		return base.GetHashCode() * -1521134295 + System.Collections.Generic.EqualityComparer<uint>.Default.GetHashCode(objectIndex);
	}
	public override bool Equals(object obj) {
		return Equals(obj as Marker);
	}
	/// <summary>
	/// Routing through the object overload means that any Box which is not a Marker arrives in
	/// Equals(Marker) as null.
	/// </summary>
	public sealed override bool Equals(Box other) {
		return Equals((object)other);
	}
	public bool Equals(Marker other) {
		return ReferenceEquals(this, other) || base.Equals(other) && System.Collections.Generic.EqualityComparer<uint>.Default.Equals(objectIndex, other.objectIndex);
	}
	public override Marker Copy() {
		return new Marker(this);
	}
}
