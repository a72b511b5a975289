/*
 * Pairs a Brush4 color with the kind, id, start and length kept by DrawingElement. ReadFrom builds
 * a record from four stream bytes, and rendering clears the target to that color. ToString,
 * equality, hashing, Clone and Deconstruct each extend the base fields with the color.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

/// <summary>
/// Represents a palette entry in a CPAL color table.
/// </summary>
internal sealed class TableRecord : DrawingElement, IEquatable<TableRecord>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly Brush4 _color;

	public TableRecord(ElementKind kind, ushort id, uint start, uint length, Brush4 color) : base(kind, id, start, length) { this._color = color; }

	/// <summary>
	/// Copies the base fields and the color; Clone relies on it.
	/// </summary>
	protected TableRecord(TableRecord other) : base((DrawingElement)other)
	{
		this._color = other._color;
	}

	protected override Type GetRuntimeType() { return typeof(TableRecord); }

	/// <summary>
	/// Gets the color of this entry.
	/// </summary>
	public Brush4 GetTag() => _color;

	/// <summary>
	/// Reads an entry from the specified stream.
	/// </summary>
	public static TableRecord ReadFrom(Stream stream, ElementKind kind, ushort id, uint start, uint length)
	{
		// ReadByte returns -1 at the end of the stream, and the byte cast turns that into 255, so
		// a short stream gives 255 components instead of an error.
		byte first = (byte)stream.ReadByte();
		byte second = (byte)stream.ReadByte();
		byte third = (byte)stream.ReadByte();
		byte fourth = (byte)stream.ReadByte();

		// Bytes go to Brush4 in reverse read order: reading 10, 20, 30, 40 gives Brush4(40, 30,
		// 20, 10).
		var color = new Brush4(fourth, third, second, first);

		return new TableRecord(kind, id, start, length, color);
	}

	public override void __nea8dcac322bcebc51ac1b747(RenderState4 state)
	{
		state.GetTarget().Clear(this.GetTag());
	}

	public override string ToString()
	{
		var builder = new StringBuilder(ResourceStrings.ResolveString(1898433993));
		builder.Append(ResourceStrings.ResolveString(1898437097));

		// AppendFields here always returns true, so a space always comes before the closing brace.
		if (this.AppendFields(builder))
			builder.Append(' ');

		builder.Append('}');

		return builder.ToString();
	}

	protected override bool AppendFields(StringBuilder builder)
	{
		// A separator is written only when the base class appended fields.
		if (base.AppendFields(builder))
			builder.Append(ResourceStrings.ResolveString(1898437567));

		builder.Append(ResourceStrings.ResolveString(1898434469));
		builder.Append(this.GetTag().ToString());

		return true;
	}

	public static bool operator !=(
		TableRecord left,
		TableRecord right) => !(left == right);

	/// <summary>
	/// Two nulls are equal through ReferenceEquals. Otherwise left must be non-null, and Equals
	/// decides by comparing the base fields and then the color.
	/// </summary>
	public static bool operator ==(
		TableRecord left,
		TableRecord right) => ReferenceEquals(left, right) || !ReferenceEquals(left, null) && left.Equals(right);

	/// <inheritdoc />
	public override int GetHashCode()
	{
		// Combines the base hash with the color hash, the same two parts that Equals compares.
		int hashCode = base.GetHashCode() * -1521134295 + EqualityComparer<Brush4>.Default.GetHashCode(this._color);

		return hashCode;
	}

	/// <inheritdoc />
	public override bool Equals(object obj) => Equals(obj as TableRecord);

	/// <inheritdoc />
	public sealed override bool Equals(DrawingElement other) => ((object)this).Equals((object)other);

	/// <inheritdoc />
	public bool Equals(TableRecord other)
		=> ReferenceEquals(this, other) ||
		base.Equals((DrawingElement)other) &&
		EqualityComparer<Brush4>.Default.Equals(this._color, other._color);

	/// <inheritdoc />
	public override TableRecord Clone() => new TableRecord(this);

	/// <summary>
	/// Returns the values in the order of the public constructor's parameters.
	/// </summary>
	public void Deconstruct(out ElementKind kind, out ushort id, out uint start, out uint length, out Brush4 color)
	{
		kind = this.aoed();
		id = this.aoee();
		start = this.aoeg();
		length = this.aoei();
		color = this.GetTag();
	}
}
