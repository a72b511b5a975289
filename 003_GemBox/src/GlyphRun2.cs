/*
 * Holds one driver-string glyph record: glyph indices, their positions, font flags and an optional
 * transform. The Create factories fill the record header from the glyph count, and WriteBody
 * serializes the fields in little-endian order. Draw rebuilds a glyph run through the drawing
 * context, corrects its spacing from the stored positions and draws it. Instances never change
 * after construction and compare by field values, with both arrays compared by reference.
 */
using System;
using System.Collections.Generic;
using System.Buffers;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Diagnostics;

internal sealed class GlyphRun2
	: DrawingObject, IEquatable<GlyphRun2>
{
	public GlyphRun2(Anchor2 a, ushort b, uint c, uint d, byte e, uint f, GlyphFlags g, ushort[] h, gkp[] i, AffineMatrix? j) 
		: base(a, b, c, d)
	{
		this.format = e;
		this.flags = f;
		this.font = g;
		this.glyphIndices = h;
		this.glyphPositions = i;
		this.transform = j;
	}
	protected GlyphRun2(GlyphRun2 a) 
		: base(a)
	{
		this.format = a.format;
		this.flags = a.flags;
		this.font = a.font;
		// The copy shares the same index and position arrays, so a clone is equal to its source.
		this.glyphIndices = a.glyphIndices;
		this.glyphPositions = a.glyphPositions;
		this.transform = a.transform;
	}
	public byte GetFormat() 
	{
		return this.format;
	}
	public uint GetFlags() 
	{
		return this.flags;
	}
	public GlyphFlags GetFont() 
	{
		return this.font;
	}
	public ushort[] GetGlyphIndices() 
	{
		return this.glyphIndices;
	}
	public gkp[] GetGlyphPositions() 
	{
		return this.glyphPositions;
	}
	public AffineMatrix? GetTransform() 
	{
		return this.transform;
	}
	protected override Type EffectiveType()
	{
		return typeof(GlyphRun2);
	}
	public static GlyphRun2 Create(byte a, ushort[] b, gkp[] c, GlyphFlags d) 
	{
		uint num = GlyphRun2.ComputeBodySize((uint)b.Length, d, false);
		// The byte a fills both the base ushort argument and the format. Flags start at 0, and the
		// record size is the body size plus 12.
		return new GlyphRun2(Anchor2.DrawDriverString, (ushort)a, num + 12u, num, a, 0u, d, b, c, null);
	}
	public static GlyphRun2 Create(byte a, ushort[] b, gkp[] c, GlyphFlags d, AffineMatrix e) 
	{
		uint num = GlyphRun2.ComputeBodySize((uint)b.Length, d, true);
		return new GlyphRun2(Anchor2.DrawDriverString, (ushort)a, num + 12u, num, a, 0u, d, b, c, e);
	}
	private static uint ComputeBodySize(uint a, GlyphFlags b, bool c) 
	{
		// The body is 16 fixed bytes, plus 2 per glyph index, 8 per position, and 24 when a
		// transform is present. For example, 3 glyphs without a transform give 16 + 6 + 24 = 46,
		// so the record size is 58.
		int num = 16;
		uint num2 = a * 2u;
		uint num3 = a * 8u;
		uint num4 = (c ? 24u : 0u);
		return (uint)num + num2 + num3 + num4;
	}
	protected override void WriteBody(Stream a) 
	{
		StreamExtensions.WriteUInt32LE(a, this.GetFlags());
		StreamExtensions.yzu<GlyphFlags>(a, this.GetFont());
		// Field order is flags, font, a 1/0 transform marker and the glyph count, then every index
		// as 16 bits, then x and y for each position, then the matrix if present. The positions
		// array must match the index count for the written bytes to agree with ComputeBodySize.
		StreamExtensions.WriteUInt32LE(a, (this.GetTransform() != null) ? 1u : 0u);
		StreamExtensions.WriteUInt32LE(a, (uint)this.GetGlyphIndices().Length);
		foreach (ushort num in this.GetGlyphIndices())
		{
			StreamExtensions.WriteUInt16LE(a, num);
		}
		foreach (gkp position in this.GetGlyphPositions())
		{
			StreamExtensions.WriteSingleLE(a, position.bhry());
			StreamExtensions.WriteSingleLE(a, position.bhrz());
		}
		if (this.GetTransform() != null) 
		{
			this.GetTransform().Value.WriteTo(a);
		}
	}
	public override void Draw(DrawingContext a) 
	{
		a.ddjj(this.GetFormat());
		FontHandle fontHandle = a.ddis();
		if (fontHandle == null) 
		{
			// Without a font handle nothing is drawn, though the format has already been selected.
			return;
		}
		// Each 16-bit glyph index becomes one char of the string passed to ceby.
		char[] array = new char[this.GetGlyphIndices().Length];
		for (int i = 0; i < this.GetGlyphIndices().Length; i++)
		{
			array[i] = (char)this.GetGlyphIndices()[i];
		}
		string text = new string(array);
		// An empty or whitespace-only string draws nothing; for example, indices {32, 32} draw
		// nothing.
		if (string.IsNullOrWhiteSpace(text)) 
		{
			return;
		}
		GlyphRun3 glyphRun = a.ddid().ceby(text, fontHandle, a.ddim(), TextDirection4.LeftToRight, Account.bsbb());
		if (this.GetGlyphIndices().Length > 1) 
		{
			// The positions array needs at least as many entries as the indices array. Position 0
			// is also read further down, even for a single glyph.
			gkp previous = this.GetGlyphPositions()[0];
			double glyphDesignToEmScale = fontHandle.ceam();
			ItemList<int> caretStopOffsets = glyphRun.GetOffsetIndices();
			// flag is true when any position's y differs from the first position's y.
			bool flag = this.GetGlyphPositions().Any((gkp other) => other.bhrz() != previous.bhrz());
			for (int j = 1; j < this.GetGlyphIndices().Length; j++)
			{
				gkp position = this.GetGlyphPositions()[j];
				// The gap is the x step between positions minus the previous glyph's caret stop
				// offset scaled to em units. For example, x values 0 then 10, an offset of 500 and
				// a scale of 0.01 give 10 - 5 = 5.
				float num = position.bhry() - previous.bhry() - (float)((double)caretStopOffsets[j - 1] * glyphDesignToEmScale);
				// On a single baseline only the advance of glyph j-1 is adjusted. Otherwise the x
				// gap and the y step are applied from glyph j through the end of the run.
				if (!flag) 
				{
					glyphRun.bxew(j - 1, 1, num);
				}
				else
				{
					float advanceHeight = position.bhrz() - previous.bhrz();
					glyphRun.bxex(j, this.GetGlyphIndices().Length - j, num, advanceHeight);
				}
				previous = position;
			}
		}
		AffineMatrix? num2 = this.GetTransform();
		System.Numerics.Matrix3x2 a2 = (System.Numerics.Matrix3x2)((num2 != null) ? num2.GetValueOrDefault() : (AffineMatrix)System.Numerics.Matrix3x2.Identity);
		// A non-identity transform is pushed before drawing and popped afterwards, so it affects
		// only this run.
		if (!a2.IsIdentity) 
		{
			a.ddix().Push();
			a.ddix().PrependTransform(a2);
		}
		a.ddix().DrawGlyphRun(glyphRun, (System.Numerics.Vector2)this.GetGlyphPositions()[0]);
		if (!a2.IsIdentity) 
		{
			a.ddix().Pop();
		}
	}
	public sealed override bool Equals(DrawingObject a)
	{
		return this.Equals((object)a);
	}
	public bool Equals(GlyphRun2 a) 
	{
		// The arrays use reference equality here, so two runs whose arrays hold equal contents in
		// separate instances are not equal. GetHashCode follows the same rule.
		return object.ReferenceEquals(this, a) || (base.Equals(a) && EqualityComparer<byte>.Default.Equals(this.format, a.format) && EqualityComparer<uint>.Default.Equals(this.flags, a.flags) && EqualityComparer<GlyphFlags>.Default.Equals(this.font, a.font) && EqualityComparer<ushort[]>.Default.Equals(this.glyphIndices, a.glyphIndices) && EqualityComparer<gkp[]>.Default.Equals(this.glyphPositions, a.glyphPositions) && EqualityComparer<AffineMatrix?>.Default.Equals(this.transform, a.transform));
	}
	public override DrawingObject Clone()
	{
		return new GlyphRun2(this);
	}
	public void Deconstruct(out Anchor2 a, out ushort b, out uint c, out uint d, out byte e, out uint f, out GlyphFlags g, out ushort[] h, out gkp[] i, out AffineMatrix? j) 
	{
		a = base.cmei();
		b = base.cmej();
		c = base.cmel();
		d = base.cmen();
		e = this.GetFormat();
		f = this.GetFlags();
		g = this.GetFont();
		h = this.GetGlyphIndices();
		i = this.GetGlyphPositions();
		j = this.GetTransform();
	}
	public override bool Equals(object a) 
	{
		return this.Equals(a as GlyphRun2);
	}
	public override int GetHashCode() 
	{
		return (((((base.GetHashCode() * -1521134295 + EqualityComparer<byte>.Default.GetHashCode(this.format)) * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(this.flags)) * -1521134295 + EqualityComparer<GlyphFlags>.Default.GetHashCode(this.font)) * -1521134295 + EqualityComparer<ushort[]>.Default.GetHashCode(this.glyphIndices)) * -1521134295 + EqualityComparer<gkp[]>.Default.GetHashCode(this.glyphPositions)) * -1521134295 + EqualityComparer<AffineMatrix?>.Default.GetHashCode(this.transform);
	}
	protected override bool AppendFields(StringBuilder a) 
	{
		// The separator is appended only when the base wrote fields.
		if (base.AppendFields(a)) 
		{
			a.Append(StringTable.GetLabel(-535621664));
		}
		a.Append(StringTable.GetLabel(-535616219));
		a.Append(this.GetFormat().ToString());
		a.Append(StringTable.GetLabel(-535616169));
		a.Append(this.GetFlags().ToString());
		a.Append(StringTable.GetLabel(-535621483));
		a.Append(this.GetFont().ToString());
		a.Append(StringTable.GetLabel(-535616134));
		a.Append((object)this.GetGlyphIndices());
		a.Append(StringTable.GetLabel(-535616148));
		a.Append((object)this.GetGlyphPositions());
		a.Append(StringTable.GetLabel(-535616368));
		a.Append(this.GetTransform().ToString());
		return true;
	}
	public override string ToString() 
	{
		StringBuilder stringBuilder = new StringBuilder(StringTable.GetLabel(-535616194));
		stringBuilder.Append(StringTable.GetLabel(-535621294));
		if (this.AppendFields(stringBuilder)) 
		{
			stringBuilder.Append(' ');
		}
		stringBuilder.Append('}');
		return stringBuilder.ToString();
	}
	public static bool operator !=(GlyphRun2 a, GlyphRun2 b) 
	{
		return !(a == b);
	}
	public static bool operator ==(GlyphRun2 a, GlyphRun2 b) 
	{
		return object.ReferenceEquals(a, b) || (!object.ReferenceEquals(a, null) && a.Equals(b));
	}
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte format;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly uint flags;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly GlyphFlags font;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ushort[] glyphIndices;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly gkp[] glyphPositions;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly AffineMatrix? transform;
}
