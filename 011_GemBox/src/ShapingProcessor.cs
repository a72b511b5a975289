/*
 * Drives glyph shaping for one script over a range of a GlyphRun2. ApplyNoOp hands a fixed
 * sequence of shared feature nodes to AddFeature, some with callbacks that clear the fixed flag or
 * mark fills. ApplyJoiningCorrections replaces glyphs from a lookup table. The callbacks act only
 * when the run is a BlendSettings and otherwise return without changes.
 */
#nullable disable

using System;
using System.Linq;

internal sealed partial class ShapingProcessor : FeatureShaper
{
	private static readonly KeywordMatcher s_keywords = new KeywordMatcher(bxf.acqm(), bxf.acqn(), bxf.acqo());
	/// <summary>
	/// Built once and shared by all instances; MarkRequired compares frame entries against
	/// s_requiredFeature with ==.
	/// </summary>
	private static readonly DrawableNode s_requiredFeature = DrawableNode.aacu(StringTable.bvwc(-1060717991));
	private static readonly DrawableNode s_feature2 = DrawableNode.aacu(StringTable.bvwc(-1060717652));
	private static readonly DrawableNode s_feature3 = DrawableNode.aacu(StringTable.bvwc(-1060717657));
	private static readonly DrawableNode s_flaggedFeature = DrawableNode.aacu(StringTable.bvwc(-1060717638));
	private static readonly DrawableNode s_feature5 = DrawableNode.aacu(StringTable.bvwc(-1060717683));
	private static readonly DrawableNode s_feature6 = DrawableNode.aacu(StringTable.bvwc(-1060717696));
	private static readonly DrawableNode s_feature7 = DrawableNode.aacu(StringTable.bvwc(-1060717669));
	private static readonly DrawableNode s_feature8 = DrawableNode.aacu(StringTable.bvwc(-1060717586));
	private static readonly DrawableNode s_feature9 = DrawableNode.aacu(StringTable.bvwc(-1060717599));
	private static readonly DrawableNode s_feature10 = DrawableNode.aacu(StringTable.bvwc(-1060717580));
	private static readonly DrawableNode s_resetFeature = DrawableNode.aacu(StringTable.bvwc(-1060717617));
	private static readonly DrawableNode s_feature12 = DrawableNode.aacu(StringTable.bvwc(-1060717611));
	private static readonly DrawableNode s_feature13 = DrawableNode.aacu(StringTable.bvwc(-1060717784));
	private static readonly DrawableNode s_feature14 = DrawableNode.aacu(StringTable.bvwc(-1060717789));
	private static readonly DrawableNode s_feature15 = DrawableNode.aacu(StringTable.bvwc(-1060717770));
	private static readonly DrawableNode s_feature16 = DrawableNode.aacu(StringTable.bvwc(-1060717796));
	private static readonly DrawableNode s_feature17 = DrawableNode.aacu(StringTable.bvwc(-1060717801));
	private static readonly DrawableNode s_feature18 = DrawableNode.aacu(StringTable.bvwc(-1060717718));

	/// <summary>
	/// Always passes ShapeFlags.PreGPos to the base, whatever the script.
	/// </summary>
	public ShapingProcessor(Script script, IFontSource2 fontSource) : base(script, ShapeFlags.PreGPos, fontSource)
	{
	}

	protected override void ApplyNoOp(GlyphRun2 run, int start, int count)
	{
		// The last two arguments are callbacks from this class. The required and flagged nodes
		// pair ClearMarks with MarkRequired or MarkFlagged, and s_resetFeature takes Reset.
		AddFeature(run, start, count, MedialFeature, true, ClearFlags, null);
		AddFeature(run, start, count, InitialFeature, true, null, null);
		AddFeature(run, start, count, s_feature2, true, null, null);
		AddFeature(run, start, count, s_feature3, true, null, null);
		AddFeature(run, start, count, s_requiredFeature, true, ClearMarks, MarkRequired);
		AddFeature(run, start, count, s_flaggedFeature, true, ClearMarks, MarkFlagged);
		AddFeature(run, start, count, s_feature5, true, null, null);
		AddFeature(run, start, count, s_feature6, true, null, null);
		AddFeature(run, start, count, s_feature7, true, null, null);
		AddFeature(run, start, count, s_feature8, true, null, null);
		AddFeature(run, start, count, s_feature9, true, null, null);
		AddFeature(run, start, count, s_feature10, true, null, null);
		AddFeature(run, start, count, s_resetFeature, true, null, Reset);
		AddFeature(run, start, count, s_feature12, true, null, null);
		AddFeature(run, start, count, s_feature13, true, null, null);
		AddFeature(run, start, count, s_feature14, true, null, null);
		AddFeature(run, start, count, s_feature15, true, null, null);
		AddFeature(run, start, count, s_feature16, true, null, null);
		AddFeature(run, start, count, s_feature17, true, null, null);
		AddFeature(run, start, count, s_feature18, true, null, null);
	}

	protected override void ApplyJoiningCorrections(GlyphRun2 run, int start, int count)
	{
		SubstituteGlyphs(run, start, count);
	}

	private static void SubstituteGlyphs(GlyphRun2 run, int start, int count)
	{
		BlendSettings settings = run as BlendSettings;
		if (settings == null)
			return;

		// Sixteen stack slots hold the mapped glyphs for one frame, so Slice requires each
		// replacement array to fit in them.
		Span<ushort> buffer = stackalloc ushort[16];

		// Walks from the last frame back to start, so that when awaw puts several glyphs at i, the
		// indices of frames not yet visited stay unchanged.
		for (int i = start + count - 1; i >= start; i--)
		{
			FrameState2 frame = settings[i];
			Element7 element = frame.GetSource().aulp().brxy();

			// The lookup key comes from the frame's status. A frame with no entry or a null array
			// keeps its glyph.
			if (!bxf.acql().TryGetValue(frame.GetStatus().bosu(), out int[] replacements) || replacements == null)
				continue;

			Span<ushort> glyphs = buffer.Slice(0, replacements.Length);
			for (int j = 0; j < replacements.Length; j++)
			{
				// Each replacement id is mapped to a glyph value through the element taken from
				// the frame's source.
				element.__nf4e966bacf76fcb3b49296c1(new GlyphId(replacements[j]), out ushort glyph);
				glyphs[j] = glyph;
			}

			settings.awaw(i, glyphs);
			// After the glyphs are written, frames from i onward each receive one replacement id
			// as their status.
			for (int index = 0; index < replacements.Length; index++)
				settings[i + index].SetStatus(new GlyphId(replacements[index]));
		}
	}

	private static void ClearMarks(GlyphRun2 run, int start, int count)
	{
		BlendSettings settings = run as BlendSettings;
		if (settings == null)
			return;

		// Clears the fixed flag on every frame from start up to, but not including, start + count.
		for (int end = start + count, i = start; i < end; i++)
			settings[i].SetFixed(false);
	}

	private static void MarkRequired(GlyphRun2 run, int start, int count)
	{
		BlendSettings settings = run as BlendSettings;
		if (settings == null)
			return;

		for (int end = start + count, i = start; i < end; i++)
		{
			FrameState2 frame = settings[i];
			// Only a frame that is still fixed, carries an entry from s_requiredFeature and has a
			// fill gets the call.
			if (frame.IsFixed() &&
				frame.GetEntries().Any(entry => entry.GetSource() == s_requiredFeature) &&
				frame.Fill != null)
				frame.Fill.aejg(StringTable.bvwc(-1060717377));
		}
	}

	private static void MarkFlagged(GlyphRun2 run, int start, int count)
	{
		BlendSettings settings = run as BlendSettings;
		if (settings == null)
			return;

		for (int end = start + count, i = start; i < end; i++)
		{
			FrameState2 frame = settings[i];
			// Unlike MarkRequired, there is no entry check: every fixed frame with a fill gets
			// aejg with its own fixed string.
			if (frame.IsFixed() && frame.Fill != null)
				frame.Fill.aejg(StringTable.bvwc(-1060717385));
		}
	}

	/// <summary>
	/// Returns the first index after start whose fill aeji value differs from the value at start,
	/// or end if none does; a missing fill counts as null. For example, start 2, end 6 and values
	/// 7, 7, 9, 9 return 4. An empty range returns start.
	/// </summary>
	private static int FindFillRunEnd(GlyphRun2 run, int start, int end)
	{
		if (start >= end)
			return start;

		int? firstFill = run[start].Fill?.aeji();
		while (++start < end)
			if (run[start].Fill?.aeji() != firstFill)
				break;

		return start;
	}

	/// <summary>
	/// True when the fill's aejf text equals one of three fixed strings and the frame is not
	/// absolute.
	/// </summary>
	private static bool HasMatchingFill(FrameState2 frame)
	{
		string v = frame.Fill?.aejf();

		return (v == StringTable.bvwc(-1060717371) || v == StringTable.bvwc(-1060717347) || v == StringTable.bvwc(-1060717353)) &&
			!frame.IsAbsolute();
	}

	private static bool IsMatchingBrush(BrushSpec brush)
	{
		// A null brush yields a null value through ?. instead of throwing.
		string v = brush?.aejf();

		return v == StringTable.bvwc(-1060717528) || v == StringTable.bvwc(-1060717536);
	}
}
