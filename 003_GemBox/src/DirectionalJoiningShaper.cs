/// <summary>
/// Assigns contextual joining forms to glyphs and then applies the form features. ApplyJoiningForms
/// walks the run with a state machine over each glyph's joining type and records a form code per
/// glyph. A code can also revise the previous non-transparent glyph. A second pass tags each glyph
/// with the matching form feature. ApplyFeatures then applies the common, form and extra features
/// in a fixed order.
/// </summary>
internal sealed class DirectionalJoiningShaper : ShaperBase
{
	private static readonly FourCharTag extraTag;

	private static readonly FourCharTag formTag2;

	private static readonly FourCharTag formTag3;

	private static readonly FourCharTag formTag4;

	private static readonly FourCharTag formTag1;

	private static readonly FourCharTag formTag7;

	private static readonly FourCharTag formTag5;

	private static readonly FourCharTag formTag6;

	/// <summary>
	/// Indexed by [state, joining class]; each entry is {code for the previous glyph, code for the
	/// current glyph, next state}, and code 0 leaves a glyph untagged.
	/// </summary>
	private static readonly byte[,][] stateTable;

	static DirectionalJoiningShaper()
	{
		extraTag = FourCharTag.Parse(StringTable.GetLabel(-535604333));
		formTag2 = FourCharTag.Parse(StringTable.GetLabel(-535604338));
		formTag3 = FourCharTag.Parse(StringTable.GetLabel(-535604295));
		formTag4 = FourCharTag.Parse(StringTable.GetLabel(-535604300));
		formTag1 = FourCharTag.Parse(StringTable.GetLabel(-535604305));
		formTag7 = FourCharTag.Parse(StringTable.GetLabel(-535604262));
		formTag5 = FourCharTag.Parse(StringTable.GetLabel(-535604267));
		formTag6 = FourCharTag.Parse(StringTable.GetLabel(-535604288));
		stateTable = new byte[7, 6][]
		{
			{ new byte[3], new byte[] { 0, 1, 2 }, new byte[] { 0, 1, 1 }, new byte[] { 0, 1, 2 }, new byte[] { 0, 1, 1 }, new byte[] { 0, 1, 6 } },
			{ new byte[3], new byte[] { 0, 1, 2 }, new byte[] { 0, 1, 1 }, new byte[] { 0, 1, 2 }, new byte[] { 0, 3, 5 }, new byte[] { 0, 1, 6 } },
			{ new byte[3], new byte[] { 0, 1, 2 }, new byte[] { 7, 2, 1 }, new byte[] { 7, 2, 3 }, new byte[] { 7, 2, 4 }, new byte[] { 7, 2, 6 } },
			{ new byte[3], new byte[] { 0, 1, 2 }, new byte[] { 5, 2, 1 }, new byte[] { 5, 2, 3 }, new byte[] { 5, 2, 4 }, new byte[] { 5, 2, 6 } },
			{ new byte[3], new byte[] { 0, 1, 2 }, new byte[] { 6, 1, 1 }, new byte[] { 6, 1, 2 }, new byte[] { 6, 3, 5 }, new byte[] { 6, 1, 6 } },
			{ new byte[3], new byte[] { 0, 1, 2 }, new byte[] { 1, 1, 1 }, new byte[] { 1, 1, 2 }, new byte[] { 1, 3, 5 }, new byte[] { 1, 1, 6 } },
			{ new byte[3], new byte[] { 0, 1, 2 }, new byte[] { 0, 1, 1 }, new byte[] { 0, 1, 2 }, new byte[] { 0, 4, 5 }, new byte[] { 0, 1, 6 } }
		};
	}

	public DirectionalJoiningShaper(StyleKind shaper, TextStyle2 glyphs)
		: base(shaper, ShapingPhase.PostGpos, glyphs)
	{
	}

	protected override void ApplyFeatures(GlyphBuffer buf, int pos, int count)
	{
		ApplyFeature(buf, pos, count, FirstCommonTag, true);
		ApplyFeature(buf, pos, count, SecondCommonTag, true);
		ApplyFeature(buf, pos, count, formTag1);
		ApplyFeature(buf, pos, count, formTag2);
		ApplyFeature(buf, pos, count, formTag3);
		ApplyFeature(buf, pos, count, formTag4);
		ApplyFeature(buf, pos, count, formTag5);
		ApplyFeature(buf, pos, count, formTag6);
		ApplyFeature(buf, pos, count, formTag7);
		ApplyFeature(buf, pos, count, extraTag, true);
	}

	protected override void ApplyJoiningForms(GlyphBuffer buf, int pos, int count)
	{
		base.ApplyJoiningForms(buf, pos, count);
		// previous is the index, relative to pos, of the last non-transparent glyph; -1 means none
		// yet, so a previous-code raised by the first glyph is dropped.
		int previous = -1;
		int state = 0;
		byte[] array = new byte[count];
		for (int i = 0; i < count; i++)
		{
			JoiningType joiningType = CodePoint.FromValue(buf[i + pos].GetCodePoint()).GetJoiningType();
			// Transparent glyphs get no form and update neither previous nor state, so joining
			// sees through them to the next real glyph.
			if (joiningType == JoiningType.Transparent)
			{
				array[i] = 0;
				continue;
			}
			int joiningClass = GetJoiningClass(joiningType);
			byte[] entry = stateTable[state, joiningClass];
			byte previousAction = entry[0];
			byte currentAction = entry[1];
			state = entry[2];
			// Worked trace for the glyphs dual, dual, right-joining: state 0 with class 3 gives
			// {0,1,2}; state 2 with class 3 gives {7,2,3}, retagging glyph 0 as 7; state 3 with
			// class 2 gives {5,2,1}, retagging glyph 1 as 5. Final codes are 7, 5 and 2.
			if (previousAction != 0 && previous != -1)
			{
				array[previous] = previousAction;
			}
			array[i] = currentAction;
			previous = i;
		}
		// Tags are set in a separate pass so that codes revised by later glyphs are final before
		// any feature is assigned.
		for (int j = 0; j < array.Length; j++)
		{
			switch (array[j])
			{
			case 2:
				buf.SetFeature(j + pos, formTag2);
				break;
			case 3:
				buf.SetFeature(j + pos, formTag3);
				break;
			case 4:
				buf.SetFeature(j + pos, formTag4);
				break;
			case 1:
				buf.SetFeature(j + pos, formTag1);
				break;
			case 7:
				buf.SetFeature(j + pos, formTag7);
				break;
			case 5:
				buf.SetFeature(j + pos, formTag5);
				break;
			case 6:
				buf.SetFeature(j + pos, formTag6);
				break;
			}
		}
	}

	private static int GetJoiningClass(JoiningType joiningType)
	{
		int result = joiningType switch
		{
			JoiningType.NonJoining => 0, 
			JoiningType.LeftJoining => 1, 
			JoiningType.RightJoining => 2, 
			JoiningType.DualJoining => 3, 
			JoiningType.JoinCausing => 3, 
			JoiningType.Transparent => 6, 
			_ => 0, 
		};
		return result;
	}
}
