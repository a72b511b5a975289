/// <summary>
/// Marks glyphs with form features using a joining state machine. ApplyNoOp registers the Initial,
/// Medial and Additional features and the seven action features over a range.
/// ApplyJoiningCorrections classifies each glyph's joining type and looks every non-transparent
/// glyph up in StateTable, which yields actions for that glyph and for the previous non-transparent
/// glyph. A second pass then replaces each glyph whose action is 1 to 7 with the matching action
/// feature. Transparent glyphs are skipped by the state machine and never receive an action.
/// </summary>
internal sealed class ArabicJoiningStage : FeatureShaper
{
	public ArabicJoiningStage(Script script, IFontSource2 fontSource) : base(script, ShapeFlags.PostGpos, fontSource)
	{
	}
	
	/// <summary>
	/// ActionFeature1 to ActionFeature7 match action codes 1 to 7 in ApplyJoiningCorrections;
	/// AdditionalFeature is only registered, never used as an action.
	/// </summary>
	private static readonly DrawableNode AdditionalFeature = DrawableNode.aacu(StringTable.bvwc(-1060718321));
	private static readonly DrawableNode ActionFeature2 = DrawableNode.aacu(StringTable.bvwc(-1060718334));
	private static readonly DrawableNode ActionFeature3 = DrawableNode.aacu(StringTable.bvwc(-1060718315));
	private static readonly DrawableNode ActionFeature4 = DrawableNode.aacu(StringTable.bvwc(-1060718232));
	private static readonly DrawableNode ActionFeature1 = DrawableNode.aacu(StringTable.bvwc(-1060718237));
	private static readonly DrawableNode ActionFeature7 = DrawableNode.aacu(StringTable.bvwc(-1060718218));
	private static readonly DrawableNode ActionFeature5 = DrawableNode.aacu(StringTable.bvwc(-1060718263));
	private static readonly DrawableNode ActionFeature6 = DrawableNode.aacu(StringTable.bvwc(-1060718244));
	
	/// <summary>
	/// Rows are states 0 to 6 and columns are joining classes from GetJoiningClass; each entry
	/// holds the action for the previous non-transparent glyph, the action for the current glyph,
	/// and the next state. A class 0 lookup always gives no actions and state 0.
	/// </summary>
	private static readonly byte[,][] StateTable = new byte[,][]
	{
		{ new byte[3], new byte[] { 0, 1, 2 }, new byte[] { 0, 1, 1 }, new byte[] { 0, 1, 2 }, new byte[] { 0, 1, 1 }, new byte[] { 0, 1, 6 } },
		{ new byte[3], new byte[] { 0, 1, 2 }, new byte[] { 0, 1, 1 }, new byte[] { 0, 1, 2 }, new byte[] { 0, 3, 5 }, new byte[] { 0, 1, 6 } },
		{ new byte[3], new byte[] { 0, 1, 2 }, new byte[] { 7, 2, 1 }, new byte[] { 7, 2, 3 }, new byte[] { 7, 2, 4 }, new byte[] { 7, 2, 6 } },
		{ new byte[3], new byte[] { 0, 1, 2 }, new byte[] { 5, 2, 1 }, new byte[] { 5, 2, 3 }, new byte[] { 5, 2, 4 }, new byte[] { 5, 2, 6 } },
		{ new byte[3], new byte[] { 0, 1, 2 }, new byte[] { 6, 1, 1 }, new byte[] { 6, 1, 2 }, new byte[] { 6, 3, 5 }, new byte[] { 6, 1, 6 } },
		{ new byte[3], new byte[] { 0, 1, 2 }, new byte[] { 1, 1, 1 }, new byte[] { 1, 1, 2 }, new byte[] { 1, 3, 5 }, new byte[] { 1, 1, 6 } },
		{ new byte[3], new byte[] { 0, 1, 2 }, new byte[] { 0, 1, 1 }, new byte[] { 0, 1, 2 }, new byte[] { 0, 4, 5 }, new byte[] { 0, 1, 6 } }
	};
	
	protected override void ApplyNoOp(GlyphRun2 glyphs, int start, int count)
	{
		AddFeature(glyphs, start, count, FeatureShaper.InitialFeature, true, null, null);
		AddFeature(glyphs, start, count, FeatureShaper.MedialFeature, true, null, null);
		AddFeature(glyphs, start, count, ActionFeature1, false, null, null);
		AddFeature(glyphs, start, count, ActionFeature2, false, null, null);
		AddFeature(glyphs, start, count, ActionFeature3, false, null, null);
		AddFeature(glyphs, start, count, ActionFeature4, false, null, null);
		AddFeature(glyphs, start, count, ActionFeature5, false, null, null);
		AddFeature(glyphs, start, count, ActionFeature6, false, null, null);
		AddFeature(glyphs, start, count, ActionFeature7, false, null, null);
		AddFeature(glyphs, start, count, AdditionalFeature, true, null, null);
	}
	
	/// <summary>
	/// Trace from state 0: a dual-joining glyph (class 3) gets entry {0,1,2}, so it takes action 1
	/// and the state becomes 2. A second dual-joining glyph gets {7,2,3}, which sets the first
	/// glyph to 7 and itself to 2. A right-joining glyph (class 2) then gets {5,2,1}, which changes
	/// the second glyph to 5.
	/// </summary>
	protected override void ApplyJoiningCorrections(GlyphRun2 glyphs, int start, int count)
	{
		base.ApplyJoiningCorrections(glyphs, start, count);
		int previous = -1;
		int state = 0;
		// Indexed relative to start; 0 means the glyph is left unchanged.
		byte[] actions = new byte[count];
		for (int i = 0; i < count; i++)
		{
			JoiningType joiningType = GlyphId.botz(glyphs[i + start].bjfb()).caex();
			if (joiningType == JoiningType.Transparent)
			{
				actions[i] = 0;
			}
			else
			{
				byte[] entry = StateTable[state, GetJoiningClass(joiningType)];
				byte previousAction = entry[0];
				byte currentAction = entry[1];
				state = entry[2];
				// previous stays -1 until the first non-transparent glyph, so an action aimed at a
				// glyph before it is dropped.
				if (previousAction != 0 && previous != -1)
					actions[previous] = previousAction;
				actions[i] = currentAction;
				previous = i;
			}
		}
		
		for (int i = 0; i < actions.Length; i++)
		{
			switch (actions[i])
			{
				case 1:
					glyphs.ReplaceAt(i + start, ActionFeature1);
					break;
				case 2:
					glyphs.ReplaceAt(i + start, ActionFeature2);
					break;
				case 3:
					glyphs.ReplaceAt(i + start, ActionFeature3);
					break;
				case 4:
					glyphs.ReplaceAt(i + start, ActionFeature4);
					break;
				case 5:
					glyphs.ReplaceAt(i + start, ActionFeature5);
					break;
				case 6:
					glyphs.ReplaceAt(i + start, ActionFeature6);
					break;
				case 7:
					glyphs.ReplaceAt(i + start, ActionFeature7);
					break;
			}
		}
	}
	
	/// <summary>
	/// JoinCausing is treated like DualJoining, and unknown types fall back to class 0. Transparent
	/// maps to 6, but ApplyJoiningCorrections skips transparent glyphs before it indexes
	/// StateTable.
	/// </summary>
	private static int GetJoiningClass(JoiningType joiningType)
	{
		switch (joiningType)
		{
			case JoiningType.NonJoining:
				return 0;
			case JoiningType.LeftJoining:
				return 1;
			case JoiningType.RightJoining:
				return 2;
			case JoiningType.DualJoining:
			case JoiningType.JoinCausing:
				return 3;
			case JoiningType.Transparent:
				return 6;
			default:
				return 0;
		}
	}
}
