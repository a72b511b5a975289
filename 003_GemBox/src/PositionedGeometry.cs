/*
 * Drawing object that adds a two-float offset to the base anchor, flags and sizes. Read takes the
 * offset as two little-endian singles, x then y, from a stream positioned after the common values
 * the caller has already read. ApplyTo applies the offset to the drawing context as a scale
 * transform. Equality, hashing, cloning, deconstruction and the text form all include the offset
 * along with the base fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using System.Text;

internal sealed class PositionedGeometry : DrawingObject, IEquatable<PositionedGeometry>
{
	private readonly Vector2 offset;

	public PositionedGeometry(Anchor2 anchor, ushort flags, uint size, uint dataSize, Vector2 offset) : base(anchor, flags, size, dataSize)
	{
		this.offset = offset;
	}

	private PositionedGeometry(PositionedGeometry other) : base(other)
	{
		offset = other.offset;
	}

	protected override Type RuntimeType() => typeof(PositionedGeometry);

	public Vector2 GetOffset() => offset;

	public static PositionedGeometry Read(Stream stream, Anchor2 anchor, ushort flags, uint size, uint dataSize)
	{
		float x = StreamExtensions.ReadSingleLE(stream);
		float y = StreamExtensions.ReadSingleLE(stream);
		return new PositionedGeometry(anchor, flags, size, dataSize, new Vector2(x, y));
	}

	public override void ApplyTo(DrawingContext context)
	{
		// The vector is used as scale factors, so an offset of (2, 0.5) scales x by 2 and y by
		// 0.5.
		context.Transform(Matrix3x2.CreateScale(GetOffset()));
	}

	public override string ToString()
	{
		StringBuilder builder = new StringBuilder(StringTable.GetLabel(-535613974));
		builder.Append(StringTable.GetLabel(-535621294));
		// The override below always returns true, so a space always comes before the closing
		// brace.
		if (AppendFields(builder))
			builder.Append(' ');
		builder.Append('}');
		return builder.ToString();
	}

	protected override bool AppendFields(StringBuilder builder)
	{
		// The separator is added only when the base wrote fields, so the offset never follows a
		// stray separator.
		if (base.AppendFields(builder))
			builder.Append(StringTable.GetLabel(-535621664));
		builder.Append(StringTable.GetLabel(-535614188));
		builder.Append(GetOffset().ToString());
		return true;
	}

	public static bool operator !=(PositionedGeometry left, PositionedGeometry right) => !(left == right);

	public static bool operator ==(PositionedGeometry left, PositionedGeometry right)
	{
		// Two nulls compare equal; a null on the left compares unequal to any instance without
		// calling Equals.
		return ReferenceEquals(left, right) || !ReferenceEquals(left, null) && left.Equals(right);
	}

	public override int GetHashCode()
	{
		// The offset hash is mixed into the base hash with a multiplier, so objects that differ
		// only in offset usually get different hashes.
		return base.GetHashCode() * -1521134295 + EqualityComparer<Vector2>.Default.GetHashCode(offset);
	}

	public override bool Equals(object obj) => Equals(obj as PositionedGeometry);

	public sealed override bool Equals(DrawingObject other) => Equals((object)other);

	public bool Equals(PositionedGeometry other)
	{
		return ReferenceEquals(this, other) || base.Equals(other) && EqualityComparer<Vector2>.Default.Equals(offset, other.offset);
	}

	public override DrawingObject Clone() => new PositionedGeometry(this);

	public void Deconstruct(out Anchor2 anchor, out ushort flags, out uint size, out uint dataSize, out Vector2 offset)
	{
		anchor = GetAnchor();
		flags = GetFlags();
		size = GetSize();
		dataSize = GetDataSize();
		offset = GetOffset();
	}
}
