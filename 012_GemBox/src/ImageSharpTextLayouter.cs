/*
 * Shapes text runs into positioned glyphs and links each input character back to a glyph index.
 * LayoutRuns hands the range to the base class when the font's agxl() is non-null. Otherwise it
 * calls advo().quv with the length, merges neighbouring runs whose nkv() styles are equal, and
 * passes each merged span to ShapeSequence. ShapeSequence tokenizes the span with the style's
 * OpenType features, emits one advo().quz per drawable element, then walks clusters to emit one
 * advo().quw per UTF-16 char with its glyph. glyphIndex is passed by ref, so glyph numbering
 * continues across sequences.
 */
using System;
using System.Collections.Generic;
using GemBox.Drawing.Text.Formatting;

internal sealed class ImageSharpTextLayouter : be
{
	/// <inheritdoc/>
	public override TextFormattingMode __n6679940a2458d578d1debb89()
	{
		return TextFormattingMode.ImageSharp;
	}

	/// <inheritdoc/>
	protected override void LayoutRuns(TextSource2 source, int start, int length)
	{
		LayoutSource layoutSource = advo().qus();

		// When agxl() is set, the whole range goes to the base implementation and none of the
		// shaping below runs.
		if (layoutSource.afcf().ajir().agxl() != null)
		{
			base.LayoutRuns(source, start, length);

			return;
		}

		advo().quv(length);

		int end = start + length;
		int glyphIndex = 0;

		for (int position = start; position < end;)
		{
			FontStyle style = source.omj(position).GetStyle().nkv();

			// Combine neighbouring runs that share the same style.
			int count = Math.Min(source.omj(position).GetLength(), end - position);
			// Each run is clipped to end. For example, start 0, length 10 and equal-style runs of
			// 6 and 8 give count 6, then 6 + min(8, 4) = 10.
			while (position + count < end && source.omj(position + count).GetStyle().nkv().Equals(style))
				count += Math.Min(source.omj(position + count).GetLength(), end - position - count);

			ShapeSequence(source.omf(), position, count, layoutSource, style, ref glyphIndex);

			position += count;
		}
	}

	private void ShapeSequence(string text, int start, int length, LayoutSource layoutSource, FontStyle style, ref int glyphIndex)
	{
		// The kern feature is kept out of both lists and is applied only through the kerning mode
		// set on the context.
		List<MatchScope> features = new List<MatchScope>(style.alnf());
		List<MatchScope> disabledFeatures = new List<MatchScope>(style.alnf());

		using (GlyphSpan<bgs> enumerator = style.alni())
		{
			while (enumerator.MoveNext())
			{
				bgs feature = enumerator.Current;

				if (feature.sds() == OpenTypeFeature.kern)
					continue;

				(feature.sdt() != 0u ? features : disabledFeatures).Add(new MatchScope((uint)feature.sds()));
			}
		}

		// Kerning stays on unless the style carries kern with the value 0; a style without a kern
		// entry counts as enabled.
		bool kerningEnabled = !style.alnh(OpenTypeFeature.kern, out uint kerningValue) || kerningValue != 0u;

		FontDescriptor2 font = layoutSource.afcf().ajir();
		FontNameRecord advanceAdjustments = font.agya();
		Context context = new Context(layoutSource.afcf().ajio());
		context.xwg(ResolveOptions.None);
		context.xwi(features);
		context.xwk(disabledFeatures);
		context.xwe(kerningEnabled ? ami.Normal : ami.None);
		context.xvs(layoutSource.afcl() == Paint.LeftToRight ? emx.LeftToRight : emx.RightToLeft);

		ReadOnlySpan<char> span = text.AsSpan(start, length);
		int codePointCount = CodePointSource.jfu(span);
		EntryListBase entries = Tokenizer.wkj(span, context);

		int glyphCount = 0;

		// Entries whose run() is true are left out here and skipped again in the emit loop, so the
		// count given to quy equals the number of quz calls.
		for (int i = 0; i < entries.EntryCount(); i++)
		{
			if (!entries.GetEntry(i, out _).run())
				glyphCount += entries.GetElements(i).Count;
		}

		advo().quy(glyphCount);

		// starts pairs a source index with the first glyph emitted for it. ranges holds merged
		// index spans per (script, font run id) with their lowest glyph. groups accumulates
		// entries that share a nonzero rux() value.
		List<(int Index, int Glyph)> starts = new List<(int Index, int Glyph)>(entries.EntryCount());
		List<(int Start, int End, int Glyph)> ranges = new List<(int Start, int End, int Glyph)>();
		Dictionary<(ScriptCode Script, int Id), int> rangeLookup = new Dictionary<(ScriptCode Script, int Id), int>();
		Dictionary<int, (int Count, int Start, int End, int Glyph)> groups = new Dictionary<int, (int Count, int Start, int End, int Glyph)>();

		HashSet<int>? marks = null;
		int firstGlyph = glyphIndex;

		for (int i = 0; i < entries.EntryCount(); i++)
		{
			GlyphPosition entry = entries.GetEntry(i, out _);
			int index = entry.ruj();

			if (entry.run())
				continue;

			if (entry.rul())
			{
				marks ??= new HashSet<int>();
				marks.Add(index);
			}

			// Only back-to-back repeats are collapsed here; repeats that are not adjacent are
			// merged after the sort below.
			if (starts.Count == 0 || starts[starts.Count - 1].Index != index)
				starts.Add((index, glyphIndex));

			if (entry.apad is { } fontRun)
			{
				int rangeEnd = index + entry.rur();
				(ScriptCode Script, int Id) key = (CodePointSource.jgd(entry.ruh()), fontRun.sir());

				// A span is merged only with the last range stored for its key, and only if it
				// touches or overlaps it. For example, (2,5) and index 5 with end 7 become (2,7);
				// otherwise a new range is added and the lookup moves to it.
				if (rangeLookup.TryGetValue(key, out int rangeIndex) && index <= ranges[rangeIndex].End && rangeEnd >= ranges[rangeIndex].Start)
				{
					var range = ranges[rangeIndex];

					ranges[rangeIndex] = (Math.Min(range.Start, index), Math.Max(range.End, rangeEnd), Math.Min(range.Glyph, glyphIndex));
				}
				else
				{
					rangeLookup[key] = ranges.Count;
					ranges.Add((index, rangeEnd, glyphIndex));
				}
			}

			if (entry.rux() != 0)
			{
				groups.TryGetValue(entry.rux(), out var group);

				// A missing key yields a zeroed tuple, so Count == 0 makes the first entry set
				// Start and Glyph itself instead of taking a minimum with zero.
				groups[entry.rux()] = (group.Count + 1,
					(group.Count == 0) ? index : Math.Min(group.Start, index),
					Math.Max(group.End, index + entry.rur()),
					(group.Count == 0) ? glyphIndex : Math.Min(group.Glyph, glyphIndex));
			}

			bool isInvisible = entry.rup();
			bool useCharacterMap = entry.ruq() || font.agxt() == StringResources.GetString(1104250462);

			IReadOnlyList<DrawableElement> elements = entries.GetElements(i);

			for (int j = 0; j < elements.Count; j++)
			{
				DrawableElement element = elements[j];

				int glyphId = element.sqy();
				int advance = element.sqk();

				if (useCharacterMap)
				{
					CharacterMapEntry characterMap = font.agxy();
					CodePointSource codePoint = entry.ruh();

					// When the character map gives a different glyph, it replaces the shaped
					// glyph, and the advance comes from agxz() if that table exists.
					if (characterMap.__n7b8a20084684524c82992eb1(codePoint.jex(), out int mappedGlyph) && mappedGlyph != glyphId)
					{
						glyphId = mappedGlyph;

						if (font.agxz() != null)
							advance = font.agxz()[glyphId];
					}
				}

				// An invisible entry that shaped to glyph 0 takes the font's glyph for the space
				// code point, if the map has one.
				if (isInvisible && glyphId == 0 && font.agxy().__n7b8a20084684524c82992eb1(32, out int spaceGlyph))
					glyphId = spaceGlyph;

				// Adjustments apply only to positive advances; invisible glyphs are then forced to
				// zero advance.
				if (advanceAdjustments != null && advance > 0)
					advance += advanceAdjustments[glyphId];

				if (isInvisible)
					advance = 0;

				int offsetX = eo.gdl(element.sra().X);

				if (layoutSource.afcl() == Paint.RightToLeft)
					offsetX = -offsetX;

				advo().quz(glyphId, advance, new cjk(offsetX, eo.gdl(element.sra().Y)), bjj.None);

				glyphIndex++;
			}
		}

		// After sorting, entries with equal indices collapse into one that keeps the smaller
		// glyph, for example (3,7) and (3,5) become (3,5).
		starts.Sort((left, right) => left.Index.CompareTo(right.Index));

		for (int i = starts.Count - 1; i > 0; i--)
		{
			if (starts[i - 1].Index == starts[i].Index)
			{
				starts[i - 1] = (starts[i].Index, Math.Min(starts[i - 1].Glyph, starts[i].Glyph));
				starts.RemoveAt(i);
			}
		}

		int startPosition = 0;
		int position = 0;
		int currentGlyph = firstGlyph;

		ranges.Sort((left, right) => left.Start.CompareTo(right.Start));

		int rangePosition = 0;
		List<(int Start, int End, int Glyph)> groupRanges = new List<(int Start, int End, int Glyph)>();

		// Only groups with more than one entry become groupRanges. In right-to-left text, the end
		// is pushed one further when it is inside the text and is not itself a start index.
		foreach ((int Count, int Start, int End, int Glyph) group in groups.Values)
		{
			if (group.Count <= 1)
				continue;

			int groupEnd = group.End;

			if (layoutSource.afcl() == Paint.RightToLeft && groupEnd < codePointCount)
			{
				bool isStart = false;

				for (int i = 0; i < starts.Count; i++)
				{
					if (starts[i].Index == groupEnd)
					{
						isStart = true;

						break;
					}
				}

				if (!isStart)
					groupEnd++;
			}

			groupRanges.Add((group.Start, groupEnd, group.Glyph));
		}

		groupRanges.Sort((left, right) => left.Start.CompareTo(right.Start));

		dsf clusters = new dsf(span);

		// count tallies the aiiq() steps over each cluster; position and clusterEnd are kept in
		// that unit to compare with entry indices.
		while (clusters.aiiw())
		{
			ReadOnlySpan<char> cluster = clusters.aiit();

			int count = 0;

			dse codePoints = new dse(cluster);

			while (codePoints.aiiq())
			{
				count++;
			}

			int clusterEnd = position + count;

			// Ranges that end at or before position are passed over for good, which relies on
			// ranges being sorted by Start.
			for (; rangePosition < ranges.Count && ranges[rangePosition].End <= position; rangePosition++) { }

			// A cluster that overlaps a font range maps each of its code points separately: inside
			// the range it gets the range's lowest glyph, elsewhere currentGlyph.
			if (rangePosition < ranges.Count && clusterEnd > ranges[rangePosition].Start)
			{
				int offset = 0;

				for (; position < clusterEnd; position++)
				{
					for (; rangePosition < ranges.Count && ranges[rangePosition].End <= position; rangePosition++) { }

					int glyph = (rangePosition < ranges.Count && position >= ranges[rangePosition].Start)
						? ranges[rangePosition].Glyph
						: currentGlyph;

					AddCodePoint(cluster, ref offset, glyph);
				}

				while (startPosition < starts.Count && starts[startPosition].Index < clusterEnd)
				{
					currentGlyph = starts[startPosition++].Glyph;
				}
			}
			else
			{
				bool hasMark = false;

				// A mark at any code point after the first one makes each code point take the
				// latest start reached so far.
				for (int i = position + 1; i < clusterEnd; i++)
				{
					if (marks?.Contains(i) == true)
					{
						hasMark = true;

						break;
					}
				}

				if (hasMark)
				{
					int offset = 0;

					for (; position < clusterEnd; position++)
					{
						if (startPosition < starts.Count && starts[startPosition].Index <= position)
							currentGlyph = starts[startPosition++].Glyph;

						AddCodePoint(cluster, ref offset, currentGlyph);
					}
				}
				else
				{
					// Otherwise the whole cluster maps to one glyph. That is the first start
					// inside it, or the glyph of the first group range it overlaps, and every
					// start inside the cluster is consumed.
					if (startPosition < starts.Count && starts[startPosition].Index < clusterEnd)
						currentGlyph = starts[startPosition].Glyph;

					while (startPosition < starts.Count && starts[startPosition].Index < clusterEnd)
					{
						startPosition++;
					}

					foreach ((int Start, int End, int Glyph) range in groupRanges)
					{
						if (!(position < range.End && clusterEnd > range.Start))
							continue;

						currentGlyph = range.Glyph;

						break;
					}

					for (int i = 0; i < cluster.Length; i++)
					{
						advo().quw(cluster[i], currentGlyph);
					}

					position = clusterEnd;
				}
			}
		}
	}

	/// <summary>
	/// jgi reports how many chars the code point at offset spans. Each of those chars is emitted
	/// with the same glyph, and offset moves past them.
	/// </summary>
	private void AddCodePoint(ReadOnlySpan<char> text, ref int offset, int glyph)
	{
		CodePointSource.jgi(text, offset, out int charCount);

		for (int i = 0; i < charCount; i++)
		{
			advo().quw(text[offset + i], glyph);
		}

		offset += charCount;
	}
}
