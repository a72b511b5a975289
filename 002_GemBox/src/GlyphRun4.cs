/*
 * Presents one range of text and its matching range of glyphs in a shared GlyphBuffer, together
 * with the context that supplies the font. The getters slice the buffer's arrays. The
 * per-character indices give each character the absolute glyph position of its cluster, and the
 * two cluster enumerators group characters that share an index into runs. LayoutGlyphs walks
 * glyphs and clusters in step to place scaled glyphs, and ToGeometry and AppendGeometry feed that
 * layout into a path builder. The other members measure, slice, merge or copy runs, and
 * SetAdvance, SetOffset and Reshape pass their work on to the shared buffer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Numerics;

internal readonly struct GlyphRun4
{
	/// <summary>
	/// Yields clusters from last to first. For indices [5,5,6,8] with end 9 it yields (1,1), then
	/// (1,2), then (2,1), because each glyph count is the previous cluster's start minus this
	/// one's.
	/// </summary>
	public struct ClusterReverseEnumerator : IEnumerable<ClusterRun>, IEnumerator<ClusterRun>
	{
		/// <summary>
		/// Returns a copy of the struct, so a foreach starts from the current state, and advancing
		/// the copy leaves the original where it was.
		/// </summary>
		public ClusterReverseEnumerator GetEnumerator() => this;

		public ClusterRun Current => current;

		public bool MoveNext()
		{
			if (position < 0)
			{
				current = default;
				return false;
			}
			var num  = 1;
			var num2 = 1;
			var num3 = indices[position];
			--position;
			while (position >= 0)
			{
				if (indices[position] == num3)
					++num;
				else
				{
					// The earlier cluster found in the backward walk starts here, so this
					// cluster's glyphs run from num3 up to the later cluster's start held in
					// previous.
					num2    = previous - num3;
					current = new(num, num2);
					previous = num3;
					return true;
				}
				--position;
			}

			// Index 0 has been reached, so this is the first cluster of the run.
			num2    = previous - num3;
			current = new(num, num2);
			previous = num3;
			return true;
		}

		IEnumerator<ClusterRun> IEnumerable<ClusterRun>. GetEnumerator() => this;

		IEnumerator IEnumerable.GetEnumerator() => this;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		object IEnumerator.Current => Current;

		/// <summary>
		/// Restores the constructor's starting state, with the last index and end as the upper
		/// bound.
		/// </summary>
		void IEnumerator.Reset()
		{
			current  = default;
			position = indices.Count - 1;
			previous = end;
		}

		void IDisposable.Dispose()
		{
		}

		internal ClusterReverseEnumerator(GlyphRun4 text)
		{
			indices  = text.GetIndices();
			end      = text.glyphStart + text.glyphCount;
			current  = default;
			position = indices.Count - 1;
			previous = end;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Slice2<int> indices;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly int end;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ClusterRun current;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int position;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int previous;
	}

	/// <summary>
	/// Yields clusters from first to last as (characters sharing an index, glyphs up to the next
	/// distinct index). For indices [5,5,6,8], glyphStart 5 and glyphCount 4 it yields (2,1),
	/// (1,2), then (1,1), because the last cluster runs to end 9.
	/// </summary>
	public struct ClusterEnumerator : IEnumerable<ClusterRun>, IEnumerator<ClusterRun>
	{
		public ClusterEnumerator GetEnumerator() => this;

		public ClusterRun Current => current;

		/// <summary>
		/// Leaves position on the first index of the next cluster, so the next call starts there.
		/// </summary>
		public bool MoveNext()
		{
			if (position >= indices.Count)
			{
				current = default;
				return false;
			}
			var num  = 1;
			var num2 = 1;
			var num3 = indices[position];
			++position;
			while (position < indices.Count)
			{
				var num4 = indices[position];
				if (num4 == num3)
					++num;
				else
				{
					num2    = num4 - num3;
					current = new(num, num2);
					return true;
				}
				++position;
			}

			// No later index remains, so the last cluster extends to the run's glyph end.
			num2    = end - num3;
			current = new(num, num2);
			return true;
		}

		IEnumerator<ClusterRun> IEnumerable<ClusterRun>. GetEnumerator() => this;

		IEnumerator IEnumerable.GetEnumerator() => this;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		object IEnumerator.Current => Current;

		void IEnumerator.Reset()
		{
			current  = default;
			position = 0;
		}

		void IDisposable.Dispose()
		{
		}

		internal ClusterEnumerator(GlyphRun4 text)
		{
			indices  = text.GetIndices();
			end      = text.glyphStart + text.glyphCount;
			current  = default;
			position = 0;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Slice2<int> indices;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly int end;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ClusterRun current;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int position;
	}

	internal GlyphRun4(TextContext2 context, int textStart, int textLength, int glyphStart, int glyphCount, GlyphBuffer buffer)
	{
		this.context    = context;
		this.textStart  = textStart;
		this.textLength = textLength;
		this.glyphStart = glyphStart;
		this.glyphCount = glyphCount;
		this.buffer     = buffer;
	}

	/// <summary>
	/// Fills dest with one positioned glyph per slot and moves a pen origin by each scaled advance,
	/// leftward for right-to-left context and rightward otherwise.
	/// </summary>
	internal void LayoutGlyphs(Span<GlyphRunInfo> dest, LayoutRequest2 request)
	{
		var   font   = request.jzt();
		var   face   = font.GetFace();
		// Stored offsets and advances are multiplied by this ratio of font size to a face value.
		float scale  = font.GetSize() / face.__n48ada6d6b70e8555d4c245b5();
		var   handle = new FontHandle();
		handle.ajfi(0);
		handle.ajfk(1);
		handle.ajfm(font);
		handle.ajfo(FontVariant3.None);
		handle.ajfq(DecorationKind3.None);

		Vector2 origin      = request.kaf() / request.jzx();
		var     rightToLeft = Context.lyr() == BidiDirection.RightToLeft;
		var     text        = GetText();
		var     glyphIds    = GetGlyphIds();
		var     offsets     = GetOffsets();
		var     advances    = GetAdvanceWidths();
		var     clusters    = GetClusterEnumerator();
		// Primed once so Current is the first cluster before the loop reads it.
		clusters.MoveNext();

		var glyphIndex     = 0;
		var textIndex      = 0;
		var indexInCluster = 0;
		while (glyphIndex < dest.Length)
		{
			try
			{
				// Once indexInCluster reaches the current cluster's aoox(), textIndex advances by
				// its aoow() and the next cluster becomes current.
				if (indexInCluster >= clusters.Current.aoox())
				{
					textIndex += clusters.Current.aoow();
					clusters.MoveNext();
					indexInCluster = 0;
				}

				var ch        = text[textIndex];
				// A high surrogate is combined with the following char into one code point.
				var codePoint = char.IsHighSurrogate(ch) ? new CodePoint(ch, text[textIndex + 1]) : new CodePoint(ch);
				// Only the first glyph of a cluster is looked up with the text's code point, and
				// later glyphs use U+FFFD.
				if (indexInCluster != 0)
					codePoint = new CodePoint('\uFFFD');

				var glyph = face.__n6d81dc9973f63fcc9b444184(codePoint, (ushort)glyphIds[glyphIndex], FontVariant3.None,
						DecorationKind3.None, TextFlowDirection.HorizontalTopBottom, ColorFormat.None)[0]
					.__na4e9e463f468df3eb246f1fa(handle);
				var   offset   = offsets[glyphIndex];
				// The row is negated, so a positive stored row moves the glyph up against a
				// downward Y axis.
				var   position = new Vector2((float)offset.GetColumn(), (float)-offset.GetRow()) * scale + origin;
				float advance  = advances[glyphIndex] * scale;
				// For right-to-left, the glyph is shifted left by its own scaled wof() and the
				// origin moves before the next glyph, so glyphs are laid out leftward.
				if (rightToLeft)
				{
					position.X -= glyph.wof() * scale;
					origin.X   -= advance;
				}
				else
					origin.X += advance;

				dest[glyphIndex] = new GlyphRunInfo(new ScaledNode(glyph, font.GetSize()), position, position,
													Vector2.Zero, 0f, 0f, BaselineKind.Horizontal, false);
			}
			catch (Exception)
			{
			}
			// These counters advance even when the body throws, so a failing glyph leaves its dest
			// slot as it was and the layout carries on.
			++glyphIndex;
			++indexInCluster;
		}
	}

	public Slice2<char> GetText() => buffer.jpa(textStart, textLength);

	internal Slice2<int> GetIndices() => buffer.jpb(textStart, textLength);

	/// <summary>
	/// True only when there is one glyph per character and the indices rise by exactly one each
	/// step, for example [3,4,5].
	/// </summary>
	internal bool IsContiguous()
	{
		if (glyphCount != textLength)
			return false;
		var indices = GetIndices();
		var num     = indices[0];
		{
			for (var index = 1; index < indices.Count; ++index)
			{
				var num2 = indices[index];
				if (num2 - num != 1)
					return false;

				num = num2;
			}

			return true;
		}
	}

	public Slice2<int> GetGlyphIds() => buffer.jpc(glyphStart, glyphCount);

	public Slice2<int> GetAdvanceWidths() => buffer.jpd(glyphStart, glyphCount);

	public Slice2<IntPoint2> GetOffsets() => buffer.jpe(glyphStart, glyphCount);

	internal Slice2<GlyphFlag> GetGlyphFlags() => buffer.jpf(glyphStart, glyphCount);

	internal double GetWidth() => buffer.jpg(glyphStart, glyphCount) * Context.lyl().GetScale();

	public PathGeometry4 ToGeometry(Matrix3x2 matrix3x)
	{
		var builder = new PathGeometry4().afsg().
			__n43fbeb0b864d6b42c410ccdc(FillRule2.Nonzero);
		AppendGeometry(builder, matrix3x);
		return builder.__nf28eb370c7df9fabe4d34c9d();
	}

	public static PathGeometry4
		ToGeometry(IEnumerable<(GlyphRun4 text, Matrix3x2 matrix3x)> ienumerable)
	{
		var builder = new PathGeometry4().afsg().
			__n43fbeb0b864d6b42c410ccdc(FillRule2.Nonzero);
		foreach (var valueTuple in ienumerable) valueTuple.text.AppendGeometry(builder,
																			   valueTuple.
																			   matrix3x);

		return builder.__nf28eb370c7df9fabe4d34c9d();
	}

	/// <summary>
	/// Splits off the translation and hands it to the layout request. The rest of the matrix is
	/// applied through afva only when it is not identity, and afvb is called afterwards in that
	/// same case.
	/// </summary>
	internal void AppendGeometry(PathGeometry4.PathBuilder2 rs, Matrix3x2 matrix3x)
	{
		var translation = matrix3x.Translation;
		matrix3x.Translation = default;
		var flag = !matrix3x.IsIdentity;
		if (flag) rs = rs.afva(matrix3x);

		// The pooled span holds glyphCount entries, matching what LayoutGlyphs writes, and it is
		// released in the finally block even if drawing throws.
		var pooled = new PooledBuffer<GlyphRunInfo>(glyphCount);
		try
		{
			var span    = pooled.afdu();
			var request = new LayoutRequest2(Context.lyl().GetTypeface());
			request.kag(translation);
			LayoutGlyphs(span, request);
			var sink = new GeometrySink(rs);
			foreach (var info in span)
			{
				var node = info.GetFont();
				node.Draw(sink, info.GetAdvance(), info.GetGlyphOffset(), info.GetOrientation(), request);
			}

			if (flag)
				rs = rs.afvb();
		}
		finally
		{
			pooled.afdv();
		}
	}

	/// <summary>
	/// Uses the face's bounds offset by vector2 when they are not negative, and otherwise the
	/// measured box that GetLayoutBounds also builds. Either result is passed through bdxa of the
	/// effective font.
	/// </summary>
	internal PreciseRect GetBounds(Vector2 vector2, ITextMeasurer alignY)
	{
		var font   = Context.lyl();
		var bounds = PreciseRect.bgot;
		var face   = font.GetFontDescriptor().GetFace();
		if (face is not null)
		{
			bounds = face.uoj(this, font.GetScale());
			if (!bounds.IsNegative())
				bounds.Offset(vector2.X, vector2.Y);
		}
		else
		{
			var source = font.GetFontDescriptor().GetSource();
			if (source is not null)
			{
				_ = source.__n0e740d361e42922c445f0db7().Count;
			}
		}

		if (bounds.IsNegative())
		{
			var num = font.MeasureGlyph(alignY, out var num2);
			bounds = new(vector2.X, vector2.Y - num2, GetWidth(), num);
		}

		return font.GetFontDescriptor().GetEffectiveFont()
			   .bdxa(bounds,   vector2,  font.GetSize());
	}

	/// <summary>
	/// The top is vector2.Y minus num2 and the height is num. With Y 20, num2 9 and num 12, the box
	/// spans Y 11 to 23.
	/// </summary>
	internal PreciseRect GetLayoutBounds(Vector2 vector2, ITextMeasurer alignY)
	{
		var num = Context.lyl().MeasureGlyph(alignY, out var num2);
		return new(vector2.X, vector2.Y - num2, GetWidth(), num);
	}

	/// <summary>
	/// Rebases an absolute glyph index to this run. For glyphStart 10, a stored index of 12 gives
	/// 2.
	/// </summary>
	internal int GetRelativeIndex(int index) => GetIndices()[index] - glyphStart;

	/// <summary>
	/// Copies the run into a fresh buffer with indices rebased to zero, so the returned run starts
	/// at text 0 and glyph 0.
	/// </summary>
	internal GlyphRun4 Build()
	{
		var num     = 0;
		var builder = new GlyphBuffer();
		builder.jon(textLength);
		while (num < textLength)
		{
			builder.joo(GetText()[num], GetRelativeIndex(num));
			++num;
		}

		builder.joq(glyphCount);
		for (var num2 = 0; num2 < glyphCount; ++num2)
			builder.jor(GetGlyphIds()[num2],    GetAdvanceWidths()[num2], GetOffsets()[num2],
						GetGlyphFlags()[num2]);

		return new(builder.jnz.aeug(Context), 0, textLength, 0, glyphCount, builder);
	}

	public override string ToString() => Slice2<char>.AsString(GetText());

	/// <summary>
	/// True when both runs share the same context and buffer objects and the other run's text and
	/// glyph ranges each begin exactly where this run's end.
	/// </summary>
	internal bool IsAdjacentTo(in GlyphRun4 other)
	{
		if (!ReferenceEquals(other.Context, Context) ||
			!ReferenceEquals(other.buffer, buffer))              return false;
		if (other.textStart != textStart + textLength) return false;

		return other.glyphStart == glyphStart + glyphCount;
	}

	/// <summary>
	/// Only adds the lengths and keeps this run's starts, so the result covers both runs only if
	/// they were adjacent.
	/// </summary>
	internal GlyphRun4 Append(in GlyphRun4 a) => new(Context, textStart, textLength + a.textLength, glyphStart,
													 glyphCount                                + a.glyphCount, buffer);

	internal double GetAdvance(int a, int b) =>
		buffer.jpg(glyphStart + a, b) * Context.lyl().GetScale();

	/// <summary>
	/// Divides by the font scale and rounds to an int. With scale 0.5, a value of 3.3 is stored as
	/// 7, which reads back as 3.5.
	/// </summary>
	internal void SetAdvance(int a, int b, double d)
	{
		buffer.jph(glyphStart + a, b, DoubleExtensions.RoundToInt(d / Context.lyl().GetScale()));
	}

	internal void SetOffset(int a, int b, double d1, double d2)
	{
		var d = Context.lyl().GetScale();
		buffer.jpj(glyphStart + a, b, DoubleExtensions.RoundToInt(d1 / d), DoubleExtensions.RoundToInt(d2 / d));
	}

	/// <summary>
	/// a and c are offsets from this run's text and glyph starts, and b and d are the new lengths.
	/// </summary>
	internal GlyphRun4 Slice(int a, int b, int c, int d) =>
		new(Context, textStart + a, b, glyphStart + c, d,
			buffer);

	/// <summary>
	/// Passes the current font's face, source, name and size, together with a and two context
	/// values, to the buffer's jom. It then returns a run over the same ranges whose context comes
	/// from buffer.jok().
	/// </summary>
	internal GlyphRun4 Reshape(Brush4 a)
	{
		var font       = Context.lyl();
		var descriptor = font.GetFontDescriptor();
		buffer.jom(descriptor.GetFace(), descriptor.GetSource(), descriptor.GetName(), font.GetSize(), Context.lyn(),
				   a, Context.lyr());
		return new(buffer.jok(), textStart, textLength, glyphStart, glyphCount, buffer);
	}
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public TextContext2 Context => context;

	public ClusterRun GetSpan() => new(textLength, glyphCount);

	public ClusterEnumerator GetClusterEnumerator() => new(this);

	public ClusterReverseEnumerator GetReverseClusterEnumerator() => new(this);
	/// <summary>
	/// The text range and glyph range index separate arrays in buffer, and the per-character
	/// indices hold absolute glyph positions.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int textStart;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int textLength;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int glyphStart;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int glyphCount;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly GlyphBuffer buffer;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly TextContext2 context;
}
