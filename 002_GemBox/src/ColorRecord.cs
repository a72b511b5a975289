/*
 * Drawing record whose four-byte payload is either a color or an index, chosen by bit 0x8000 of
 * its flags. Read, the payload writer and the render method each test that bit to decide which
 * field to use, and the unused field keeps a default. Equality, hashing and cloning build on the
 * base element's and add the color and index.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

internal sealed class ColorRecord : DrawingElement, IEquatable<ColorRecord>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Brush4 color;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly uint index;

	public ColorRecord(
		ElementKind kind,
		ushort flags,
		uint length,
		uint declaredLength,
		Brush4 color,
		uint index)
		: base(
			kind,
			flags,
			length,
			declaredLength)
	{
		this.color = color;
		this.index = index;
	}

	protected ColorRecord(
		ColorRecord original)
		: base(original)
	{
		this.color = original.color;
		this.index = original.index;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	protected override Type GetActualType()
		=> typeof(ColorRecord);

	/// <summary>
	/// Keeps only the low eight bits of the flags, which is the byte passed to CreateColor or
	/// CreateIndexed: flags 0x8005 gives 5.
	/// </summary>
	public byte GetFlagsByte()
		=> (byte)this.aoee();

	public Brush4 GetColor()
		=> this.color;

	public uint GetIndex()
		=> this.index;

	/// <summary>
	/// Sets bit 0x8000 so the color is used, and value 0x05 becomes flags 0x8005. The index is left
	/// at 0.
	/// </summary>
	public static ColorRecord CreateColor(
		byte value,
		Brush4 color)
		=> new ColorRecord(
			ElementKind.FillPath,
			(ushort)(0x8000 | value),
			16u,
			4u,
			color,
			0u);

	/// <summary>
	/// A byte never reaches bit 0x8000, so the record is in index mode and the color stays at
	/// default(Brush4).
	/// </summary>
	public static ColorRecord CreateIndexed(
		byte value,
		uint index)
		=> new ColorRecord(
			ElementKind.FillPath,
			(ushort)value,
			16u,
			4u,
			default(Brush4),
			index);

	public static ColorRecord Read(
		Stream stream,
		ElementKind kind,
		ushort flags,
		uint length,
		uint declaredLength)
	{
		// Bit 0x8000 of the flags sets the payload layout; the other field keeps its starting
		// value, Brush4.jei or 0.
		bool isColor = (flags & 0x8000) != 0;
		Brush4 color = Brush4.jei;
		uint index = 0u;

		if (isColor)
		{
			// Bytes are stored as blue, green, red, alpha, while Brush4 takes alpha, red, green,
			// blue, so the order is reversed here.
			byte blue = (byte)stream.ReadByte();
			byte green = (byte)stream.ReadByte();
			byte red = (byte)stream.ReadByte();
			byte alpha = (byte)stream.ReadByte();
			color = new Brush4(alpha, red, green, blue);
		}
		else
		{
			index = StreamExtensions5.ReadUInt32(stream);
		}

		return new ColorRecord(kind, flags, length, declaredLength, color, index);
	}

	protected override void __nbed1cf21110f12aea916a81a(
		Stream stream)
	{
		// Mirrors Read: the same bit selects the layout, and the color is split back into bytes in
		// blue, green, red, alpha order.
		if ((this.aoee() & 0x8000) != 0)
		{
			this.GetColor().jev(out byte alpha, out byte red, out byte green, out byte blue);
			stream.WriteByte(blue);
			stream.WriteByte(green);
			stream.WriteByte(red);
			stream.WriteByte(alpha);
			return;
		}

		StreamExtensions5.WriteUInt32(stream, this.GetIndex());
	}

	public override void __nea8dcac322bcebc51ac1b747(
		RenderState4 writer)
	{
		// The flags byte always goes first, then either the fill color or the index, and Flush
		// ends the record.
		writer.AddResource(this.GetFlagsByte());

		if ((this.aoee() & 0x8000) != 0)
			writer.SetFillBrush(this.GetColor());
		else
			writer.AddResource(this.GetIndex());

		writer.Flush();
	}

	public override string ToString()
	{
		var builder = new StringBuilder(ResourceStrings.ResolveString(1898431263));
		builder.Append(ResourceStrings.ResolveString(1898437097));

		// AppendFields here always returns true, so a space always comes before the closing brace.
		if (this.AppendFields(builder))
			builder.Append(' ');

		builder.Append('}');
		return builder.ToString();
	}

	protected override bool AppendFields(
		StringBuilder stringBuilder)
	{
		if (base.AppendFields(stringBuilder))
			stringBuilder.Append(ResourceStrings.ResolveString(1898437567));

		stringBuilder.Append(ResourceStrings.ResolveString(1898434020));
		stringBuilder.Append(this.GetFlagsByte().ToString());
		stringBuilder.Append(ResourceStrings.ResolveString(1898436150));
		stringBuilder.Append(this.GetColor().ToString());
		stringBuilder.Append(ResourceStrings.ResolveString(1898430998));
		stringBuilder.Append(this.GetIndex().ToString());
		return true;
	}

	public static bool operator !=(
		ColorRecord left,
		ColorRecord right)
		=> !(left == right);

	/// <summary>
	/// Two nulls compare equal through ReferenceEquals; a null left operand with a non-null right
	/// gives false without calling Equals.
	/// </summary>
	public static bool operator ==(
		ColorRecord left,
		ColorRecord right)
		=> ReferenceEquals(left, right) ||
		(!ReferenceEquals(left, null) && left.Equals(right));

	public override int GetHashCode()
		=> (base.GetHashCode() * -1521134295 + EqualityComparer<Brush4>.Default.GetHashCode(this.color)) * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(this.index);

	public override bool Equals(
		object obj)
		=> this.Equals(obj as ColorRecord);

	public sealed override bool Equals(
		DrawingElement other)
		=> this.Equals((object)other);

	public bool Equals(
		ColorRecord other)
		=> ReferenceEquals(this, other) || (base.Equals(other) && EqualityComparer<Brush4>.Default.Equals(this.color, other.color) && EqualityComparer<uint>.Default.Equals(this.index, other.index));

	public override ColorRecord Clone()
		=> new ColorRecord(
		this);

	public void Deconstruct(
		out ElementKind kind,
		out ushort flags,
		out uint length,
		out uint declaredLength,
		out Brush4 color,
		out uint index)
	{
		kind = this.aoed();
		flags = this.aoee();
		length = this.aoeg();
		declaredLength = this.aoei();
		color = this.GetColor();
		index = this.GetIndex();
	}
}
