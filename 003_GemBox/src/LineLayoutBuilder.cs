/*
 * Turns laid-out text lines into document content. Each glyph is mapped to a font face, and
 * consecutive glyphs that share a face and vertical offset are batched in lineBuilder. Each batch
 * is placed as one text object with its own transform. Clusters that need their source characters
 * restored are wrapped in span marks carrying ActualText. The anchor passed by ref moves to every
 * inserted element, which keeps marks and text in order.
 */
using System.Collections.Generic;
using System.Numerics;

internal sealed class LineLayoutBuilder : ValueHolder2
{
	private readonly ResourceCache2 resourceCache;
	private readonly LineBuilder lineBuilder;
	private ItemList<int> glyphOffsets;
	private bool leftToRight;
	private bool simulateBold;
	private bool simulateItalic;
	private Brush3 brush;
	private double fontSize;
	private double unitScale;
	private double currentX;
	private double currentY;
	private ResolvedFont font;
	private CellReference2 currentFace;
	private int verticalOffset;
	private int pendingStart;
	/// <summary>
	/// Shared across runs, so batches with the same face, size, brush and bold flag reuse one
	/// resolved LineData.
	/// </summary>
	private readonly Dictionary<RunStyleKey, LineData> styleCache = new Dictionary<RunStyleKey, LineData>();

	internal LineLayoutBuilder(ElementView view) : base(view.elementHolder, null)
	{
		ResourceCache2 cache = Context.GetResourceCache();
		resourceCache = cache.IsDisposed() ? cache : new ResourceCache2(Context, cache);
		lineBuilder = new LineBuilder(view.eventSink);
	}

	internal void LayoutDocument(TextBlock block, ColorValue origin, Document document, Element3 anchor)
	{
		Vector2 position = origin.ToVector2();
		ContentCanvas canvas = null;
		try
		{
			var lines = block.GetLines();
			for (int i = 0; i < lines.GetCount(); i++)
			{
				position = LayoutContainer(lines.GetLine(i), position, document, ref anchor, ref canvas);
			}
		}
		finally
		{
			// LayoutContainer creates the decoration canvas only when needed; it is closed here
			// even if layout throws.
			if (canvas != null)
				canvas.Close();
		}
	}

	internal Vector2 LayoutContainer(AxisCollection line, Vector2 origin, Document document, ref Element3 anchor, ref ContentCanvas canvas)
	{
		// Y decreases downward. For example, origin (10, 700) with ascent 12 gives a baseline at y
		// 688, and an entry at (5, 2) lands at (15, 686).
		Vector2 baseline = new Vector2(origin.X, origin.Y - (float)line.GetAscent());
		for (int i = 0; i < line.GetCount(); i++)
		{
			TextRunEntry entry = line[i];
			Vector2 position = entry.GetPosition();
			position = new Vector2(baseline.X + position.X, baseline.Y - position.Y);
			if (entry.GetKind() == TextRunKind.GlyphRun)
			{
				GlyphRun3 run = entry.GetGlyphRun();
				LayoutLineRuns(run, position, run.Owner.Venue(), document, ref anchor, false);
			}
		}

		if (line.HasDecorations())
		{
			if (canvas == null)
				canvas = new ContentCanvas(document.Resources, null, default(SignatureFlags?));
			line.DrawDecorations(canvas, canvas.Translate(GraphicsExtensions.ToPointF(origin)));
			anchor = document.LastElement;
		}

		// For example, with height 14 and origin y 700, the next line starts at y 686.
		return new Vector2(origin.X, origin.Y - (float)line.GetHeight());
	}

	internal void LayoutLineRuns(GlyphRun3 run, Vector2 origin, Brush3 runBrush, Document document, ref Element3 anchor, bool checkPrivateUse)
	{
		BeginRun(run, origin, runBrush);
		int glyphIndex;
		ItemList<char> clusterChars;
		int charIndex;
		bool needsActualText;
		CellReference2 face;
		bool markGlyph;
		bool hasGlyphIds = font.HasGlyphIds();
		int clusterEnd, width;
		ItemList<int> glyphIds = run.GetAdvanceIndices();
		ItemList<char> characters = run.GetCharacters();
		ItemList<int> offsets = run.GetOffsetIndices();
		ItemList<GlyphAdvance> advances = run.GetAdvances();
		charIndex = 0;
		glyphIndex = 0;

		foreach (Coordinate cluster in run.GetRunEnumerator())
		{
			clusterChars = characters.Slice(charIndex, cluster.GetX());
			// A cluster needs ActualText in any of these cases: it maps to more than one glyph;
			// its first glyph id is 0 in a font with glyph ids; it holds private-use characters
			// while checkPrivateUse is set; or it contains a variation selector.
			needsActualText = cluster.GetY() > 1
				|| hasGlyphIds && glyphIds[glyphIndex] == 0
				|| checkPrivateUse && ContainsPrivateUse(clusterChars)
				|| ContainsVariationSelector(clusterChars);
			if (needsActualText)
			{
				// Glyphs gathered before the cluster are emitted first, so they stay outside the
				// span.
				FlushGlyphs(currentFace, verticalOffset, glyphIndex, document, ref anchor);
				BeginActualText(clusterChars, document, ref anchor);
			}

			for (clusterEnd = glyphIndex + cluster.GetY(); glyphIndex < clusterEnd; glyphIndex++)
			{
				face = font.MapGlyph(glyphIds[glyphIndex], clusterChars, needsActualText, out byte? code, out byte codeByte, out width, out markGlyph);
				GlyphAdvance advance = advances[glyphIndex];
				// A batch closes whenever the face or vertical offset changes. A marked glyph is
				// always emitted alone inside its own span.
				if (!ReferenceEquals(face, currentFace) || advance.GetVerticalOffset() != verticalOffset || markGlyph)
					FlushGlyphs(face, advance.GetVerticalOffset(), glyphIndex, document, ref anchor);

				if (markGlyph)
					BeginActualText(clusterChars, document, ref anchor);

				// The two spacing calls cancel the horizontal offset across the glyph, leaving net
				// spacing of width minus advance, for example 500 - 520 = -20 units.
				lineBuilder.AddSpacing(-advance.GetHorizontalOffset());
				lineBuilder.AddGlyph(code, codeByte, width);
				lineBuilder.AddSpacing(width - offsets[glyphIndex] + advance.GetHorizontalOffset());

				if (markGlyph)
					EndActualText(glyphIndex + 1, document, ref anchor);
			}

			// Flushing happens before the end mark, so the cluster's glyphs fall inside the span.
			if (needsActualText)
				EndActualText(glyphIndex, document, ref anchor);

			charIndex += cluster.GetX();
		}

		FlushGlyphs(currentFace, verticalOffset, glyphIndex, document, ref anchor);
	}

	/// <summary>
	/// Copies the pen's color, opacity, width, cap, join, miter limit and dash pattern, scaled by
	/// the width, onto this holder, then returns the resolved shadow data.
	/// </summary>
	internal ShadowData BuildStyledRun(Pen pen, out Value2 colorProfile)
	{
		Brush3 penBrush = pen.GetBrush();
		EntryApplier.SetColor((IColorProperty)this, GraphicsExtensions.ToColorWithProfile(penBrush, out colorProfile), false);
		EntryApplier.SetOpacity(this, penBrush.GetOpacity(), false);
		double width = pen.GetWidth();
		EntryApplier.SetWidth(this, width, false);
		EntryApplier.SetLineCap(this, (LineCap2)pen.GetLineCap(), false);
		EntryApplier.SetLineJoin(this, (StrokeJoin)pen.GetLineJoin(), false);
		EntryApplier.SetMiterLimit(this, pen.GetMiterLimit(), false);
		EntryApplier.SetDashPattern(this, GraphicsExtensions.ScaleVector(pen.GetDashPattern(), width), false);
		return ResolveValue().GetShadowData();
	}

	internal void ResetMeasurer()
	{
		resourceCache.ReleaseAll();
	}

	private static void BeginActualText(ItemList<char> chars, Document document, ref Element3 anchor)
	{
		MarkData data = MarkData.Create(false);
		data.ActualText = ItemList<char>.CreateString(chars);
		MarkItem mark = AddMark(document, AnchorPoint.Start, ref anchor);
		mark.Tag = new TextWrapper(MarkAction.Span);
		mark.Properties = data;
	}

	private void EndActualText(int glyphIndex, Document document, ref Element3 anchor)
	{
		FlushGlyphs(currentFace, verticalOffset, glyphIndex, document, ref anchor);
		AddMark(document, AnchorPoint.End, ref anchor);
	}

	private static MarkItem AddMark(Document document, AnchorPoint point, ref Element3 anchor)
	{
		// With no anchor the mark is appended; otherwise it goes right after the anchor, and the
		// anchor then moves to the mark.
		MarkItem mark = anchor != null ? document.InsertMarkAfter(anchor, point) : document.AddMark(point);
		anchor = mark;
		return mark;
	}

	private void BeginRun(GlyphRun3 run, Vector2 origin, Brush3 runBrush)
	{
		glyphOffsets = run.GetOffsetIndices();
		OrderSnapshot owner = run.Owner;
		leftToRight = owner.Status() == TextDirection4.LeftToRight;
		brush = runBrush;
		FontHandle fontHandle = owner.Info();
		FontSelection selection = fontHandle.GetSelection();
		font = resourceCache.Resolve(selection.GetEmbeddedFont(), selection.GetDescriptor());
		fontSize = fontHandle.GetSize();
		double unitsPerEm = font.GetUnitsPerEm();
		// For example, 2048 units per em at size 10 gives 20.48.
		unitScale = unitsPerEm / 1000d * fontSize;
		lineBuilder.SetUnitsPerEm(unitsPerEm);
		// Bold and italic are simulated only for fonts that are not embedded, using the
		// descriptor's flags.
		if (selection.GetEmbeddedFont() == null)
		{
			FontDescriptor descriptor = selection.GetDescriptor();
			simulateBold = descriptor.IsBold();
			simulateItalic = descriptor.IsItalic();
		}
		else
		{
			simulateBold = false;
			simulateItalic = false;
		}
		currentX = origin.X;
		currentY = origin.Y;
		currentFace = null;
		verticalOffset = 0;
		pendingStart = 0;
	}

	private void FlushGlyphs(CellReference2 face, int offset, int glyphIndex, Document document, ref Element3 anchor)
	{
		double x;
		bool reversed;
		ImageRef glyphs;
		double y;
		// With a count of 0 nothing is emitted, but the face, offset and start of the next batch
		// are still updated below.
		int count = glyphIndex - pendingStart;
		if (count > 0)
		{
			reversed = false;
			double advance = MeasureAdvance(glyphIndex);
			// Uses the face and offset stored for the batch being closed; the parameters take
			// effect only for the next batch.
			y = currentY + verticalOffset * unitScale;
			LineData lineData;
			ContentStream content;
			double boldOffset;
			if (leftToRight)
			{
				glyphs = lineBuilder.Flush(false, out int leading, out _);
				x = currentX + leading * unitScale;
				currentX += advance;
			}
			else
			{
				// Right-to-left batches of two or more glyphs are flushed in reversed order and
				// wrapped in ReversedChars marks, and the cursor moves left.
				reversed = count > 1;
				glyphs = lineBuilder.Flush(reversed, out int leading, out int trailing);
				x = currentX - (leading + trailing) * unitScale;
				currentX -= advance;
			}

			if (simulateBold)
			{
				// Simulated bold shifts the text by 1% of the font size, for example 0.12 at size
				// 12.
				boldOffset = 0.01 * fontSize;
				x += boldOffset;
				y += boldOffset;
			}

			if (reversed)
				AddMark(document, AnchorPoint.Start, ref anchor).Tag = new TextWrapper(MarkAction.ReversedChars);

			lineData = GetLineData(new RunStyleKey(currentFace, fontSize, brush, simulateBold));
			content = anchor != null ? document.InsertTextAfter(anchor, glyphs, lineData) : document.AddText(glyphs, lineData, false);
			content.Transform = new AffineTransform(1d, 0d, simulateItalic ? FontDescriptor.ItalicSkew : 0d, 1d, x, y);
			anchor = content;

			if (reversed)
				AddMark(document, AnchorPoint.End, ref anchor);
		}

		// The next batch's encoding follows its face: single-byte when there is no face or the
		// face is single-byte.
		lineBuilder.SetEncoding(face == null || face.IsSingleByte() ? BinaryEncoding.SingleByte : BinaryEncoding.MultiByte);
		currentFace = face;
		verticalOffset = offset;
		pendingStart = glyphIndex;
	}

	private double MeasureAdvance(int glyphIndex)
	{
		int total = 0;
		// Sums the font-unit advances of the pending glyphs, from pendingStart up to but not
		// including glyphIndex.
		for (int i = pendingStart; i < glyphIndex; i++)
		{
			total += glyphOffsets[i];
		}
		return total * unitScale;
	}

	private LineData GetLineData(RunStyleKey key)
	{
		if (!styleCache.TryGetValue(key, out LineData lineData))
		{
			key.Apply(this);
			styleCache.Add(key, lineData = ResolveValue());
		}
		return lineData;
	}

	private static bool ContainsPrivateUse(ItemList<char> chars)
	{
		// If every char is below 0xD800 or above 0xF8FF, there are no surrogates and no BMP
		// private-use chars, so the method can return at once.
		if (chars.TrueForAll(c => c < 0xD800 || c > 0xF8FF))
			return false;

		for (int i = 0; i < chars.Count; i++)
		{
			char c = chars[i];
			if (char.IsHighSurrogate(c))
			{
				int next = i + 1;
				if (next < chars.Count)
				{
					char low = chars[next];
					if (char.IsLowSurrogate(low))
					{
						int codePoint = char.ConvertToUtf32(c, low);
						// Checks the private-use planes 15 and 16; the low half of the pair is
						// then skipped.
						if (codePoint >= 0xF0000 && codePoint <= 0xFFFFD || codePoint >= 0x100000 && codePoint <= 0x10FFFD)
							return true;
						i = next;
					}
				}
			}
			else if (c >= 0xE000 && c <= 0xF8FF)
			{
				// Checks the BMP private-use range; an unpaired surrogate never matches.
				return true;
			}
		}
		return false;
	}

	private static bool ContainsVariationSelector(ItemList<char> chars)
	{
		// Returns false without checking any code point when every char is below 0xD800.
		if (chars.TrueForAll(c => c < 0xD800))
			return false;

		for (int i = 0; i < chars.Count; i++)
		{
			int codePoint = chars[i];
			if (char.IsHighSurrogate(chars[i]) && i + 1 < chars.Count && char.IsLowSurrogate(chars[i + 1]))
				codePoint = char.ConvertToUtf32(chars[i], chars[++i]);

			if (GraphemeRules.IsVariationSelector(codePoint))
				return true;
		}
		return false;
	}
}
