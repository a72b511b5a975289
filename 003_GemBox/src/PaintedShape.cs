/*
 * Immutable drawing record that adds a layer number, a mode and fill and stroke values to the
 * fields DrawingObject holds. Cloning goes through the copy constructor. Equality, hashing,
 * ToString and GetParts all cover the base fields plus these four, and WriteBody serializes the
 * four after the base content. Drawing paints the context's embedded picture, if there is one,
 * into the stroke value taken as a clip region.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

internal sealed class PaintedShape : DrawingObject, IEquatable<PaintedShape>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly uint layer;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly FontUnit mode;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly PageMargins2 fill;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly PageMargins2 stroke;

	/// <summary>
	/// The first four arguments go to DrawingObject; the rest fill this class's read-only fields.
	/// </summary>
	public PaintedShape(Anchor2 anchor, ushort value, uint size, uint length, uint layer, FontUnit mode, PageMargins2 fill, PageMargins2 stroke)
		: base(anchor, value, size, length)
	{
		this.layer = layer;
		this.mode = mode;
		this.fill = fill;
		this.stroke = stroke;
	}

	/// <summary>
	/// Used by Clone; each field is assigned from the original.
	/// </summary>
	protected PaintedShape(PaintedShape original)
		: base(original)
	{
		layer = original.layer;
		mode = original.mode;
		fill = original.fill;
		stroke = original.stroke;
	}

	protected override Type GetRecordType()
	{
		return typeof(PaintedShape);
	}

	public uint GetLayer() { return layer; }

	public FontUnit GetMode() { return mode; }

	public PageMargins2 GetFill() { return fill; }

	public PageMargins2 GetStroke() { return stroke; }

	/// <summary>
	/// The byte is widened to ushort; size is 52 + 12 = 64 and length 52. Layer is 0, mode is
	/// Pixel, and the same region is converted for both fill and stroke.
	/// </summary>
	public static PaintedShape CreateDefault(ClipRegion region, byte b)
	{
		ushort value = b;
		uint width = 52u;
		return new PaintedShape((Anchor2)16411, value, width + 12, width, 0, FontUnit.Pixel, (PageMargins2)region, (PageMargins2)region);
	}

	public override void Draw(DrawingContext context)
	{
		// Only the low 8 bits of the ushort are passed on, so 0x1234 gives 0x34.
		context.ddjj(cmej() & 255u);
		// Nothing is drawn unless the context's current object is an EmbeddedPicture.
		if (!(context.devf is EmbeddedPicture picture)) { return; }
		context.ddix().DrawImage(picture, (ClipRegion)GetStroke());
	}

	protected override void WriteBody(Stream stream)
	{
		// The layer is written as a little-endian uint32 and followed by mode, fill and stroke;
		// this order is the serialized layout.
		StreamExtensions.WriteUInt32LE(stream, GetLayer());
		StreamExtensions.yzu<FontUnit>(stream, GetMode());
		GetFill().Write(stream);
		GetStroke().Write(stream);
	}

	public override string ToString()
	{
		var builder = new StringBuilder(StringTable.GetLabel(-535616379));
		builder.Append(StringTable.GetLabel(-535621294));
		// AppendDetails in this class always returns true, so the space before '}' is always
		// added.
		if (AppendDetails(builder))
		{
			builder.Append(' ');
		}
		builder.Append('}');
		return builder.ToString();
	}

	protected override bool AppendDetails(StringBuilder builder)
	{
		// The separator goes in only when the base class wrote details of its own.
		if (base.AppendDetails(builder))
		{
			builder.Append(StringTable.GetLabel(-535621664));
		}
		builder.Append(StringTable.GetLabel(-535616331));
		builder.Append(GetLayer().ToString());
		builder.Append(StringTable.GetLabel(-535616304));
		builder.Append(GetMode().ToString());
		builder.Append(StringTable.GetLabel(-535616317));
		builder.Append(GetFill().ToString());
		builder.Append(StringTable.GetLabel(-535616266));
		builder.Append(GetStroke().ToString());
		return true;
	}

	public static bool operator !=(PaintedShape left, PaintedShape right)
	{
		return !(left == right);
	}

	public static bool operator ==(PaintedShape left, PaintedShape right)
	{
		// Two nulls compare equal; a null left operand with a non-null right one is unequal and
		// never calls Equals.
		return (object)left == (object)right || (object)left != null && left.Equals(right);
	}

	public override int GetHashCode()
	{
		// Combines the base hash with the same four fields that Equals compares, using a fixed
		// multiplier, so equal shapes hash alike; overflow wraps in C#'s default unchecked
		// arithmetic.
		return (((base.GetHashCode() * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(layer)) * -1521134295 + EqualityComparer<FontUnit>.Default.GetHashCode(mode)) * -1521134295 + EqualityComparer<PageMargins2>.Default.GetHashCode(fill)) * -1521134295 + EqualityComparer<PageMargins2>.Default.GetHashCode(stroke);
	}

	public override bool Equals(object obj)
	{
		return Equals(obj as PaintedShape);
	}

	/// <summary>
	/// Routes through the object overload, where 'as' turns any other DrawingObject subtype into
	/// null.
	/// </summary>
	public sealed override bool Equals(DrawingObject other)
	{
		return Equals((object)other);
	}

	public bool Equals(PaintedShape other)
	{
		// Reference equality short-circuits; otherwise the base fields are compared first, then
		// layer, mode, fill and stroke.
		return (object)this == (object)other || base.Equals((DrawingObject)other) && EqualityComparer<uint>.Default.Equals(layer, other.layer) && EqualityComparer<FontUnit>.Default.Equals(mode, other.mode) && EqualityComparer<PageMargins2>.Default.Equals(fill, other.fill) && EqualityComparer<PageMargins2>.Default.Equals(stroke, other.stroke);
	}

	public override DrawingObject Clone() { return new PaintedShape(this); }

	/// <summary>
	/// Reads the four base values through their accessors, then this class's four fields.
	/// </summary>
	public void GetParts(out Anchor2 anchor, out ushort value, out uint size, out uint length, out uint layer, out FontUnit mode, out PageMargins2 fill, out PageMargins2 stroke)
	{
		anchor = cmei();
		value = cmej();
		size = cmel();
		length = cmen();
		layer = GetLayer();
		mode = GetMode();
		fill = GetFill();
		stroke = GetStroke();
	}
}
