/*
 * Record-style type that pairs a width and height with a stroke source and a paint resource key.
 * Read and WriteTo move it through a stream as two uint32 values followed by the stroke and the
 * paint, each in its own format. ApplyTo builds a Stroke from the stroke's pen style and the
 * paint's brush on first use, caches it in pen, and sets it as the clip pen on a render state.
 * Equality, hashing and cloning include that cached pen.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using GemBox.Pdf.Objects;

internal sealed class StrokeStyle : RecordBase, IEquatable<StrokeStyle>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Stroke? pen;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly uint width, height;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly StrokeSource stroke;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ResourceKey paint;
	public StrokeStyle(uint width, uint height, StrokeSource stroke, ResourceKey paint)
	{
		this.width = width;
		this.height = height;
		this.stroke = stroke;
		this.paint = paint;
	}

	/// <summary>
	/// Used by Clone; it copies the cached pen along with the four stored fields.
	/// </summary>
	protected StrokeStyle(StrokeStyle original)
	{
		pen = original.pen;
		width = original.width;
		height = original.height;
		stroke = original.stroke;
		paint = original.paint;
	}

	protected Type GetEqualityType()
	{
		return typeof(StrokeStyle);
	}

	[SpecialName]
	public uint GetSize()
	{
		// Adds 8 bytes for the two uint32 fields to the sizes reported by stroke and paint, e.g. 8
		// + 20 + 12 = 40.
		return GetStroke().GetSize() + GetPaint().GetSize() + ((uint)sizeof(uint) * 2u);
	}

	public uint GetWidth()
	{
		return width;
	}

	public uint GetHeight()
	{
		return height;
	}

	public StrokeSource GetStroke()
	{
		return stroke;
	}

	public ResourceKey GetPaint()
	{
		return paint;
	}

	/// <summary>
	/// Fields are read in the same order WriteTo writes them, so changing one order without the
	/// other breaks round-tripping.
	/// </summary>
	public static StrokeStyle Read(Stream stream)
	{
		var width = StreamExtensions5.ReadUInt32(stream);
		var height = StreamExtensions5.ReadUInt32(stream);
		var stroke = StrokeSource.Read(stream);
		var paint = ResourceKey.Deserialize(stream);
		return new StrokeStyle(width, height, stroke, paint);
	}

	public void ApplyTo(RenderState4 state)
	{
		// The Stroke is built once; since every other field is readonly, the cached pen stays
		// consistent with them.
		if (pen == null)
		{
			var brush = this.GetPaint().GetSource().GetBrush();
			var source = this.GetStroke();
			var penStyle = this.GetStroke().GetPenStyle();
			var lineCap = penStyle.GetEndCap();
			StrokeCap cap;
			// Any cap other than Square or Round maps to Flat.
			switch (lineCap)
			{
				case LineCap2.Square:
					{
						cap = StrokeCap.Square;
						break;
					}

				case LineCap2.Round:
					{
						cap = StrokeCap.Round;
						break;
					}

				default:
					{
						cap = StrokeCap.Flat;
						break;
					}
			}

			var endCap = cap;
			StrokeJoin join;
			var lineJoin = penStyle.GetJoin();
			// Any join other than Bevel or Round falls back to Miter.
			switch (lineJoin)
			{
				case LineJoin3.Bevel:
					{
						join = StrokeJoin.Bevel;
						break;
					}

				case LineJoin3.Round:
					{
						join = StrokeJoin.Round;
						break;
					}

				default:
					{
						join = StrokeJoin.Miter;
						break;
					}
			}

			var strokeJoin = join;
			// The miter limit is clamped to at least 1, so 0.5 becomes 1 while 4 stays 4.
			var miterLimit = Math.Max(penStyle.GetMiterLimit(), 1f);
			DashPattern dashPattern;
			// Dash values are widened to double with a phase of 0; when there is no dashed line,
			// the default DashPattern is used.
			if (penStyle.GetDashedLine() != null)
				dashPattern = new DashPattern(penStyle.GetDashedLine().GetValues().Select(x => (double)x).ToArray(), 0);
			else
				dashPattern = default;

			// The line width comes from the stroke source, not from this record's width field.
			pen = new Stroke(brush, (double)source.GetWidth(), endCap, strokeJoin, (double)miterLimit, dashPattern);
		}

		state.SetClipPen(pen.Value);
	}

	public void WriteTo(Stream stream)
	{
		StreamExtensions5.WriteUInt32(stream, this.GetWidth());
		StreamExtensions5.WriteUInt32(stream, this.GetHeight());
		this.GetStroke().WriteTo(stream);
		this.GetPaint().Serialize(stream);
	}

	public override string ToString()
	{
		var builder = new StringBuilder(ResourceStrings.ResolveString(1898432313));
		builder.Append("{ ");
		if (AppendFields(builder))
			builder.Append(' ');
		builder.Append('}');
		return builder.ToString();
	}

	/// <summary>
	/// Appends each label from ResourceStrings before its value; EnsureSufficientExecutionStack
	/// throws rather than overflowing when nested values format themselves deeply. Returning true
	/// makes ToString add a space before the closing brace.
	/// </summary>
	protected bool AppendFields(StringBuilder builder)
	{
		RuntimeHelpers.EnsureSufficientExecutionStack();
		builder.Append(ResourceStrings.ResolveString(1898430724));
		builder.Append(this.GetSize().ToString());
		builder.Append(ResourceStrings.ResolveString(1898435149));
		builder.Append(this.GetWidth().ToString());
		builder.Append(ResourceStrings.ResolveString(1898430464));
		builder.Append(this.GetHeight().ToString());
		builder.Append(ResourceStrings.ResolveString(1898432297));
		builder.Append((object)this.GetStroke());
		builder.Append(ResourceStrings.ResolveString(1898432340));
		builder.Append((object)this.GetPaint());
		return true;
	}

	public static bool operator !=(StrokeStyle? left, StrokeStyle? right)
	{
		return !(left == right);
	}

	public static bool operator ==(StrokeStyle? left, StrokeStyle? right)
	{
		// Reference-equal operands, including two nulls, are equal; otherwise a null left is
		// unequal and Equals decides.
		return (object?)left == right || (object?)left != null && left.Equals(right);
	}

	public override int GetHashCode()
	{
		// Combines the equality type and every field, pen included, using the multiplier
		// -1521134295; unchecked lets the products wrap instead of throwing.
		return unchecked(((((
			EqualityComparer<Type>.Default.GetHashCode(this.GetEqualityType()) * -1521134295 + EqualityComparer<Stroke?>.Default.GetHashCode(this.pen)) * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(this.width)) * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(this.height)) * -1521134295 + EqualityComparer<StrokeSource>.Default.GetHashCode(this.stroke)) * -1521134295 + EqualityComparer<ResourceKey>.Default.GetHashCode(this.paint));
	}

	public override bool Equals(object? obj)
	{
		return this.Equals(obj as StrokeStyle);
	}

	public bool Equals(StrokeStyle? other)
	{
		// Because pen is compared, a style that has run ApplyTo is unequal to an otherwise
		// identical style that has not.
		return (object)this == other || (object?)other != null
			&& this.GetEqualityType() == other.GetEqualityType()
			&& EqualityComparer<Stroke?>.Default.Equals(this.pen, other.pen)
			&& EqualityComparer<uint>.Default.Equals(this.width, other.width)
			&& EqualityComparer<uint>.Default.Equals(this.height, other.height)
			&& EqualityComparer<StrokeSource>.Default.Equals(this.stroke, other.stroke)
			&& EqualityComparer<ResourceKey>.Default.Equals(this.paint, other.paint);
	}

	public StrokeStyle Clone()
	{
		return new StrokeStyle(this);
	}

	public void Deconstruct(out uint width, out uint height, out StrokeSource stroke, out ResourceKey paint)
	{
		width = this.GetWidth();
		height = this.GetHeight();
		stroke = this.GetStroke();
		paint = this.GetPaint();
	}
}
