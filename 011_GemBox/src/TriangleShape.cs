/*
 * Holds an immutable record block made of a color value, a measure unit, a content reference and a
 * vertex array, on top of the BlockHeader fields. Create builds one from three corners of a
 * rectangle, WriteBody serializes the fields in a fixed order, and value equality, hashing,
 * cloning and deconstruction all cover the same four fields plus the base ones. Copies made by the
 * copy constructor or CloneBlock share one vertex array with the source.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Numerics;
using System.Text;

internal sealed class TriangleShape : BlockHeader, IEquatable<TriangleShape>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly uint colorValue;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly MeasureUnit units;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ContentRef source;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Vector2[] vertices;

	public TriangleShape(ElementType type, ushort version, uint headerSize, uint dataLength, uint colorValue, MeasureUnit units, ContentRef source, Vector2[] vertices) : base(type, version,
			headerSize, dataLength)
	{
		this.colorValue = colorValue;
		this.units = units;
		this.source = source;
		this.vertices = vertices;
	}

	/// <summary>
	/// Copies field references only, so the clone and the original share the same vertices array.
	/// </summary>
	protected TriangleShape(TriangleShape other) : base(other)
	{
		colorValue = other.colorValue;
		units = other.units;
		source = other.source;
		vertices = other.vertices;
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected override Type GetTypeKey() => typeof(TriangleShape);

	public uint GetColorValue() => colorValue;

	public MeasureUnit GetUnits() => units;

	public ContentRef GetSource() => source;

	public Vector2[] GetVertices() => vertices;

	public static TriangleShape Create(DoubleRect bounds, byte version)
	{
		var shortVersion = (ushort)version;
		var points = new[]
		{
			bounds.GetCorner1(), bounds.GetCorner2(), bounds.GetCorner3()
		};
		// Create uses a fixed 52-byte data length and a header size of 64, with color 0 and pixel
		// units.
		uint size = 52;
		return new TriangleShape(ElementType.TwoCurve,
			shortVersion, size + 12,
			size, 0,
			MeasureUnit.Pixel, (ContentRef)bounds,
			points);
	}

	/// <summary>
	/// Only the low 8 bits of the version reach the visitor, so version 0x0105 is passed as 5.
	/// </summary>
	public override void Accept(RecordBase visitor) => visitor.VisitShape(Version() & 255u);

	/// <summary>
	/// Body layout: color, units, source, vertex count, then each vertex as X and Y singles;
	/// readers must use this same order.
	/// </summary>
	protected override void WriteBody(System.IO.Stream stream)
	{
		BinaryIO.WriteUInt32(stream, GetColorValue());
		BinaryIO.WriteEnum(stream, GetUnits());
		GetSource().WriteTo(stream);
		BinaryIO.WriteUInt32(stream, (uint)GetVertices().Length);
		foreach (var vertex in GetVertices())
		{
			BinaryIO.WriteSingle(stream, vertex.X);
			BinaryIO.WriteSingle(stream, vertex.Y);
		}
	}

	public override string ToString()
	{
		var builder = new StringBuilder(StringLookup.Get(-1326004588))
			.Append(StringLookup.Get(-1325992996));
		// This override always returns true, so the text always ends with a space before the
		// closing brace.
		if (AppendFields(builder))
			builder.Append(' ');
		return builder.Append('}').ToString();
	}

	protected override bool AppendFields(StringBuilder builder)
	{
		// A separator goes in only when the base wrote fields of its own.
		if (base.AppendFields(builder))
			builder.Append(StringLookup.Get(-1325994642));
		builder.Append(StringLookup.Get(-1326004677)).Append(GetColorValue());
		builder.Append(StringLookup.Get(-1326004642)).Append(GetUnits());
		builder.Append(StringLookup.Get(-1326004659)).Append(GetSource());
		// Appending the array writes its type name, not the vertex values.
		builder.Append(StringLookup.Get(-1326004594)).Append(GetVertices());
		return true;
	}

	public static bool operator !=(TriangleShape left, TriangleShape right) => !(left == right);

	/// <summary>
	/// Two nulls are equal; a null left side with a non-null right side is not.
	/// </summary>
	public static bool operator ==(TriangleShape left, TriangleShape right)
	{
		return
			ReferenceEquals(left, right) ||
			(object)left != null && left.Equals(right);
	}

	public override int GetHashCode()
	{
		// Unchecked lets the multiply-and-add wrap on overflow instead of throwing.
		unchecked
		{
			var hash = base.GetHashCode();
			hash = hash * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(colorValue);
			hash = hash * -1521134295 + EqualityComparer<MeasureUnit>.Default.GetHashCode(units);
			hash = hash * -1521134295 + EqualityComparer<ContentRef>.Default.GetHashCode(source);
			// The default comparer hashes arrays by reference, so equal vertices in separate
			// arrays usually give different hashes.
			hash = hash * -1521134295 + EqualityComparer<Vector2[]>.Default.GetHashCode(vertices);
			return hash;
		}
	}

	/// <summary>
	/// Any object that is not a TriangleShape reaches Equals(TriangleShape) as null.
	/// </summary>
	public override bool Equals(object obj) => Equals(obj as TriangleShape);

	/// <summary>
	/// Routes through Equals(object), so a BlockHeader of another type is handled as null.
	/// </summary>
	public sealed override bool Equals(BlockHeader other) => Equals((object)other);

	/// <summary>
	/// Vertices match only when both shapes hold the same array instance, as with a clone.
	/// </summary>
	public bool Equals(TriangleShape other)
	{
		return
			ReferenceEquals(this, other) ||
			base.Equals(other) &&
			EqualityComparer<uint>.Default.Equals(colorValue, other.colorValue) &&
			EqualityComparer<MeasureUnit>.Default.Equals(units, other.units) &&
			EqualityComparer<ContentRef>.Default.Equals(source, other.source) &&
			EqualityComparer<Vector2[]>.Default.Equals(vertices, other.vertices);
	}

	public override TriangleShape CloneBlock() => new TriangleShape(this);

	public void Deconstruct(out ElementType type, out ushort version, out uint headerSize, out uint dataLength, out uint colorValue, out MeasureUnit units,
			out ContentRef source, out Vector2[] vertices)
	{
		type = BlockType();
		version = Version();
		headerSize = HeaderSize();
		dataLength = DataLength();
		colorValue = GetColorValue();
		units = GetUnits();
		source = GetSource();
		vertices = GetVertices();
	}
}
