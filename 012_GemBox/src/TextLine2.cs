/*
 * Holds one laid-out line of text as an array of run slices, each with a kind, a paint direction
 * and a position, plus the glyph and embedded-object runs they refer to. After construction a
 * caller may move runs with MirrorLayout and Justify, then compute extents with ComputeBounds and
 * draw with Render. MirrorLayout, Justify and OffsetRun rewrite entries of the runs array in
 * place, and the first two visit runs in visual order through VisualIndexEnumerator. Decoration
 * arrays are built lazily on first use and then shared by HasDecorations and the render methods.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Numerics;
using System;
using System.Collections.Generic;

internal sealed class TextLine2 : ILineSource, IEnumerable<RunSlice>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly RunSlice[] runs;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly GlyphRun2[] glyphRuns;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly EmbeddedObjectRun[] embeddedRuns;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private UnderlineRenderer[] primaryDecorations;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private UnderlineRenderer[] secondaryDecorations;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int start;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int length;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int trailingCount;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int order;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private double width;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly double leading;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly double spacing;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly double inset;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly double descent;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly double ascent;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ColorProfile bounds;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly TextSource2 source;

	internal TextLine2(int start, int length, int trailingCount, int order, double width, double leading, double spacing, double inset, double descent, double ascent, ColorProfile bounds, TextSource2 source, RunSlice[] runs, GlyphRun2[] glyphRuns, EmbeddedObjectRun[] embeddedRuns)
	{
		this.start = start;
		this.length = length;
		this.trailingCount = trailingCount;
		this.order = order;
		SetWidth(width);
		this.leading = leading;
		this.spacing = spacing;
		this.inset = inset;
		this.descent = descent;
		this.ascent = ascent;
		SetBounds(bounds);
		this.source = source;
		this.runs = runs;
		this.glyphRuns = glyphRuns;
		this.embeddedRuns = embeddedRuns;
	}

	public int Start()
	{
		return start;
	}

	public int Length()
	{
		return length;
	}

	public int TrailingCount()
	{
		return trailingCount;
	}

	public int Order()
	{
		return order;
	}

	public double Width()
	{
		return width;
	}

	private void SetWidth(double value)
	{
		width = value;
	}

	public double Leading()
	{
		return leading;
	}

	public double Spacing()
	{
		return spacing;
	}

	public double Inset()
	{
		return inset;
	}

	public double Descent()
	{
		return descent;
	}

	public double Ascent()
	{
		return ascent;
	}

	public ColorProfile Bounds()
	{
		return bounds;
	}

	private void SetBounds(ColorProfile value)
	{
		bounds = value;
	}

	[SpecialName]
	public TextSource2 Source()
	{
		return source;
	}

	public int Count()
	{
		return runs.Length;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public RunSlice this[int index]
	{
		get
		{
			return runs[index];
		}
	}

	public bool HasDecorations()
	{
		// Both caches are built here if missing, so later renders reuse the same arrays.
		if (primaryDecorations == null)
		{
			primaryDecorations = DecorationFactory.lxj(this);
		}
		if (secondaryDecorations == null)
		{
			secondaryDecorations = DecorationFactory.lxk(this);
		}
		return primaryDecorations.Length != 0 || secondaryDecorations.Length != 0;
	}

	public override string ToString()
	{
		// Start and Length index into the string from Source().omf(). An out-of-range pair throws
		// from Substring.
		return Source().omf().Substring(Start(), Length());
	}

	internal void MirrorLayout()
	{
		// Pen position in visual order. It starts at 0 when the source direction is left to right,
		// and at minus Leading() otherwise.
		double x = Source().omg().goa() == Paint.LeftToRight ? 0.0 : -Leading();
		VisualIndexEnumerator indices = VisualIndices().Iterate();
		try
		{
			while (indices.MoveNext())
			{
				int index = indices.Current;
				RunSlice run = runs[index];
				bool leftToRight = run.GetPaint() == Paint.LeftToRight;
				// Left-to-right runs take the pen position before it advances, right-to-left runs
				// after it. Example: in a left-to-right source, run 0 is left to right with hll()
				// 10 and run 1 is right to left with hll() 20. Run 0 gets x 0, the pen moves to 10
				// and then 30, and run 1 gets x 30.
				if (leftToRight)
				{
					// Rebuilds the slice with a vector from x and the old Y, copying every other
					// field.
					runs[index] = new RunSlice(run.GetStart(), run.GetLength(), run.GetKind(), VectorFactory.pyi(x, run.GetPosition().Y), run.GetIndex(), run.GetBaseRun());
				}
				x += run.GetGlyphRun().hll();
				if (!leftToRight)
				{
					runs[index] = new RunSlice(run.GetStart(), run.GetLength(), run.GetKind(), VectorFactory.pyi(x, run.GetPosition().Y), run.GetIndex(), run.GetBaseRun());
				}
			}
		}
		finally
		{
			((IDisposable)indices).Dispose();
		}
	}

	internal void Justify(double availableWidth)
	{
		TabStop alignment = Source().omg().goc();
		Paint direction = Source().omg().goa();
		// Left and Right swap for right-to-left text. Whichever alignment ends up as Left returns
		// below without moving anything.
		if (direction == Paint.RightToLeft)
		{
			switch (alignment)
			{
			case TabStop.Left:
				alignment = TabStop.Right;
				break;
			case TabStop.Right:
				alignment = TabStop.Left;
				break;
			}
		}
		// A justified line that ends at the end of the source string is not stretched. It falls
		// back to Left or Right according to direction.
		if (alignment == TabStop.Justify && Start() + Length() == Source().omf().Length)
		{
			alignment = (direction == Paint.LeftToRight) ? TabStop.Left : TabStop.Right;
		}
		if (alignment == TabStop.Left)
		{
			return;
		}
		// Example: an available width of 100 and a line width of 80 give 20 extra.
		double extraWidth = availableWidth - Width();
		if (extraWidth == 0.0)
		{
			return;
		}
		if (alignment == TabStop.Justify)
		{
			string text = Source().omf();
			// Trailing characters (TrailingCount) are excluded, so whitespace at the line end gets
			// no extra width.
			int end = Start() + Length() - TrailingCount();
			int spaceCount = 0;
			for (int position = Start(); position < end; )
			{
				bool valid;
				int size;
				// size advances position past the units read. Invalid reads are stepped over
				// without being counted.
				int codePoint = Utf16Helpers.ReadCodePoint(text, position, out size, out valid);
				if (valid && CodePointClassifier.IsWhitespaceCodePoint(codePoint))
				{
					spaceCount++;
				}
				position = position + size;
			}
			// With no whitespace there is nothing to stretch, so the runs and the width stay
			// unchanged.
			if (spaceCount == 0)
			{
				return;
			}
			// Example: 20 extra spread over 4 spaces gives 5 per space.
			double extraPerSpace = extraWidth / spaceCount;
			// Running total of width added so far, in visual order. A left-to-right run is shifted
			// by the total before its own spaces are added, a right-to-left run by the total
			// including them.
			double offset = 0.0;
			VisualIndexEnumerator indices = VisualIndices().Iterate();
			try
			{
				while (indices.MoveNext())
				{
					int index = indices.Current;
					RunSlice run = runs[index];
					bool leftToRight = run.GetPaint() == Paint.LeftToRight;
					if (leftToRight)
					{
						OffsetRun(index, VectorFactory.pyi(offset, 0.0f));
					}
					if (run.GetKind() == RunKind.Glyphs)
					{
						GlyphRun2 glyphRun = run.GetGlyphRun();
						int position = run.GetStart();
						int glyphIndex = 0;
						// Clusters are walked alongside the text. position moves by syx() per
						// cluster and glyphIndex by syy(), keeping the text offset and the glyph
						// index in step.
						GlyphRun2.GlyphRunEnumerator clusters = glyphRun.hlc().hmb();
						try
						{
							while (clusters.MoveNext())
							{
								GlyphCluster cluster = clusters.Current;
								// Stops at the end that excludes trailing characters, so trailing
								// whitespace is not widened.
								if (position >= end)
								{
									break;
								}
								bool valid;
								int size;
								int codePoint = Utf16Helpers.ReadCodePoint(text, position, out size, out valid);
								if (valid && CodePointClassifier.IsWhitespaceCodePoint(codePoint))
								{
									// Passes the glyph index, 1 and the per-space amount to hlt.
									// The same amount is added to offset so later runs shift past
									// it.
									glyphRun.hlt(glyphIndex, 1, extraPerSpace);
									offset += extraPerSpace;
								}
								position += cluster.syx();
								glyphIndex += cluster.syy();
							}
						}
						finally
						{
							((IDisposable)clusters).Dispose();
						}
					}
					if (!leftToRight)
					{
						OffsetRun(index, VectorFactory.pyi(offset, 0.0f));
					}
				}
			}
			finally
			{
				((IDisposable)indices).Dispose();
			}
			// The stretched line now counts as filling the available width.
			SetWidth(availableWidth);
			return;
		}
		// Right shifts every run by the whole extra width, and any other alignment value shifts by
		// half. Example: 20 extra gives 20 for Right and 10 otherwise. Width is left unchanged
		// here.
		Vector2 shift = VectorFactory.pyi(extraWidth / ((alignment == TabStop.Right) ? 1.0 : 2.0), 0.0f);
		for (int i = 0; i < runs.Length; i++)
		{
			OffsetRun(i, shift);
		}
	}

	internal void ComputeBounds(BoundsBuilder builder)
	{
		// Starts from Bounds.kex and keeps it until the first run whose kfm() is false. Runs whose
		// kfm() is true are skipped entirely.
		Bounds total = global::Bounds.kex;
		for (int i = 0; i < runs.Length; i++)
		{
			Bounds runBounds;
			RunSlice run = runs[i];
			RunKind kind = run.GetKind();
			switch (kind)
			{
			case RunKind.Glyphs:
				// Glyph runs are measured by the builder. Embedded objects measure themselves and
				// are told whether the run paints right to left.
				runBounds = builder.__n9b937929071d535704b196af(run.GetGlyphRun());
				break;
			case RunKind.EmbeddedObject:
				runBounds = run.GetEmbeddedRun().aizo().__n4d21b5ee23504df05a6424ac(run.GetPaint() == Paint.RightToLeft);
				break;
			default:
				// Any other run kind throws NotSupportedException.
				throw new NotSupportedException();
			}
			if (!runBounds.kfm())
			{
				// Moves the run's extents by the run position before merging them through kgm.
				runBounds.kgj((double)run.GetPosition().X, (double)run.GetPosition().Y);
				if (total.kfm())
				{
					total = runBounds;
				}
				else
				{
					total = total.kgm(runBounds);
				}
			}
		}
		if (!total.kfm())
		{
			// The layout box spans x from 0 to Width() and y from minus Ascent() to Descent(). The
			// stored four values are the differences between each side of this box and the merged
			// extents. If every run was skipped, bounds keeps its previous value.
			Bounds layout = new Bounds(0.0, -Ascent(), Width(), Descent());
			SetBounds(new ColorProfile(layout.kfs() - total.kfs(), layout.kft() - total.kft(), total.kfu() - layout.kfu(), total.kfv() - layout.kfv()));
		}
	}

	internal void Render(DrawingContext2 context, Vector2 origin)
	{
		// Run positions are offset by origin.X and by this baseline, which lies Ascent() below
		// origin.Y.
		double baseline = origin.Y + Ascent();
		for (int i = 0; i < runs.Length; i++)
		{
			RunSlice run = runs[i];
			Vector2 position = run.GetPosition();
			GeometryExtensions.Offset(ref position, origin.X, (float)baseline);
			// Only glyph runs are drawn here; embedded-object runs are skipped.
			if (run.GetKind() == RunKind.Glyphs)
			{
				context.DrawText(run.GetGlyphRun(), position);
			}
		}
		// Decorations receive the line origin, not the baseline-shifted point.
		RenderDecorations(context, origin);
	}

	internal void RenderDecorations(DrawingContext2 context, Vector2 origin)
	{
		// Primary decorations are drawn first, then secondary ones.
		RenderPrimaryDecorations(context, origin);
		RenderSecondaryDecorations(context, origin);
	}

	private void RenderPrimaryDecorations(DrawingContext2 context, Vector2 origin)
	{
		if (primaryDecorations == null)
		{
			primaryDecorations = DecorationFactory.lxj(this);
		}
		if (primaryDecorations.Length != 0)
		{
			for (int i = 0; i < primaryDecorations.Length; i++)
			{
				primaryDecorations[i].Draw(context, origin);
			}
		}
	}

	private void RenderSecondaryDecorations(DrawingContext2 context, Vector2 origin)
	{
		if (secondaryDecorations == null)
		{
			secondaryDecorations = DecorationFactory.lxk(this);
		}
		if (secondaryDecorations.Length != 0)
		{
			for (int i = 0; i < secondaryDecorations.Length; i++)
			{
				secondaryDecorations[i].Draw(context, origin);
			}
		}
	}

	/// <summary>
	/// Rebuilds the slice with the position plus offset, copying all other fields.
	/// </summary>
	private void OffsetRun(int index, Vector2 offset)
	{
		RunSlice run = runs[index];
		runs[index] = new RunSlice(run.GetStart(), run.GetLength(), run.GetKind(), run.GetPosition() + offset, run.GetIndex(), run.GetBaseRun());
	}

	internal TextLine2.VisualIndexEnumerator VisualIndices()
	{
		return new TextLine2.VisualIndexEnumerator(this);
	}

	public GlyphSpan<RunSlice> AsSpan()
	{
		// Wraps the runs array with its full length. Both enumerator interfaces below return this
		// wrapper.
		return new GlyphSpan<RunSlice>(runs, runs.Length);
	}

	IEnumerator<RunSlice> IEnumerable<RunSlice>.GetEnumerator()
	{
		return AsSpan();
	}

	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
	{
		return AsSpan();
	}

	TextLine2 ILineSource.__nc51a15c0a47f7519524a66e0()
	{
		return this;
	}

	/// <summary>
	/// Indexes glyphRuns, which is an array separate from runs, so the index is not a position in
	/// runs.
	/// </summary>
	GlyphRun2 ILineSource.__ned45637fb430657d9db18534(int index)
	{
		return glyphRuns[index];
	}

	EmbeddedObjectRun ILineSource.__n00e744dc73f0bba7ee3a61a1(int index)
	{
		return embeddedRuns[index];
	}

	/// <summary>
	/// Yields run indices in visual order. In a left-to-right source it walks forward, and each
	/// block of two or more adjacent right-to-left runs is yielded in reverse. A right-to-left
	/// source mirrors this, walking backward and yielding left-to-right blocks in ascending order.
	/// Example: paints L, R, R, L in a left-to-right source give 0, 2, 1, 3.
	/// </summary>
	internal struct VisualIndexEnumerator : IEnumerable<int>, System.Collections.IEnumerable, IEnumerator<int>, System.Collections.IEnumerator, IDisposable
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Paint direction;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly RunSlice[] runs;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int current;
		/// <summary>
		/// position is the next logical index to consider. groupLength is nonzero while a reversed
		/// block is being yielded, and groupIndex is the next index inside that block.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int position;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int groupLength;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int groupIndex;

		internal VisualIndexEnumerator(TextLine2 line)
		{
			direction = line.Source().omg().goa();
			runs = line.runs;
			current = -1;
			groupLength = 0;
			// Starts at the first index for left-to-right sources and at the last for
			// right-to-left ones. An empty runs array makes MoveNext return false at once.
			position = ((direction == Paint.LeftToRight) ? 0 : (runs.Length - 1));
			groupIndex = position;
		}

		public TextLine2.VisualIndexEnumerator Iterate()
		{
			// Returns a copy of the struct. Callers keep it in a local so that MoveNext advances
			// that copy.
			return this;
		}

		public int Current
		{
			get
			{
				return current;
			}
		}

		public bool MoveNext()
		{
			if (direction == Paint.LeftToRight)
			{
				if (position >= runs.Length)
				{
					current = -1;
					return false;
				}
				if (groupLength == 0)
				{
					current = position;
					if (runs[current].GetPaint() == Paint.LeftToRight)
					{
						position++;
					}
					else
					{
						groupLength = 1;
						// Counts the block of consecutive right-to-left runs starting here. A
						// block of one run is yielded normally.
						for (int i = position + 1; i < runs.Length && runs[i].GetPaint() == Paint.RightToLeft; i++)
						{
							groupLength++;
						}
						if (groupLength == 1)
						{
							groupLength = 0;
							position++;
						}
						else
						{
							// Yields the block's last index first, after which groupIndex counts
							// down.
							groupIndex = position + groupLength - 1;
							current = groupIndex;
							groupIndex--;
						}
					}
				}
				else
				{
					current = groupIndex;
					// Once the block's first index has been yielded, position jumps past the block
					// and normal stepping resumes.
					if (groupIndex == position)
					{
						position += groupLength;
						groupLength = 0;
					}
					else
					{
						groupIndex--;
					}
				}
			}
			else
			{
				if (position < 0)
				{
					current = -1;
					return false;
				}
				if (groupLength == 0)
				{
					current = position;
					if (runs[current].GetPaint() == Paint.RightToLeft)
					{
						position--;
					}
					else
					{
						groupLength = 1;
						// Mirrors the forward case by counting left-to-right runs going down from
						// position.
						for (int i = position - 1; i >= 0 && runs[i].GetPaint() == Paint.LeftToRight; i--)
						{
							groupLength++;
						}
						if (groupLength == 1)
						{
							groupLength = 0;
							position--;
						}
						else
						{
							// Yields the block's lowest index first, after which groupIndex counts
							// up to position.
							groupIndex = position - groupLength + 1;
							current = groupIndex;
							groupIndex++;
						}
					}
				}
				else
				{
					current = groupIndex;
					if (groupIndex == position)
					{
						position -= groupLength;
						groupLength = 0;
					}
					else
					{
						groupIndex++;
					}
				}
			}
			return true;
		}

		IEnumerator<int> IEnumerable<int>.GetEnumerator()
		{
			// Returning this boxes a copy, so the returned enumerator and this struct advance
			// independently.
			return this;
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		object System.Collections.IEnumerator.Current
		{
			get
			{
				return current;
			}
		}

		void System.Collections.IEnumerator.Reset()
		{
			// Restores the same start state the constructor sets.
			current = -1;
			groupLength = 0;
			position = ((direction == Paint.LeftToRight) ? 0 : (runs.Length - 1));
			groupIndex = position;
		}

		void IDisposable.Dispose()
		{
		}
	}
}
