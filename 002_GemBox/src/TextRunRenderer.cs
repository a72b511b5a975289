/*
 * Shapes text runs into glyphs and records which glyph each character belongs to. PositionGlyphs
 * defers to the base layout when the font descriptor has a source. Otherwise it merges adjacent
 * runs that share a font into segments and shapes each one with ShapeSegment, carrying a running
 * glyphIndex across segments. ShapeSegment builds a layout request from the font's features, emits
 * every shaped glyph through jor, and builds three side tables: the first glyph per position,
 * linked ranges, and multi-glyph groups. It then walks the text cluster by cluster and uses those
 * tables to assign each character a glyph through joo.
 */
using GemBox.Drawing.Text.Formatting;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal sealed class TextRunRenderer : TextLayoutEngine
{
	public TextRunRenderer()
	{
	}

	[SpecialName]
	public override TextFormattingMode FormattingMode()
	{
		return TextFormattingMode.ImageSharp;
	}

	protected override void PositionGlyphs(TextRunList runs, int start, int length)
	{
		int num;
		TextContext2 affineTransform = aylt().jok();
		// A non-null source on the font descriptor selects the base implementation. The rest of
		// this method runs only when there is no source.
		if (affineTransform.GetFont().baam().GetSource() != null)
		{
			base.PositionGlyphs(runs, start, length);
			return;
		}
		aylt().jon(length);
		int end = start + length;
		FontCategory2 font;
		int glyphIndex = 0;
		while (start < end)
		{
			TextRun3 run = runs.SliceRunAt(start);
			font = run.GetFormat().rmh();
			num = Math.Min(run.GetLength(), end - start);
			// Extends the segment across following runs whose rmh() font equals the current one,
			// capped at end. Example: runs of 3 and 4 characters with the same font over a
			// 7-character range become one segment of 7.
			while (start + num < end)
			{
				TextRun3 nextRun = runs.SliceRunAt(start + num);
				if (!nextRun.GetFormat().rmh().Equals(font))
				{
					break;
				}
				num += Math.Min(nextRun.GetLength(), end - start - num);
			}
			// glyphIndex is passed by ref, so glyph numbering continues across segments.
			ShapeSegment(runs.GetText(), start, num, affineTransform, font, ref glyphIndex);
			start += num;
		}
	}

	private void ShapeSegment(string text, int start, int length, TextContext2 affineTransform, FontCategory2 font, ref int glyphIndex)
	{
		int clusterTag;
		List<FourCharCode> list = new List<FourCharCode>(font.ahfu());
		List<FourCharCode> list1 = new List<FourCharCode>(font.ahfu());
		using (RunEnumerator<dkg> enumerator = font.ahfx())
		{
			while (enumerator.MoveNext())
			{
				dkg current = enumerator.Current;
				// kern goes into neither list and is controlled below through the kerning setting.
				// Features with akpw() equal to 0 go to list1, and all others go to list.
				if (current.akpv() == ffb.kern)
				{
					continue;
				}
				(current.akpw() == 0u ? list1 : list).Add(new FourCharCode((uint)current.akpv()));
			}
		}
		uint num16;
		// Kerning is Auto unless ahfw finds a kern entry whose value is 0.
		bool flag = !font.ahfw(ffb.kern, out num16) || num16 != 0u;
		FontDescriptor2 descriptor = affineTransform.GetFont().baam();
		WidthTable scaledAdvances = descriptor.GetScaledAdvanceTable();
		LayoutRequest2 request = new LayoutRequest2(affineTransform.GetFont().baaj());
		request.kba(ColorFormat.None);
		request.kbc(list);
		request.kbe(list1);
		request.kay(flag ? AutoSetting.Auto : AutoSetting.Off);
		request.kam(affineTransform.GetStyle() == BidiDirection.LeftToRight ? TextDirection2.LeftToRight : TextDirection2.RightToLeft);
		ReadOnlySpan<char> chars = text.AsSpan(start, length);
		int textEnd = CodePoint.agkx(chars);
		AnnotationCollection clusters = GlyphSource.bfeg(chars, request);
		int glyphCount = 0;
		// The first pass counts glyphs of every cluster not flagged by acyo(), which are the same
		// clusters the emission loop below keeps, and passes the total to joq.
		for (int i = 0; i < clusters.Count(); i++)
		{
			if (!clusters.GetItemAt(i, out clusterTag).acyo())
			{
				glyphCount += clusters.GetItemsOf(i).Count;
			}
		}
		aylt().joq(glyphCount);
		// descriptorIndices pairs a text position with the first glyph emitted there. link holds
		// merged (start, end, first glyph) ranges keyed by script and bdsc(). groups holds (count,
		// start, end, first glyph) per acyy() id, and breakPositions collects the positions
		// flagged by acym().
		List<ValueTuple<int, int>> descriptorIndices = new List<ValueTuple<int, int>>(clusters.Count());
		List<ValueTuple<int, int, int>> link = new List<ValueTuple<int, int, int>>();
		Dictionary<ValueTuple<Script2, int>, int> linkIndices = new Dictionary<ValueTuple<Script2, int>, int>();
		Dictionary<int, ValueTuple<int, int, int, int>> groups = new Dictionary<int, ValueTuple<int, int, int, int>>();
		HashSet<int> breakPositions = null;
		int firstGlyphIndex = glyphIndex;
		for (int j = 0; j < clusters.Count(); j++)
		{
			GlyphInfo2 result = clusters.GetItemAt(j, out clusterTag);
			int num1 = result.acyk();
			if (result.acyo())
			{
				continue;
			}
			if (result.acym())
			{
				if (breakPositions == null)
				{
					breakPositions = new HashSet<int>();
				}
				breakPositions.Add(num1);
			}
			// A position is recorded only when it differs from the previous entry, so consecutive
			// clusters at one position keep the first glyph index. Repeats that are not adjacent
			// are merged after sorting.
			if (descriptorIndices.Count == 0 || descriptorIndices[descriptorIndices.Count - 1].Item1 != num1)
			{
				descriptorIndices.Add(new ValueTuple<int, int>(num1, glyphIndex));
			}
			ShapingProperties shaping = result.bqpy;
			if (shaping != null)
			{
				int num2 = num1 + result.acys();
				ValueTuple<Script2, int> key = new ValueTuple<Script2, int>(CodePoint.aglg(result.acyi()), shaping.bdsc());
				int linkIndex;
				// A range is widened when its key already has a range that overlaps or touches
				// this one. Otherwise a new range starts and the key points to it from then on.
				// Example: an existing (4, 6, 10) and a new span 6 to 8 at glyph 12 become (4, 8,
				// 10).
				if (linkIndices.TryGetValue(key, out linkIndex) && num1 <= link[linkIndex].Item2 && num2 >= link[linkIndex].Item1)
				{
					ValueTuple<int, int, int> existing = link[linkIndex];
					link[linkIndex] = new ValueTuple<int, int, int>(Math.Min(existing.Item1, num1), Math.Max(existing.Item2, num2), Math.Min(existing.Item3, glyphIndex));
				}
				else
				{
					linkIndices[key] = link.Count;
					link.Add(new ValueTuple<int, int, int>(num1, num2, glyphIndex));
				}
			}
			if (result.acyy() != 0)
			{
				ValueTuple<int, int, int, int> item;
				groups.TryGetValue(result.acyy(), out item);
				// A missing id reads as the default tuple with count 0, so the group's first
				// member sets the start and first glyph directly.
				groups[result.acyy()] = new ValueTuple<int, int, int, int>(item.Item1 + 1, item.Item1 == 0 ? num1 : Math.Min(item.Item2, num1), Math.Max(item.Item3, num1 + result.acys()), item.Item1 == 0 ? glyphIndex : Math.Min(item.Item4, glyphIndex));
			}
			bool flag7 = result.acyq();
			// flag8 also holds when the family name equals one resource string. In that case the
			// glyph id is looked up again in the cmap using the cluster's code point.
			bool flag8 = result.acyr() || descriptor.GetFamilyName() == ResourceStrings.ResolveString(1898200444);
			IReadOnlyList<AnnotationEntry> readOnlyList = clusters.GetItemsOf(j);
			for (int k = 0; k < readOnlyList.Count; k++)
			{
				AnnotationEntry current = readOnlyList[k];
				int num12 = current.GetPixelsPerEm();
				int num7 = current.GetWidth();
				int value1;
				if (flag8)
				{
					CharacterMap2 exqs = descriptor.GetCmap();
					CodePoint dc = result.acyi();
					// When the cmap gives a different glyph, its advance is taken from the advance
					// table if one exists; otherwise the shaped advance stays.
					if (exqs.TryGetValue(dc.agka(), out value1) && value1 != num12)
					{
						num12 = value1;
						if (descriptor.GetAdvanceTable() != null)
						{
							num7 = descriptor.GetAdvanceTable()[num12];
						}
					}
				}
				// With flag7 set, a glyph id of 0 is replaced by the cmap glyph for code point 32,
				// the space character.
				if (flag7 && num12 == 0 && descriptor.GetCmap().TryGetValue(32, out value1))
				{
					num12 = value1;
				}
				// The scaled-advance adjustment is added only to positive advances, and flag7
				// afterwards forces the advance to 0 regardless.
				if (scaledAdvances != null && num7 > 0)
				{
					num7 += scaledAdvances[num12];
				}
				if (flag7)
				{
					num7 = 0;
				}
				int num13 = DoubleExtensions.RoundToInt(current.GetOrigin().X);
				// In right-to-left text the rounded x offset is negated.
				if (affineTransform.GetStyle() == BidiDirection.RightToLeft)
				{
					num13 = -num13;
				}
				aylt().jor(num12, num7, new IntPoint2(num13, DoubleExtensions.RoundToInt(current.GetOrigin().Y)), GlyphFlag.None);
				glyphIndex++;
			}
		}
		descriptorIndices.Sort(new Comparison<ValueTuple<int, int>>((ValueTuple<int, int> a, ValueTuple<int, int> b) => a.Item1.CompareTo(b.Item1)));
		// After sorting by position, entries that share a position are merged backward and keep
		// the smaller glyph index, so the unstable sort order does not matter. Example: (2, 5) and
		// (2, 3) become (2, 3).
		for (int k = descriptorIndices.Count - 1; k > 0; k--)
		{
			if (descriptorIndices[k - 1].Item1 == descriptorIndices[k].Item1)
			{
				descriptorIndices[k - 1] = new ValueTuple<int, int>(descriptorIndices[k].Item1, Math.Min(descriptorIndices[k - 1].Item2, descriptorIndices[k].Item2));
				descriptorIndices.RemoveAt(k);
			}
		}
		int descriptorPosition = 0;
		int charPosition = 0;
		int currentGlyph = firstGlyphIndex;
		link.Sort((ValueTuple<int, int, int> a, ValueTuple<int, int, int> b) => a.Item1.CompareTo(b.Item1));
		int linkPosition = 0;
		List<ValueTuple<int, int, int>> groupRanges = new List<ValueTuple<int, int, int>>();
		foreach (ValueTuple<int, int, int, int> group in groups.Values)
		{
			// Groups with a single member are skipped, since there is nothing to share a glyph
			// with.
			if (group.Item1 <= 1)
			{
				continue;
			}
			int groupEnd = group.Item3;
			// In right-to-left text, a group end that lies before textEnd and matches no recorded
			// position is extended by one.
			if (affineTransform.GetStyle() == BidiDirection.RightToLeft && groupEnd < textEnd)
			{
				bool found = false;
				for (int l = 0; l < descriptorIndices.Count; l++)
				{
					if (descriptorIndices[l].Item1 == groupEnd)
					{
						found = true;
						break;
					}
				}
				if (!found)
				{
					groupEnd++;
				}
			}
			groupRanges.Add(new ValueTuple<int, int, int>(group.Item2, groupEnd, group.Item4));
		}
		groupRanges.Sort((ValueTuple<int, int, int> a, ValueTuple<int, int, int> b) => a.Item1.CompareTo(b.Item1));
		CharStepper stepper = new CharStepper(chars);
		while (stepper.aldm())
		{
			ReadOnlySpan<char> cluster = stepper.aldj();
			int clusterLength = 0;
			SpanReader reader = new SpanReader(cluster);
			// clusterLength counts the items SpanReader yields for this cluster, and charPosition
			// advances by that count.
			while (reader.MoveNext())
			{
				clusterLength++;
			}
			int clusterEnd = charPosition + clusterLength;
			while (linkPosition < link.Count && link[linkPosition].Item2 <= charPosition)
			{
				linkPosition++;
			}
			// A cluster that overlaps a linked range is mapped unit by unit. Units inside the
			// range take its first glyph and the rest take the current glyph; afterwards
			// currentGlyph moves to the last recorded position before clusterEnd.
			if (linkPosition < link.Count && clusterEnd > link[linkPosition].Item1)
			{
				int offset = 0;
				while (charPosition < clusterEnd)
				{
					while (linkPosition < link.Count && link[linkPosition].Item2 <= charPosition)
					{
						linkPosition++;
					}
					int target = currentGlyph;
					if (linkPosition < link.Count && charPosition >= link[linkPosition].Item1)
					{
						target = link[linkPosition].Item3;
					}
					WriteCluster(cluster, ref offset, target);
					charPosition++;
				}
				while (descriptorPosition < descriptorIndices.Count && descriptorIndices[descriptorPosition].Item1 < clusterEnd)
				{
					currentGlyph = descriptorIndices[descriptorPosition++].Item2;
				}
			}
			else
			{
				bool hasBreak = false;
				// A break position after the cluster's first unit splits the cluster, so each unit
				// takes the glyph of the latest recorded position at or before it.
				for (int position = charPosition + 1; position < clusterEnd; position++)
				{
					if (breakPositions != null && breakPositions.Contains(position))
					{
						hasBreak = true;
						break;
					}
				}
				if (hasBreak)
				{
					int offset = 0;
					for (; charPosition < clusterEnd; charPosition++)
					{
						if (descriptorPosition < descriptorIndices.Count && descriptorIndices[descriptorPosition].Item1 <= charPosition)
						{
							currentGlyph = descriptorIndices[descriptorPosition++].Item2;
						}
						WriteCluster(cluster, ref offset, currentGlyph);
					}
				}
				else
				{
					// Otherwise the whole cluster takes one glyph, that of the first recorded
					// position inside it, and all positions inside the cluster are consumed. If
					// the cluster overlaps a multi-member group, the group's first glyph wins
					// instead.
					if (descriptorPosition < descriptorIndices.Count && descriptorIndices[descriptorPosition].Item1 < clusterEnd)
					{
						currentGlyph = descriptorIndices[descriptorPosition].Item2;
					}
					while (descriptorPosition < descriptorIndices.Count && descriptorIndices[descriptorPosition].Item1 < clusterEnd)
					{
						descriptorPosition++;
					}
					for (int num8 = 0; num8 < groupRanges.Count; num8++)
					{
						ValueTuple<int, int, int> range = groupRanges[num8];
						if (charPosition < range.Item2 && clusterEnd > range.Item1)
						{
							currentGlyph = range.Item3;
							break;
						}
					}
					// Every char of the cluster is written with joo directly instead of through
					// WriteCluster.
					for (int num9 = 0; num9 < cluster.Length; num9++)
					{
						aylt().joo(cluster[num9], currentGlyph);
					}
					charPosition = clusterEnd;
				}
			}
		}
	}

	/// <summary>
	/// Writes the chars of one item starting at clusterIndex, as many as agll reports, all mapped
	/// to glyphIndex, then advances clusterIndex past them.
	/// </summary>
	private void WriteCluster(ReadOnlySpan<char> text, ref int clusterIndex, int glyphIndex)
	{
		int num;
		CodePoint.agll(text, clusterIndex, out num);
		for (int i = 0; i < num; i++)
		{
			aylt().joo(text[clusterIndex + i], glyphIndex);
		}
		clusterIndex += num;
	}
}
